using UnityEngine;
using UnityEngine.UI;

/// <summary>
///	One pooled particle: it flies from where it is launched, slows, shrinks and fades over its life.
/// </summary>
public class KJParticleGraphic : Image
{
	public enum Type
	{
		Star,
		Spark
	}

	private Vector2 velocity;
	private float life;
	private float decay;
	private float decceleration;
	private float sizeStart;
	private float sizeEnd;
	private Color colorStart;
	private Color colorEnd;

	/// <summary>
	///	Start a flight from the origin by the data.
	/// </summary>
	public void Launch(KJEmitterData data, Vector2 origin, bool burst)
	{
		float angle = Random.Range(data.directionMin, data.directionMax);
		Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

		velocity = direction * Random.Range(data.powerMin, data.powerMax) * (burst ? data.burstPower : 1f);
		transform.localPosition = origin + direction * Random.Range(0f, data.radius);
		transform.eulerAngles = new Vector3(0, 0, data.rotationType == KJEmitterData.RotationType.Random ? Random.Range(0f, 360f) : 0f);

		life = 0;
		decay = Random.Range(data.decayMin, data.decayMax) * (burst ? data.burstDecay : 1f);
		decceleration = Random.Range(data.deccelerationMin, data.deccelerationMax);
		sizeStart = data.sizeStart * (burst ? data.burstSize : 1f);
		sizeEnd = data.sizeEnd * (burst ? data.burstSize : 1f);
		colorStart = data.colorStart;
		colorEnd = data.colorEnd;
		sprite = Resources.Load<Sprite>(data.graphic.ToString());

		Step(0);
		gameObject.SetActive(true);
	}

	/// <summary>
	///	Move on by deltaTime; false once the particle's life is over.
	/// </summary>
	public bool Step(float deltaTime)
	{
		life += deltaTime;
		float t = decay > 0 ? life / decay : 1f;

		if (t >= 1f)
		{
			gameObject.SetActive(false);
			return false;
		}

		velocity = velocity * decceleration;
		transform.localPosition += (Vector3)(velocity * deltaTime);
		transform.localScale = Vector3.one * (sizeStart + (sizeEnd - sizeStart) * t);

		Color c = Color.Lerp(colorStart, colorEnd, t);
		c.a *= 1f - t;
		color = c;
		return true;
	}
}
