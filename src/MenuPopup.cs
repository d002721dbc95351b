/*
 * Builds the in-game menu over five proxied buttons: share, hint, skip, data reset and exit. Hints
 * and skips are paid for with Profile tokens. ConsumeToken lowers the count and refreshes the
 * label, and the later save in GetHint, or in GameScene's Reset after a skip, stores the new
 * count. Reset and exit both lead to the Landing scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPopup : KJPopUpContent {

	[SerializeField] private Text headerField;
	[SerializeField] private Text tokenLabel;

	[SerializeField] private KJUIProxy[] buttonProxyList;
	[SerializeField] private GameObject gcButton;


	private KJMenuButton button1, button2, button3, button4, button5;
	private KJMenuButton[] buttonList;

	/// <summary>
	/// Needs at least five proxies, each linked to a KJMenuButton. SetButton and SetPriceButton
	/// later narrow the 440 by 100 size set here to a width of 400.
	/// </summary>
	private void Awake(){
		isAnchor = true;
		button1 = buttonProxyList[0].linkedObject.GetComponent<KJMenuButton>();
		button2 = buttonProxyList[1].linkedObject.GetComponent<KJMenuButton>();
		button3 = buttonProxyList[2].linkedObject.GetComponent<KJMenuButton>();
		button4 = buttonProxyList[3].linkedObject.GetComponent<KJMenuButton>();
		button5 = buttonProxyList[4].linkedObject.GetComponent<KJMenuButton>();

		buttonList = new KJMenuButton[]{button1, button2, button3, button4, button5};

		foreach(KJMenuButton b in buttonList){
			b.sizeX = 440;
			b.sizeY = 100;
			b.Calibrate();
		}

		Debug.Log("Button List: " + buttonList.Length);
		SetButtons();
	}

	public static MenuPopup Deploy(){
		MenuPopup instance = KJPopUp.GetNew<MenuPopup>("MenuPopup");
		instance.SetText("MENU");
		instance.UpdateTokenDisplay();
		KJPopUp.Deploy(instance);
		return instance;
	}

	private void SetButtons(){
		SetButton(0, "Share", OnShareMenu);
        SetPriceButton(1, "Get Hint", OnHint, 1);
        // Skipping a loaded shared puzzle is shown as free; any other puzzle shows a price of one
        // token.
        if (KJSingleton<Profile>.Singleton.League == KJSingleton<Profile>.Singleton.shareLeague)
        {
            SetButton(2, "Skip Puzzle", OnSkip);
        }
        else
        {
            SetPriceButton(2, "Skip Puzzle", OnSkip, 1);
        }
		SetButton(3, "Reset Game Data", OnResetGameData);
		SetButton(4, "Exit to Menu", OnExitToMenu);
	}

	private void OnResetGameData(){
		StandardPopup.Deploy("WARNING", "Are you sure you want to reset all saved data? This will clear all your progress. It cannot be undone.", "Reset", OnReset, "Cancel", KJPopUp.Close);
	}

	private void OnReset(){
		KJSingleton<Profile>.Singleton.Reset();
		OnExitToMenu();
	}

	public void UpdateTokenDisplay(){
		tokenLabel.text = KJSingleton<Profile>.Singleton.tokens.ToString();
		// The singular form is used only for exactly one token: 1 gives "1 Token" and 0 gives "0
		// Tokens".
		if( KJSingleton<Profile>.Singleton.tokens == 1){
			tokenLabel.text +=  " Token";
		} else {
			tokenLabel.text +=  " Tokens";
		}
	}

	private void OnShareMenu(){
		StandardPopup.Deploy("PUZZLE SHARING", "Send this puzzle for someone else to try, or load a puzzle!", "Share This Puzzle", OnShare, "Load a Puzzle", OnLoad);
	}

	private void OnShare(){
		SharePopup.Deploy();
	}

	private void OnLoad(){
		LoadPopup.Deploy();
	}

	private void OnHint(){
        OnHintViaToken();
	}

    private void OnHintViaToken()
    {
        // A hint needs both room under MaxHints and a token. At the cap the error shows even if
        // tokens remain, and nothing is charged.
        if (KJSingleton<Profile>.Singleton.League.hintCount < KJSingleton<Profile>.Singleton.League.MaxHints)
        {
            if (KJSingleton<Profile>.Singleton.tokens > 0)
            {
                ConsumeToken(1);
                GetHint();
            }
            else
            {
                NotEnoughTokens();
            }
        }
        else
        {
            StandardPopup.Deploy("Error", "You cannot get any more hints for this puzzle!");
        }

    }

    private void OnHintViaAd()
    {
        AdManager.ShowAd(null, OnAdShown);
    }

    private void OnAdShown()
    {
        GetHint();
    }

    private void GetHint()
    {
        KJSingleton<Profile>.Singleton.League.hintCount++;
        DataController.Save();
        // NewHint is delayed 0.35 s so the hint panel appears after this popup closes.
        KJTime.Add(GameScene.Singleton.NewHint, 0.35f);
        Close();
    }


	private void OnSkip(){
        // Share mode skips for free. In any other mode one token is taken before GameScene.Skip
        // starts the next puzzle.
        if(KJSingleton<Profile>.Singleton.mode == Profile.Mode.Share){
            GameScene.Singleton.Skip();
            Close();
        } else {
            if(KJSingleton<Profile>.Singleton.tokens > 0)
            {
                ConsumeToken(1);
                GameScene.Singleton.Skip();
                Close();
            } else {
                NotEnoughTokens();
            }
        }
	}

	private void ConsumeToken(int amount = 1){
		KJSingleton<Profile>.Singleton.tokens -= amount;
		UpdateTokenDisplay();
	}

	public void OnGetToken(){
		KJSingleton<IAPManager>.Singleton.Deploy();
	}

	public void OnGameCenter(){
		Debug.Log("On Press GC");
	}

	private void OnExitToMenu(){
		KJSingleton<KJCore>.Singleton.Transitioner.FadeToScene("Landing");
		Close();
	}

	/// <summary>
	/// The single button opens the in-app purchase screen through OnGetToken.
	/// </summary>
	private void NotEnoughTokens(){
		StandardPopup.Deploy("ERROR", "No more tokens left! Do you want to get some more?", "Get More Tokens", OnGetToken);
	}


	public void SetText(string header){
		headerField.text = header;
	}

	/// <summary>
	/// Clears any price, so a slot set here shows only its label.
	/// </summary>
	public void SetButton(int index, string title, KJ.VoidDelegate onPress){
		KJMenuButton button = buttonList[index];
		button.label = title;
		button.sideLabel = false;
		button.hasPrice = false;
		button.sizeX = 400;
		button.Calibrate ();
		button.ButtonCore.SetActionDelegate(onPress);
	}

	public void SetPriceButton(int index, string title, KJ.VoidDelegate onPress, int price){
		KJMenuButton button = buttonList [index];
		button.label = title;
		button.sideLabel = false;
		button.hasPrice = true;
		button.isHardCurrency = true;
		button.price = price;
		button.sizeX = 400;
		button.Calibrate ();
		button.ButtonCore.SetActionDelegate (onPress);
	}
}
