/*
 * Pops a hint bubble in with a scale tween and rotates its text through the board's hint array,
 * one entry per Cycle call, until Hide removes the timer that keeps Cycle running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HintPanel : MonoBehaviour {

	[SerializeField] private Text hintLabel;

	private bool isHidden = true;

	/// <summary>
	/// One-based position of the next hint to show; Cycle reads HintArray[hintId - 1].
	/// </summary>
	private int hintId = 1;

	private void Awake () {
		isHidden = true;
		gameObject.SetActive(false);
	}

	public void Reset () {
		hintId = 1;
	}

	public void Show (int forceId = -1) {
		if (isHidden) {
			KJCanary.PlaySoundEffect("TutorialMessage");
			gameObject.SetActive(true);
			gameObject.transform.localScale = Vector3.zero;
			KJTween.ScaleTo(gameObject, 1f, 0.35f, OnShowComplete, KJ.EaseType.BackOut);
		}

		if (forceId != -1) {
			hintId = forceId;
		}
		Cycle();
	}

	public void OnPress () {
		KJCanary.PlaySoundEffect("TutorialMessage");
		Cycle();
	}

	public void Cycle () {
		hintLabel.text = GameScene.Singleton.board.HintArray[hintId - 1];

		Debug.Log("CYCLE: " + hintId);

		// Wraps after the league's hintCount, so with 3 hints the order is 1, 2, 3, 1.
		hintId++;
		if (hintId > KJSingleton<Profile>.Singleton.League.hintCount) {
			hintId = 1;
		}

		// Re-registers with KJTime at 5f so the text keeps advancing; Hide removes this
		// registration.
		KJTime.Add(Cycle, 5f, 0);
	}

	public void Hide () {
		if (isHidden) {
			return;
		}
		KJTween.ScaleTo(gameObject, 0, 0.35f, OnHideComplete, KJ.EaseType.BackIn);
		KJTime.Remove(Cycle);
	}

	private void OnShowComplete () {
		isHidden = false;
	}

	private void OnHideComplete () {
		isHidden = true;
		gameObject.SetActive(false);
	}
}
