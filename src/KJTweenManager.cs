/// <summary>
///	Keeps one tween at a time: running a new one stops the one before.
/// </summary>
public class KJTweenManager
{
	private KJTween tween;

	/// <summary>
	///	Stop the current tween and keep the new one.
	/// </summary>
	public void Run(KJTween newTween)
	{
		Stop();
		tween = newTween;
	}

	/// <summary>
	///	Stop the current tween, if any.
	/// </summary>
	public void Stop()
	{
		if (tween != null)
			tween.Stop();
		tween = null;
	}
}
