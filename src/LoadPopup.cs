using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup where the player types a share code to load a puzzle.
/// </summary>
public class LoadPopup : KJPopUpContent
{
    [SerializeField]
    private Text headerField = null;

    [SerializeField]
    private Text bodyField = null;

    [SerializeField]
    private Text bodyField2 = null;
    
    //Our internal buttons.
    [SerializeField]
    private KJUIProxy buttonProxy1 = null;

    [SerializeField]
    private InputField inputField;

    //Cached references to our buttons.
    private KJMenuButton button1;

    void Awake()
    {
        //Get our button proxy components.
        button1 = buttonProxy1.linkedObject.GetComponent<KJMenuButton>();
    }

    /// <summary>
    /// Clears the error line that OnLoad fills when a key is rejected.
    /// </summary>
    public static LoadPopup Deploy()
    {
        //Get our custom popup.
        LoadPopup popup = KJPopUp.GetNew<LoadPopup>("LoadPopup");

        //Set our text fields and buttons.
        popup.bodyField2.text = string.Empty;
        popup.SetButton1("Load", popup.OnLoad);

        //Pop up the popup.
        KJPopUp.Deploy(popup);

        return popup;
    }

    private void OnLoad()
    {
        KJCanary.PlaySoundEffect("UIClick");

        int seed = KJSingleton<Encoder>.Singleton.SeedFromKey(inputField.text);

        // A seed of 0 means the key was rejected. The popup stays open so the player can fix the
        // text.
        if(seed == 0)
        {
            bodyField2.text = "INVALID KEY";
        }
        else
        {
            // The raw typed text, not the seed, is passed on to load the share.
            KJSingleton<Profile>.Singleton.LoadShare(inputField.text);

            Close();
        }

    }

    //Use this to set the first button action.
    public void SetButton1(string title, KJ.VoidDelegate onPress)
    {
        button1.label = title;
        button1.sideLabel = false;
        button1.hasPrice = false;
        button1.sizeX = 400;
        button1.sizeY = 100;
        button1.Calibrate();
        button1.ButtonCore.SetActionDelegate(onPress);
    }
}
