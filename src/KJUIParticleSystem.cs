using UnityEngine;
using System.Collections.Generic;

/// <summary>
///	A pool of UI particles under one parent, and the emitters that use them.
/// </summary>
public class KJUIParticleSystem
{
	private List<KJParticleGraphic> pool = new List<KJParticleGraphic>();
	private List<KJParticleGraphic> live = new List<KJParticleGraphic>();
	private List<KJEmitter> emitters = new List<KJEmitter>();
	private Transform parent;

	/// <summary>
	///	Make the pool of particles.
	/// </summary>
	public void Initialize(int poolSize)
	{
		for (int i = 0; i < poolSize; i++)
		{
			GameObject particle = new GameObject("Particle");
			particle.SetActive(false);
			pool.Add(particle.AddComponent<KJParticleGraphic>());
		}
	}

	/// <summary>
	///	Put the particles under the parent.
	/// </summary>
	public void SetParent(Transform parent)
	{
		this.parent = parent;
		foreach (KJParticleGraphic particle in pool)
			particle.transform.parent = parent;
	}

	/// <summary>
	///	Start moving the particles, every frame of the UI time space.
	/// </summary>
	public void Start()
	{
		KJTime.Add(KJTime.TimeSpaceType.UI, Run);
	}

	/// <summary>
	///	Stop, drop the emitters and put every particle back in the pool.
	/// </summary>
	public void Terminate()
	{
		KJTime.Remove(Run);
		emitters.Clear();

		foreach (KJParticleGraphic particle in live)
		{
			particle.gameObject.SetActive(false);
			pool.Add(particle);
		}
		live.Clear();
	}

	public KJEmitter GetNewEmitter()
	{
		KJEmitter emitter = new KJEmitter(this);
		emitters.Add(emitter);
		return emitter;
	}

	/// <summary>
	///	Launch a particle from the pool, if one is free.
	/// </summary>
	public void Emit(KJEmitterData data, Vector2 position, bool burst)
	{
		if (pool.Count == 0)
			return;

		KJParticleGraphic particle = pool[pool.Count - 1];
		pool.RemoveAt(pool.Count - 1);
		live.Add(particle);
		particle.Launch(data, position, burst);
	}

	private void Run()
	{
		// The parent goes with its scene, and the particles with it.
		if (parent == null)
		{
			Terminate();
			return;
		}

		foreach (KJEmitter emitter in emitters.ToArray())
			emitter.Run(Time.deltaTime);

		foreach (KJParticleGraphic particle in live.ToArray())
		{
			if (!particle.Step(Time.deltaTime))
			{
				live.Remove(particle);
				pool.Add(particle);
			}
		}
	}
}
