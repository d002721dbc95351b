using UnityEngine;

/// <summary>
///	How an emitter's particles look and fly: ranges that each particle picks from.
/// </summary>
public class KJEmitterData
{
	public enum RotationType
	{
		None,
		Random
	}

	public float sizeStart = 1f;
	public float sizeEnd = 1f;
	public Color colorStart = Color.white;
	public Color colorEnd = Color.white;
	public KJParticleGraphic.Type graphic;
	public float decayMin = 1f;
	public float decayMax = 1f;
	public RotationType rotationType;
	public float radius;
	public int burstMax = int.MaxValue;
	public float burstDecay = 1f;
	public float burstPower = 1f;
	public float burstSize = 1f;
	public float powerMin;
	public float powerMax;
	public float deccelerationMin = 1f;
	public float deccelerationMax = 1f;
	public float directionMin;
	public float directionMax = 2 * Mathf.PI;
	public float emissionRate;

	#region Setters
	public void SetSize(float start, float end)
	{
		sizeStart = start;
		sizeEnd = end;
	}

	public void SetColor(Color start, Color end)
	{
		colorStart = start;
		colorEnd = end;
	}

	public void SetGraphic(KJParticleGraphic.Type type)
	{
		graphic = type;
	}

	/// <summary>
	///	How long a particle lives, in seconds.
	/// </summary>
	public void SetDecay(float min, float max)
	{
		decayMin = min;
		decayMax = max;
	}

	public void SetRotation(RotationType type)
	{
		rotationType = type;
	}

	/// <summary>
	///	How far from the emitter a particle may start.
	/// </summary>
	public void SetRadius(float value)
	{
		radius = value;
	}

	/// <summary>
	///	For Explode: the most particles of one burst, and factors of their life, power and size.
	/// </summary>
	public void SetBurstData(int max, float decayFactor, float powerFactor, float sizeFactor)
	{
		burstMax = max;
		burstDecay = decayFactor;
		burstPower = powerFactor;
		burstSize = sizeFactor;
	}

	/// <summary>
	///	Speed at launch, in units a second.
	/// </summary>
	public void SetPower(float min, float max)
	{
		powerMin = min;
		powerMax = max;
	}

	/// <summary>
	///	What a particle keeps of its speed each frame.
	/// </summary>
	public void SetDecceleration(float min, float max)
	{
		deccelerationMin = min;
		deccelerationMax = max;
	}

	/// <summary>
	///	Angle of flight in radians.
	/// </summary>
	public void SetDirection(float min, float max)
	{
		directionMin = min;
		directionMax = max;
	}

	/// <summary>
	///	Particles a second while the emitter runs.
	/// </summary>
	public void SetEmissionRate(float rate)
	{
		emissionRate = rate;
	}
	#endregion
}
