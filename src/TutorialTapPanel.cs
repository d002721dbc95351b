/*
 * Tap-to-continue prompt that registers itself on TutorialManager in Awake so tutorial steps can
 * schedule its Show, and reports taps back to the manager.
 */
using UnityEngine;

public class TutorialTapPanel : MonoBehaviour {


	/// <summary>
	/// Runs this panel's scale tweens.
	/// </summary>
	private KJTweenManager tweenManager;

	private bool isHidden = true;

	private void Awake () {
		isHidden = true;
		gameObject.SetActive(false);
		KJSingleton<TutorialManager>.Singleton.tapPanel = this;
		tweenManager = new KJTweenManager();
	}

	public void OnTap () {
		KJCanary.PlaySoundEffect("UIClick");
		Hide();
		// Hide only starts the tween; the manager steps and deploys the next tutorial right away.
		KJSingleton<TutorialManager>.Singleton.OnTapNext();
	}

	public void Show () {
		if (!isHidden) {
			return;
		}

		gameObject.SetActive(true);
		gameObject.transform.localScale = Vector3.zero;
		tweenManager.Run(KJTween.ScaleTo(gameObject, 1f, 0.35f, OnShowComplete, KJ.EaseType.BackOut));
	}

	public void Hide () {
		if (isHidden) {
			return;
		}
		tweenManager.Run(KJTween.ScaleTo(gameObject, 0, 0.35f, OnHideComplete, KJ.EaseType.BackIn));
	}

	private void OnShowComplete () {
		isHidden = false;
	}

	private void OnHideComplete () {
		isHidden = true;
		gameObject.SetActive(false);
	}
}
