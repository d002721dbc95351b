/*
 * Sizes a border and a fill bar from maxWidth, then stretches the fill to the base class's
 * currentValue.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TorusBar : KJBarBase {

	[SerializeField] private Image borderImage;
	[SerializeField] private Image barImage;

	[SerializeField] private float maxWidth;
	/// <summary>
	/// Border overhang on each side, so a maxWidth of 500 gives a 576-wide border.
	/// </summary>
	private float borderPlusGap = 38f;
	private float finalBorderSize;

	private float calibratedWidth;

	private void CalibrateSize () {
		// Skips resizing when maxWidth hasn't changed since the last calibration.
		if (calibratedWidth != maxWidth) {
			finalBorderSize = maxWidth + borderPlusGap * 2;
			borderImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, finalBorderSize);
			barImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxWidth);
			calibratedWidth = maxWidth;
		}
	}

	private void Update () {
	}

	private void Awake () {
		CalibrateSize();
	}

	protected override void SetBarSizeToProgress () {
		SetBarToValue(barImage, currentValue);
	}

	private void SetBarToValue (Graphic bar, float targetValue) {
		var w = maxWidth * targetValue;
		bar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
		var v = bar.rectTransform.localPosition;
		// Shifting left by half the missing width keeps the left edge at -maxWidth/2 for a centred
		// pivot; maxWidth 400 and value 0.25 give width 100 at x -150.
		var diff = (1 - targetValue) * 0.5f * maxWidth;
		v.x = -diff;
		bar.rectTransform.localPosition = v;
	}
}
