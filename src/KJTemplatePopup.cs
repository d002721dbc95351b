using UnityEngine;
using UnityEngine.UI;
using KJ;

/// <summary>
///	Template popup class.
/// </summary>
public class KJTemplatePopup : KJPopUpContent
{
	[SerializeField] private Text		headerField;
	[SerializeField] private Text		bodyField;
	[SerializeField] private KJUIProxy	buttonProxy1;
	[SerializeField] private KJUIProxy	buttonProxy2;

	private KJMenuButton button1;
	private KJMenuButton button2;

	/// <summary>
	///	Get the menu button form proxy.
	/// </summary>
	private void Awake()
	{
		// Buttons are reached through proxies; a proxy whose linked object lacks KJMenuButton
		// leaves the button null and later setters throw.
		button1 = buttonProxy1.linkedObject.GetComponent<KJMenuButton>();
		button2 = buttonProxy2.linkedObject.GetComponent<KJMenuButton>();
	}

	#region Deployment
	/// <summary>
	///	Deploy the template popup with the given data.
	/// </summary>
	public static KJTemplatePopup Deploy(string header, string body, string button1 = "", VoidDelegate onPress1 = null, string button2 = "", VoidDelegate onPress2 = null)
	{
		// Create the popup
		KJTemplatePopup popup = KJPopUp.GetNew<KJTemplatePopup>("KJTemplatePopup");
		// Content is filled before deploying so the text and buttons are set when the entry
		// animation starts.
		popup.SetText(header, body);
		popup.SetButton1(button1, onPress1);
		popup.SetButton2(button2, onPress2);

		// Deploy the popup
		KJPopUp.Deploy(popup);

		// Return the reference
		return popup;
	}
	#endregion

	#region Modify Data
	/// <summary>
	///	Set the header and body text.
	/// </summary>
	public void SetText(string header, string body)
	{
		headerField.text = header;
		bodyField.text = body;
	}

	/// <summary>
	///	Set the label and delegate for button 1.
	/// </summary>
	public void SetButton1(string title, VoidDelegate onPress)
	{
		// Empty labels are still applied; both buttons are always configured, even when unused.
		button1.label = title; 
		button1.sideLabel = false;
		button1.hasPrice = false;
		button1.Calibrate();
		button1.ButtonCore.SetActionDelegate(onPress);
	}

	/// <summary>
	///	Set the label and delegate for button 2.
	/// </summary>
	public void SetButton2(string title, VoidDelegate onPress)
	{
		button2.label = title; 
		button2.sideLabel = false; 
		button2.hasPrice = false;
		button2.Calibrate();
		button2.ButtonCore.SetActionDelegate(onPress);
	}
	#endregion
}
