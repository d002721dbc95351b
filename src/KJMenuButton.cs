using UnityEngine;
using UnityEngine.UI;

/// <summary>
///	A popup's menu button: a label, an optional price and a size, set by Calibrate.
/// </summary>
public class KJMenuButton : MonoBehaviour
{
	public string label;
	/// <summary>
	///	Put the label to the side, leaving room for the price.
	/// </summary>
	public bool sideLabel;
	public bool hasPrice;
	/// <summary>
	///	Is the price in tokens?
	/// </summary>
	public bool isHardCurrency;
	public int price;
	public float sizeX = 440;
	public float sizeY = 100;
	public int leagueRank;
	public Text bodyText;

	[SerializeField] private Text priceText;
	[SerializeField] private GameObject currencyIcon;

	public KJButtonCore ButtonCore
	{
		get { return GetComponent<KJButtonCore>(); }
	}

	/// <summary>
	///	Show the label, and the price where there is one, and apply the size.
	/// </summary>
	public void Calibrate()
	{
		bodyText.text = label;
		bodyText.transform.localPosition = sideLabel ? new Vector3(-sizeX * 0.25f, 0) : Vector3.zero;

		priceText.gameObject.SetActive(hasPrice);
		priceText.text = price.ToString();
		currencyIcon.SetActive(hasPrice && isHardCurrency);

		GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, sizeY);
	}
}
