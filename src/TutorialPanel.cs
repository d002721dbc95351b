/*
 * Pops the tutorial text panel in and out with 0.35-second scale tweens.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour {

	[SerializeField] private Text tutorialLabel;

	/// <summary>
	/// Flips only when a tween completes, so Hide does nothing while the show tween is still
	/// running.
	/// </summary>
	private bool isHidden = true;

	private void Awake () {
		isHidden = true;
		gameObject.SetActive(false);
	}

	public void Show (string text) {
        // Text updates even when the panel is already up; only the entrance animation and sound
        // are skipped.
        tutorialLabel.text = text;
		if (!isHidden) {
			return;
		}

		gameObject.SetActive(true);
		gameObject.transform.localScale = Vector3.zero;
		KJTween.ScaleTo(gameObject, 1f, 0.35f, OnShowComplete, KJ.EaseType.BackOut);
		KJCanary.PlaySoundEffect("TutorialMessage");
	}

	public void Hide () {
		if (isHidden) {
			return;
		}
		KJTween.ScaleTo(gameObject, 0, 0.35f, OnHideComplete, KJ.EaseType.BackIn);
	}

	private void OnShowComplete () {
		isHidden = false;
	}

	private void OnHideComplete () {
		isHidden = true;
		gameObject.SetActive(false);
	}
}
