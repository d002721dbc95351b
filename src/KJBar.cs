using UnityEngine;
using UnityEngine.UI;

/// <summary>
///	A plain bar whose image grows from nothing to its full width.
/// </summary>
public class KJBar : KJBarBase
{
	[SerializeField] private Image barImage;
	[SerializeField] private float maxWidth;

	protected override void SetBarSizeToProgress()
	{
		barImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxWidth * currentValue);
	}
}
