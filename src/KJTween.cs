using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using KJ;

/// <summary>
///	A tween of a transform, a colour or a plain value. Each starts at once, runs on unpaused time,
///	eases by its EaseType and calls its callback when done.
/// </summary>
public class KJTween
{
	private static List<KJTween> running = new List<KJTween>();

	private Action<float> apply;
	private UnityEngine.Object owner;
	private float duration;
	private float elapsed;
	private EaseType easeType;
	private VoidDelegate onComplete;
	private bool stopped;

	private KJTween(UnityEngine.Object owner, float duration, Action<float> apply, VoidDelegate onComplete, EaseType easeType)
	{
		KJSingleton<KJCore>.Initialize();
		this.owner = owner;
		this.duration = duration;
		this.apply = apply;
		this.onComplete = onComplete;
		this.easeType = easeType;
		running.Add(this);
	}

	#region Tweens
	/// <summary>
	///	Scale the object to the same value on every axis.
	/// </summary>
	public static KJTween ScaleTo(GameObject target, float scale, float time, VoidDelegate onComplete = null, EaseType easeType = EaseType.Linear)
	{
		Vector3 from = target.transform.localScale;
		Vector3 to = Vector3.one * scale;
		return new KJTween(target, time, p => target.transform.localScale = from + (to - from) * p, onComplete, easeType);
	}

	/// <summary>
	///	Move the object to a local position.
	/// </summary>
	public static KJTween MoveTo(GameObject target, Vector3 position, float time, VoidDelegate onComplete = null, EaseType easeType = EaseType.Linear)
	{
		Vector3 from = target.transform.localPosition;
		return new KJTween(target, time, p => target.transform.localPosition = from + (position - from) * p, onComplete, easeType);
	}

	/// <summary>
	///	Move the object to a local y.
	/// </summary>
	public static KJTween MoveYTo(GameObject target, float y, float time, VoidDelegate onComplete = null, EaseType easeType = EaseType.Linear)
	{
		float from = target.transform.localPosition.y;
		return new KJTween(target, time, p => target.transform.SetY(from + (y - from) * p), onComplete, easeType);
	}

	/// <summary>
	///	Change the colour of the object's graphic.
	/// </summary>
	public static KJTween ColorTo(GameObject target, Color color, float time, VoidDelegate onComplete = null, EaseType easeType = EaseType.Linear)
	{
		Graphic graphic = target.GetComponent<Graphic>();
		Color from = graphic.color;
		return new KJTween(target, time, p => graphic.color = Color.Lerp(from, color, p), onComplete, easeType);
	}

	/// <summary>
	///	Give the delegate the progress from 0 to 1.
	/// </summary>
	public static KJTween ValueTo(Action<float> onUpdate, float time, VoidDelegate onComplete = null, EaseType easeType = EaseType.Linear)
	{
		return new KJTween(onUpdate.Target as UnityEngine.Object, time, onUpdate, onComplete, easeType);
	}

	/// <summary>
	///	Shake the object count times along the axis, dying down from power, and end where it began.
	/// </summary>
	public static KJTween Shake(GameObject target, float power, int count, float time, KJ.Axis axis)
	{
		Vector3 from = target.transform.localPosition;
		Vector3 direction = axis == KJ.Axis.X ? new Vector3(1, 0) : new Vector3(0, 1);
		return new KJTween(target, time, p => target.transform.localPosition = from + direction * (power * (1 - p) * Mathf.Sin(p * count * Mathf.PI)), null, EaseType.Linear);
	}
	#endregion

	#region Control
	/// <summary>
	///	Stop the tween where it is, without its callback.
	/// </summary>
	public void Stop()
	{
		stopped = true;
		running.Remove(this);
	}

	/// <summary>
	///	Advance every running tween; KJCore calls it each frame.
	/// </summary>
	public static void Run(float deltaTime)
	{
		foreach (KJTween tween in running.ToArray())
		{
			if (tween.stopped)
				continue;

			if (!ReferenceEquals(tween.owner, null) && tween.owner == null)
			{
				tween.Stop();
				continue;
			}

			tween.elapsed += deltaTime;
			float progress = tween.duration > 0 ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
			tween.apply(Ease(tween.easeType, progress));

			if (progress >= 1f)
			{
				tween.Stop();
				if (tween.onComplete != null)
					tween.onComplete();
			}
		}
	}

	private static float Ease(EaseType easeType, float t)
	{
		const float s = 1.70158f;
		switch (easeType)
		{
			case EaseType.In :		return t * t;
			case EaseType.Out :		return t * (2 - t);
			case EaseType.BackIn :	return t * t * ((s + 1) * t - s);
			case EaseType.BackOut :	t -= 1; return t * t * ((s + 1) * t + s) + 1;
			default :				return t;
		}
	}
	#endregion
}
