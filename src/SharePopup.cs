/*
 * Shows the current league's key as a share code. The second button copies it to the clipboard and
 * sets the status line to CODE COPIED. Only the second proxied button is resolved and set up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SharePopup : KJPopUpContent {

	[SerializeField] private Text headerField;
	[SerializeField] private Text bodyField, bodyField2, bodyField3;
	[SerializeField] private KJUIProxy buttonProxy1, buttonProxy2;

	private KJMenuButton button1, button2;

	private void Awake(){
		button2 = buttonProxy2.linkedObject.GetComponent<KJMenuButton>();
	}

	public static SharePopup Deploy(){
		SharePopup instance = KJPopUp.GetNew<SharePopup>("SharePopup");
		// The status line starts empty for each new popup, so CODE COPIED appears only after a
		// copy.
		instance.bodyField2.text = string.Empty;
		instance.SetButton2("Copy Code", instance.OnCopy);
		instance.bodyField3.text = KJSingleton<Profile>.Singleton.League.key;
		KJPopUp.Deploy(instance);
		return instance;
	}

	private void OnCopy(){
		KJCanary.PlaySoundEffect("UIClick");
		// Copies the same key shown in the third body field to the system clipboard through
		// UniPasteBoard.
		UniPasteBoard.SetClipBoardString(KJSingleton<Profile>.Singleton.League.key);
		bodyField2.text = "CODE COPIED";
	}


	public void SetButton1(string title, KJ.VoidDelegate onPress){
		button1.label = title;
		button1.sideLabel = false;
		button1.hasPrice = false;
		button1.sizeX = 400;
		button1.sizeY = 100;
		button1.Calibrate ();
		button1.ButtonCore.SetActionDelegate(onPress);
	}

	public void SetButton2(string title, KJ.VoidDelegate onPress){
		button2.label = title;
		button2.sideLabel = false;
		button2.hasPrice = false;
		button2.sizeX = 400;
		button2.sizeY = 100;
		button2.Calibrate ();
		button2.ButtonCore.SetActionDelegate(onPress);
	}
}
