/*
 * Lists the leagues in Profile.leagueList, one button per proxy, and switches the game to the
 * pressed tier if it is unlocked. Tiers above leagueMax are tinted green and answer with an error
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPopup : KJPopUpContent {

	[SerializeField] private Text headerField;
	[SerializeField] private KJUIProxy[] buttonProxyList;

	private KJMenuButton[] buttonList;

	private void Awake(){
		buttonList = new KJMenuButton[buttonProxyList.Length];
		for (int i = 0; i < buttonProxyList.Length; i++) {
			KJMenuButton button = buttonProxyList[i].linkedObject.GetComponent<KJMenuButton>();
			buttonList[i] = button;
			SetButton(i, string.Empty, null);
		}
	}

	public void OnPress(int id){
        // With leagueMax at 2, ids 0 to 2 change the tier and id 3 shows the error.
        if(id > KJSingleton<Profile>.Singleton.leagueMax){
            StandardPopup.Deploy("ERROR", "You have not unlocked this puzzle yet. You must level up first!");
        } else {
            GameScene.Singleton.ChangeTier(id);
            Close();
        }
	}

	public static RankPopup Deploy(){
		RankPopup instance = KJPopUp.GetNew<RankPopup>("RankPopup");
		KJPopUp.Deploy(instance);
		return instance;
	}

	/// <summary>
	/// The title and onPress arguments are not used. The label comes from the league at that index,
	/// and a press always calls OnPress with that index.
	/// </summary>
	public void SetButton(int index, string title, KJ.VoidDelegate onPress){
		League league = KJSingleton<Profile>.Singleton.leagueList[index];

		KJMenuButton button = buttonList[index];
		button.leagueRank = index;
		button.label = league.name;
		button.sideLabel = false;
		button.hasPrice = false;
		button.sizeX = 400;
		button.sizeY = 86;
		if(index > KJSingleton<Profile>.Singleton.leagueMax){
			button.bodyText.color = new Color32(70, 110, 0, 255);

		} else {
			button.bodyText.color = Color.white;
		}
		button.Calibrate ();
		button.ButtonCore.SetActionDelegate(OnPress, index);
	}
}
