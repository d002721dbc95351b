using UnityEngine;
using KJ;

/// <summary>
///	Base class of the progress bars: SetValue brings currentValue to a value, and the bar shows it.
/// </summary>
public abstract class KJBarBase : MonoBehaviour
{
	public float currentValue;
	public float barTime = 0.5f;

	private KJTweenManager tweenManager = new KJTweenManager();
	private float startValue;
	private float targetValue;

	/// <summary>
	///	Bring the bar to the value, animated unless instant.
	/// </summary>
	public void SetValue(float value, bool instant = false)
	{
		tweenManager.Stop();
		startValue = currentValue;
		targetValue = value;

		if (instant)
			RunValue(1f);
		else tweenManager.Run(KJTween.ValueTo(RunValue, barTime, null, EaseType.Out));
	}

	private void RunValue(float progress)
	{
		currentValue = startValue + (targetValue - startValue) * progress;
		SetBarSizeToProgress();
	}

	/// <summary>
	///	Stop the bar's animation.
	/// </summary>
	public void Terminate()
	{
		tweenManager.Stop();
	}

	/// <summary>
	///	Show currentValue.
	/// </summary>
	protected abstract void SetBarSizeToProgress();
}
