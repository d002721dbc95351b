using UnityEngine;
using UnityEngine.UI;
using KJ;

[ExecuteInEditMode]
public class KJScrollBar : MonoBehaviour 
{
	// Swipe type this bar checks for.
	public KJSwipe.SwipeType swipeType = KJSwipe.SwipeType.Vertical;
	// reference to the thumb.
	public Image thumb;
	// full length of the bar (assuming a vertical bar).
	private float realBarLength;
	// length that the thumb can hit.
	private float actualBarLength;
	// length of the thumb (for bar calculations).
	private float thumbLength;
	// is this scroll bar interactable?
	private bool interactable;

	#region Core
	/// <summary>
	///	Initialize the scroll bar
	/// </summary>
	public void Init(float contentLength, float screenLength)
	{
		// When all content fits on screen, the bar is hidden and its lengths keep their previous
		// values.
		if (contentLength <= screenLength)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			// Calculative length of the bar and thumb.
			realBarLength = GetComponent<RectTransform>().rect.height;
			// Thumb matches the visible fraction: 300 visible of 1200 content on a 400 bar gives a
			// 100 long thumb and 300 of travel.
			thumbLength = (screenLength / contentLength) * realBarLength;
			thumb.rectTransform.sizeDelta = new Vector2(thumb.rectTransform.sizeDelta.x, thumbLength);
			actualBarLength = realBarLength - thumbLength;
		}
	}

	/// <summary>
	///	Deploy the scrollbar based off of a given value.
	/// </summary>
	public void Deploy(float value)
	{
		// position the thumb along the bar, centred around the bar's middle.
		thumb.transform.localPosition = new Vector2(thumb.transform.localPosition.x, (-value * actualBarLength) + (actualBarLength * 0.5f));
	}
	#endregion
}
