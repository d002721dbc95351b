using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Token shop popup. Button i sells product i of the IAPManager product list.
/// </summary>
public class IAPPopup : KJPopUpContent
{
    [SerializeField]
    private Text headerField;

    [SerializeField]
    private Text tokenLabel;

    [SerializeField]
    private KJUIProxy[] buttonProxyList;

    //Cached references to our buttons.
    private KJMenuButton button1;
    private KJMenuButton button2;
    private KJMenuButton button3;
    private KJMenuButton button4;
    private KJMenuButton[] buttonList;

    /// <summary>
    /// Needs at least four proxies and four products. With fewer, an index error is thrown here.
    /// </summary>
    void Awake()
    {
        //Get our button proxy components.
        button1 = buttonProxyList[0].linkedObject.GetComponent<KJMenuButton>();
        button2 = buttonProxyList[1].linkedObject.GetComponent<KJMenuButton>();
        button3 = buttonProxyList[2].linkedObject.GetComponent<KJMenuButton>();
        button4 = buttonProxyList[3].linkedObject.GetComponent<KJMenuButton>();
        
        buttonList = new KJMenuButton[] {
            button1,
            button2,
            button3,
            button4
        };
        
        // Each button is set up once on wake from the product at the same index.
        SetTokenButton(0);
        SetTokenButton(1);
        SetTokenButton(2);
        SetTokenButton(3);
    }

    public static IAPPopup Deploy()
    {
        //Get our custom popup.
        IAPPopup popup = KJPopUp.GetNew<IAPPopup>("IAPPopup");

        //Set our text fields.
        popup.SetText("TOKENS");
        popup.UpdateTokenDisplay();

        //Pop up the popup.
        KJPopUp.Deploy(popup);

        return popup;
    }

    private void SetButtons()
    {
    }

    /// <summary>
    /// Starts the purchase of the token product at the given index.
    /// </summary>
    /// <param name="id">Index of the product in the product list.</param>
    public void BuyToken(int id)
    {
        Debug.Log("preparing to purchase product: " + KJSingleton<IAPManager>.Singleton.productList[id].id);
        KJ.Debug.Log("preparing to purchase product: " + KJSingleton<IAPManager>.Singleton.productList[id].id, KJ.DColor.NOTE);

        // This is set before purchaseProduct, so the product id is in place before the purchase
        // starts.
        KJSingleton<IAPManager>.Singleton.consumeProductID = KJSingleton<IAPManager>.Singleton.productList[id].id;

        Prime31.GoogleIAB.purchaseProduct(KJSingleton<IAPManager>.Singleton.productList[id].id);

        // Opens a wait popup over the shop once the purchase has been requested.
        KJPopUp.DeployWait(-1, null);
    }

    public void UpdateTokenDisplay()
    {
        tokenLabel.text = KJSingleton<Profile>.Singleton.tokens.ToString();

        // The singular is used only for exactly one: 0 shows "0 Tokens" and 1 shows "1 Token".
        if (KJSingleton<Profile>.Singleton.tokens == 1)
            tokenLabel.text += " Token";
        else
            tokenLabel.text += " Tokens";
    }
    
    //Sets the header text of our popup.
    public void SetText(string header)
    {
        headerField.text = header;
    }

    //Sets up a token button from its product.
    public void SetTokenButton(int index)
    {
        IAPProduct iap = KJSingleton<IAPManager>.Singleton.productList[index];

        KJMenuButton mb = buttonList[index];

        mb.label = iap.cost;
        mb.sideLabel = true;
        mb.hasPrice = true;
        mb.isHardCurrency = true;
        mb.price = iap.value;
        mb.sizeX = 400;
        mb.sizeY = 100;
        mb.Calibrate();

        // The index is bound with the delegate, so a press calls BuyToken with this button's
        // product index.
        mb.ButtonCore.SetActionDelegate(BuyToken, index);
    }
}
