using UnityEngine;
using KJ;

/// <summary>
///	Base class of the framework's scene objects.
/// </summary>
public class KJObject : MonoBehaviour
{
	/// <summary>
	///	Call on and off by turns every interval seconds, count times each, then onComplete.
	/// </summary>
	public void AddFlash(VoidDelegate on, VoidDelegate off, float interval, int count, VoidDelegate onComplete)
	{
		KJTime.Flash(on, off, interval, count, onComplete);
	}
}
