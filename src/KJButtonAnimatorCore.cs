using UnityEngine;
using UnityEngine.EventSystems;
using KJ;

/// <summary>
///	Presses its button in while the pointer is down and lets it back out on release.
/// </summary>
public class KJButtonAnimatorCore : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private KJTweenManager tweenManager = new KJTweenManager();

	public void OnPointerDown(PointerEventData eventData)
	{
		tweenManager.Run(KJTween.ScaleTo(gameObject, 0.9f, 0.1f));
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		tweenManager.Run(KJTween.ScaleTo(gameObject, 1f, 0.1f, null, EaseType.BackOut));
	}

	/// <summary>
	///	Stop the animation and leave the button at its size.
	/// </summary>
	public void Terminate()
	{
		tweenManager.Stop();
		transform.localScale = Vector3.one;
	}
}
