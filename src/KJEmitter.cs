using UnityEngine;

/// <summary>
///	Sends out particles of its system from its position: a burst with Explode, or a steady rate
///	after Start.
/// </summary>
public class KJEmitter
{
	public Vector2 position;

	private KJUIParticleSystem system;
	private KJEmitterData data = new KJEmitterData();
	private bool emitting;
	private float emitTime;

	public KJEmitter(KJUIParticleSystem system)
	{
		this.system = system;
	}

	public void SetEmitterData(KJEmitterData data)
	{
		this.data = data;
	}

	/// <summary>
	///	Send out count particles at once, at most the data's burst size.
	/// </summary>
	public void Explode(int count)
	{
		for (int i = 0; i < Mathf.Min(count, data.burstMax); i++)
			system.Emit(data, position, true);
	}

	/// <summary>
	///	Send out particles at the data's emission rate until the system ends.
	/// </summary>
	public void Start()
	{
		emitting = true;
	}

	public void Run(float deltaTime)
	{
		if (!emitting || data.emissionRate <= 0)
			return;

		for (emitTime += deltaTime; emitTime >= 1f / data.emissionRate; emitTime -= 1f / data.emissionRate)
			system.Emit(data, position, false);
	}
}
