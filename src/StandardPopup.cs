/*
 * Shows a message popup with a title, a body and zero, one or two buttons, chosen by which
 * delegates are passed. Deploy fills the instance after handing it to KJPopUp. Closing through the
 * Close override plays a negative sound first.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandardPopup : KJPopUpContent {

	[SerializeField] private Text headerLabel;
	[SerializeField] private Text bodyLabel;

	[SerializeField] private KJUIProxy[] buttonProxyList;
	[SerializeField] private GameObject middleContent;
    [SerializeField] private GameObject closeButton;

    [SerializeField] private GameObject topSep;
    [SerializeField] private GameObject botSep;

	private KJMenuButton button1, button2;
	private KJMenuButton[] buttonList;

	private void Awake(){
		button1 = buttonProxyList[0].linkedObject.GetComponent<KJMenuButton>();
		button2 = buttonProxyList[1].linkedObject.GetComponent<KJMenuButton>();

		buttonList = new KJMenuButton[]{button1, button2};

        foreach(KJMenuButton b in buttonList){
            b.sizeX = 440;
            b.sizeY = 100;
            b.Calibrate();
        }
	}

    public static StandardPopup Deploy(string title = "", string message = "", string button1Label = "", KJ.VoidDelegate button1Delegate = null, string button2Label = "", KJ.VoidDelegate button2Delegate = null){
        StandardPopup instance = KJPopUp.GetNew<StandardPopup>("StandardPopup");

        KJPopUp.Deploy(instance);

        // An OK label hides the corner close button, leaving the popup's own button as the way
        // out.
        if (button1Label == "OK" )
        {
            instance.closeButton.SetActive(false);
        }

        // A body longer than 60 characters moves the top separator up 12 and the bottom separator
        // down 12.
        if (message.Length > 60)
        {
            KJMath.AddY(instance.topSep.transform, 12);
            KJMath.AddY(instance.botSep.transform, -12);

        }

		instance.headerLabel.text = title;
		instance.bodyLabel.text = message;
		// With no delegates, both buttons are hidden and the middle content sits at y 0. With only
		// a first delegate, slot 0 is hidden and slot 1 shows that label and action, with the
		// content at y 20. Any other combination, including only a second delegate, fills both
		// slots with the content at y 80.
		if(button1Delegate == null && button2Delegate == null){
			instance.button1.gameObject.SetActive(false);
			instance.button2.gameObject.SetActive(false);
			KJMath.SetY(instance.middleContent.transform, 0);
		} else if(button1Delegate != null && button2Delegate == null){
			instance.button1.gameObject.SetActive(false);
			instance.SetButton(1, button1Label, button1Delegate);
			KJMath.SetY(instance.middleContent.transform, 20);
		} else {
			instance.SetButton(0, button1Label, button1Delegate);
			instance.SetButton(1, button2Label, button2Delegate);
			KJMath.SetY(instance.middleContent.transform, 80);
		} 
		instance.SetButton(0, button1Label, button1Delegate);
		return instance;
	}

	public void SetButton(int index, string title, KJ.VoidDelegate onPress){
		KJMenuButton button = buttonList[index];
		button.label = title;
		button.sideLabel = false;
		button.hasPrice = false;
		button.sizeX = 400;
		button.Calibrate ();
		button.ButtonCore.SetActionDelegate(onPress);
	}

	public override void Close ()
	{
        KJCanary.PlaySoundEffect("UINegative");
		base.Close ();
	}
}
