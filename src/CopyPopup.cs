using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that shows the current league key in an input field so the player can copy it.
/// </summary>
public class CopyPopup : KJPopUpContent
{
    [SerializeField]
    private Text headerField = null;

    [SerializeField]
    private Text bodyField = null;

    //Our internal buttons.
    [SerializeField]
    private KJUIProxy buttonProxy1 = null;

    [SerializeField]
    private KJUIProxy buttonProxy2 = null;

    [SerializeField]
    private InputField inputField;

    //Cached references to our buttons.
    private KJMenuButton button1;

    private KJMenuButton button2;

    /// <summary>
    /// Both proxies must be assigned, and their linked objects must carry a KJMenuButton, or the
    /// SetButton calls fail.
    /// </summary>
    void Awake()
    {
        //Get our button proxy components.
        button1 = buttonProxy1.linkedObject.GetComponent<KJMenuButton>();
        button2 = buttonProxy2.linkedObject.GetComponent<KJMenuButton>();
    }

    public static CopyPopup Deploy()
    {
        //Get our custom popup.
        CopyPopup popup = KJPopUp.GetNew<CopyPopup>("CopyPopup");

        //Set our text fields and buttons.
        popup.SetText("Copy", "This is the copy code.");
        popup.SetButton1("B1", null);
        popup.SetButton2("B1", null);
        
        // The key goes in an input field rather than a label, so the player can select and copy
        // it.
        popup.inputField.text = KJSingleton<Profile>.Singleton.League.key;

        //Pop up the popup.
        KJPopUp.Deploy(popup);

        return popup;
    }

    //Sets the header and body text of our popup.
    public void SetText(string header, string body)
    {
        headerField.text = header;
        bodyField.text = body;
    }
    
    //Use this to set the first button action.
    public void SetButton1(string title, KJ.VoidDelegate onPress)
    {
        button1.label = title;
        button1.sideLabel = false;
        button1.hasPrice = false;
        button1.Calibrate();
        button1.ButtonCore.SetActionDelegate(onPress);
    }

    //Use this to set the second button action.
    public void SetButton2(string title, KJ.VoidDelegate onPress)
    {
        button2.label = title;
        button2.sideLabel = false;
        button2.hasPrice = false;
        button2.Calibrate();
        button2.ButtonCore.SetActionDelegate(onPress);
    }
}
