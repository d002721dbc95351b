/*
 * Shows a moves-left count as a tile sprite plus a text sprite, resizing both to their native
 * sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovesLeftLabel : MonoBehaviour {

	[SerializeField] private Sprite[] mTiles ;
	[SerializeField] private Sprite[] mText;
	[SerializeField] private Image mValue;
	[SerializeField] private Image mLabel;

	public void SetMovesLeft (int value) {
		var i = value - 1;
		if (i < 0) {
			i = 0;
		}
		if (i >= mTiles.Length) {
			i = mTiles.Length - 1;
		}

		// A value of 1 or less uses mText[0]; a value of 5 gives tile index 4 and mText[1].
		var m = i == 0 ? 0 : 1;

		mValue.sprite = mTiles[i];
		mLabel.sprite = mText[m];

		mValue.SetNativeSize();
		mLabel.SetNativeSize();
	}
}
