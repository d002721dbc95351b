/*
 * Shows the win popup for the current league: attempts, XP gained, a filling bar and a spark
 * emitter in the league's colours. Awake fills it with default values, and Deploy fills it again
 * with the real attempts and gain. Next levels the league up when the profile's XP check passes
 * outside the tutorial, then saves and refreshes GameScene's tier. Otherwise it runs the once-only
 * tutorial-clear step or closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryPopup : KJPopUpContent {

	[SerializeField] private Text headerField, bodyLabel;
	[SerializeField] private Text rankLabel, rankNumberLabel;
	[SerializeField] private KJUIProxy[] buttonProxyList;
	[SerializeField] private TorusBar bar;
	[SerializeField] private Image rankImage;
	[SerializeField] private GameObject rankHolder;

	private KJMenuButton button1, button2;
	private KJMenuButton[] buttonList;

	private KJEmitter emitter;

	private void Awake(){
		isAnchor = true;
		button1 = buttonProxyList[0].linkedObject.GetComponent<KJMenuButton>();
		button2 = buttonProxyList[1].linkedObject.GetComponent<KJMenuButton>();

		buttonList = new KJMenuButton[]{button1, button2};

		foreach(KJMenuButton b in buttonList){
			b.sizeX = 440;
			b.sizeY = 100;
			b.Calibrate();
		}

		// Must run after buttonList is built because SetInfo configures the buttons; Deploy then
		// overwrites this default content.
		SetInfo();

		
	}
	
    public static VictoryPopup Deploy(int attempts = 0, float xpGain = 0){
		VictoryPopup instance = KJPopUp.GetNew<VictoryPopup>("VictoryPopup");
		instance.SetInfo(attempts, xpGain);
		KJPopUp.Deploy(instance);
		return instance;
	}

	public override void OnContentLoaded ()
	{
		// Uses the emitter shared through KJPopUp, tinted with the league's particle colours and
		// placed on the rank holder.
		emitter = KJPopUp.Emitter;
		KJEmitterData data = new KJEmitterData();
		data.SetPower(0, 80);
		data.SetRadius(60);
		data.SetDirection(0, -1);
		data.SetDecay(1f, 1.8f);
		data.SetGraphic(KJParticleGraphic.Type.Spark);
		data.SetSize(0.4f, 0);
		data.SetEmissionRate(6);
		data.SetColor(KJSingleton<Profile>.Singleton.League.pColorStart, KJSingleton<Profile>.Singleton.League.pColorEnd);
		emitter.SetEmitterData(data);
		emitter.position = rankHolder.transform.localPosition;
		emitter.Start();

		base.OnContentLoaded ();
	}

	private void SetInfo(int attempts = 0, float xpGain = 0){
		rankLabel.text = KJSingleton<Profile>.Singleton.League.name + " Puzzle";
		// Zero and one attempts both read as a first-attempt solve; 3 gives "Solved in 3
		// attempts."
		if(attempts > 1){
			bodyLabel.text = "Solved in " + attempts + " attempts. ";
		} else {
			bodyLabel.text = "Solved on first attempt. ";
		}
		rankImage.sprite = KJSingleton<Profile>.Singleton.League.big_sprite;
		rankNumberLabel.text = KJSingleton<Profile>.Singleton.League.mValue.ToString();

		if (KJSingleton<TutorialManager>.Singleton.UseTutorialLeague)
        {
			bodyLabel.text += "Well done. Keep going!";
			bar.gameObject.SetActive(false);
			button1.gameObject.SetActive(false);
			KJMath.SetY(rankHolder.transform, 100);
        }
        else
        {
			button1.gameObject.SetActive(true);
			// A gain of 0 hides the bar. GameScene passes 0 after a win outside normal mode or
			// when OnSolve returns 0. A non-zero gain shows the bar from empty and fills it 0.25 s
			// later in UI time.
			if(xpGain != 0){
				bodyLabel.text += "You have gained " + xpGain + " XP.";
				bar.gameObject.SetActive(true);
				bar.SetValue(0, true);
				KJTime.Add(KJTime.TimeSpaceType.UI, AnimateBar, 0.25f);
				KJMath.SetY(rankHolder.transform, 150);
			} else {
				bodyLabel.text += "You no longer gain XP for this tier.";
				bar.gameObject.SetActive(false);
				KJMath.SetY(rankHolder.transform, 100);
			}
			SetButton(0, "Share", OnShare);
		}

		SetButton(1, "Next", OnNext);
	}

	private void AnimateBar(){
		bar.SetValue(KJSingleton<Profile>.Singleton.League.xp / KJSingleton<Profile>.Singleton.League.MaxXP);
	}

	private void OnShare(){
		SharePopup.Deploy();
	}

	private void OnNext(){
        if (KJSingleton<Profile>.Singleton.CheckXP() && !KJSingleton<TutorialManager>.Singleton.UseTutorialLeague)
        {
			// On a level-up this method does not close the popup. The first-rank tutorial step
			// runs, or a LEVEL UP popup appears whose Next button closes this one.
			isAnchor = false;

			KJSingleton<Profile>.Singleton.League.LevelUp();
			GameScene.Singleton.UpdateTierInfo();
			DataController.Save();

            if (!KJSingleton<Profile>.Singleton.tRankSwitch)
            {
                KJSingleton<Profile>.Singleton.tRankSwitch = true;
                KJSingleton<TutorialManager>.Singleton.OnFirstRankChange();
            }
            else
            {
				StandardPopup.Deploy("LEVEL UP", "Congratulations! You have now leveled up on this tier of puzzles!", "Next", Close);
            }
        }
        else
        {
            // The tutorial-clear step runs once, after the tutorial is done, and this method then
            // does not close the popup; later wins simply close it.
            if (KJSingleton<Profile>.Singleton.tHasDoneTutorial && !KJSingleton<Profile>.Singleton.tTutorialClear)
            {
                KJSingleton<Profile>.Singleton.tTutorialClear = true;
                KJSingleton<TutorialManager>.Singleton.OnTutorialClear();
            }
            else
            {
                Close();
            }
        }

		Debug.Log ("Next. League Level: " + KJSingleton<Profile>.Singleton.League.level + " / Max: " + League.MaxLevel);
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
}
