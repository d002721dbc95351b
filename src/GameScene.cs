/*
 * Runs one puzzle screen. It starts or restarts puzzles, counts moves and attempts, and handles
 * wins, losses, skips and tier changes by updating the Profile's current league and saving it.
 * Start loads saved data before NewPuzzle runs. NewPuzzle renews the key when the league is
 * flagged for one, then calls Reset, which counts an attempt, saves, resets the board and redraws
 * the moves bar. Popups call back through the static Singleton. Skip and a normal-mode win flag
 * the league so the next NewPuzzle renews the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScene : MonoBehaviour {

	[SerializeField]
	private KJBar xpBar;

	[SerializeField]
	private TorusBar movesBar;

	[SerializeField]
	private MovesLeftLabel movesLeftLabel;

	[SerializeField]
	private Text rankLabel;
	[SerializeField]
	private Image rankImage;

    public Board board;

	[SerializeField]
	private HintPanel hintPanel;

	[SerializeField]
	private GameObject[] shareHideObjects;


	public static GameScene Singleton{get; private set;}

	public int seed = 0;


	[SerializeField]
	private Transform particleHolder;

	private KJUIParticleSystem particleSystem;
	private KJEmitter emitter;

    public TutorialPanel tutorialPanel;
	public TutorialHandGuide tutorialHandGuide;

    public UIPanel uiPanel;

	/// <summary>
	/// The ad manager is reset and saved data is loaded before NewPuzzle, because NewPuzzle reads
	/// the profile's league and may trigger an ad through Reset.
	/// </summary>
	private void Start(){

        KJSingleton<AdManager>.Initialize();
        KJSingleton<AdManager>.Singleton.Reset(true);
        KJSingleton<IAPManager>.Singleton.RemoveListeners();
		InitParticleSystem();
		Singleton = this;
		DataController.Load();
		tutorialHandGuide.Hide();
		NewPuzzle();
	}

	/// <summary>
	/// Every call counts one attempt, including the call from NewPuzzle. A puzzle whose attempts
	/// were just cleared to 0 therefore starts at 1, and a first-try solve reports 1. Ads are
	/// skipped while the tutorial is active.
	/// </summary>
	public void Reset(){
        if(!KJSingleton<TutorialManager>.Singleton.IsActive){
            KJSingleton<AdManager>.Singleton.CheckAndTriggerAd();
        }

        KJSingleton<Profile>.Singleton.League.attempts++;
		AchievementManager.Singleton.Add(4, KJSingleton<Profile>.Singleton.League.attempts);
		DataController.Save();
		board.Reset();
		SetBar();
	}

	// actions
	public void OnPressReset(){
		KJCanary.PlaySoundEffect("Reset");
		// Nothing happens while the move count still equals the league's mValue, so pressing reset
		// then counts no attempt and triggers no ad.
		if(board.moves != KJSingleton<Profile>.Singleton.League.mValue){
			Reset();
		}
	}

	public void OnPressMenu(){

        if (KJSingleton<TutorialManager>.Singleton.IsActive)
        {
            StandardPopup.Deploy("LOCKED", "You can't access this feature yet. Please finish the tutorial first!");

        }
        else
        {
            MenuPopup.Deploy();
        }
	}

	public void OnPressRank(){
        if (KJSingleton<TutorialManager>.Singleton.IsActive)
        {
			StandardPopup.Deploy("LOCKED", "You can't access this feature yet. Please finish the tutorial first!");
        }
        else
        {
            if (KJSingleton<Profile>.Singleton.shareLeague == KJSingleton<Profile>.Singleton.League)
            {
				StandardPopup.Deploy("SHARED PUZZLE", "You are currently playing a shared puzzle. You can skip it to return to the normal mode.", "Skip", OnSkipShare, "Close", KJPopUp.Close);
            }
            else
            {
				LeaguePopup.Deploy();
            }
        }
	}

    private void OnSkipShare()
    {
		Singleton.Skip();
		KJPopUp.Close();
    }

	public void SwitchModeTo(Profile.Mode mode){
		switch (mode) {
		case Profile.Mode.Normal:
			foreach (GameObject g in shareHideObjects) {
				g.SetActive (true);
			}
			break;

		default:
			foreach (GameObject g in shareHideObjects) {
				g.SetActive (false);
			}
			break;
		}
		UpdateTierInfo();
	}

	/// <summary>
	/// The tier is stored and saved only in normal mode, but a new puzzle starts in every mode.
	/// </summary>
	public void ChangeTier(int tierIndex = 0){
		if(KJSingleton<Profile>.Singleton.mode == Profile.Mode.Normal){
			KJSingleton<Profile>.Singleton.leagueId = tierIndex;
			DataController.Save();
		}
		NewPuzzle();
	}


	public void UpdateTierInfo(){
		if(KJSingleton<Profile>.Singleton.mode == Profile.Mode.Normal){
			rankLabel.text = KJSingleton<Profile>.Singleton.League.mValue.ToString();
		} else {
			rankLabel.text = "S";
		}

		rankImage.sprite = KJSingleton<Profile>.Singleton.League.sprite;
	}

	// moves
	public void OnMoveStart(){
		board.moves--;
		SetBar();
	}

	public void RefundMove(){
		board.moves++;
		SetBar();
	}

	public void OnMoveEnd(bool hasWon = false){
		// A loss needs no moves left and no win, so a solve that uses the last move is not a loss.
		if(board.moves == 0 && !hasWon){
			board.Lose();
		} 
	}

	/// <summary>
	/// A tutorial-league win shows the popup with no XP and saves nothing. A normal-mode win flags
	/// a new key, scores XP from the attempt count and saves. A win in any other mode only returns
	/// the profile to normal mode, with a gain of 0. The popup reads attempts before the NewPuzzle
	/// call, delayed 0.1 s, can clear them.
	/// </summary>
	public void OnWin(){
		float gain = 0;

        if (KJSingleton<TutorialManager>.Singleton.UseTutorialLeague)
        {
			VictoryPopup.Deploy(KJSingleton<Profile>.Singleton.League.attempts);
			KJTime.Add(NewPuzzle, 0.1f);
        }
        else
        {
            if (KJSingleton<Profile>.Singleton.mode == Profile.Mode.Normal)
            {
                KJSingleton<Profile>.Singleton.League.needsNewKey = true;
                gain = KJSingleton<Profile>.Singleton.League.OnSolve(KJSingleton<Profile>.Singleton.League.attempts);
                DataController.Save();
            }
            else
            {
                KJSingleton<Profile>.Singleton.mode = Profile.Mode.Normal;
            }
			VictoryPopup.Deploy(KJSingleton<Profile>.Singleton.League.attempts, gain);
			KJTime.Add(NewPuzzle, 0.1f);
		}

	}

	private void InitParticleSystem(){
		particleSystem = new KJUIParticleSystem();

		particleSystem.Initialize(500);
		particleSystem.SetParent(particleHolder);
		particleSystem.Start();
	}

	public void DeployWinParticles(){


		// The emitter is built on the first call and kept. Each call then fires a burst of 40 at
		// (0, 0), with directions spanning the full 0 to 2π circle.
		if(emitter == null){
			Debug.Log("Explode");
			emitter = particleSystem.GetNewEmitter();
			KJEmitterData data = new KJEmitterData();
			data.SetSize(1.2f, 0f);
			data.SetColor(new Color(1f, 0.5f, 0f, 1f),  new Color(1f, 0.1f, 0f, 1f));
			data.SetGraphic(KJParticleGraphic.Type.Star);
			data.SetDecay(0.5f, 1.5f);
			data.SetRotation(KJEmitterData.RotationType.Random);
			data.SetRadius(50);
			data.SetBurstData(100, 0.3f, 1f, 1f);
			data.SetPower(1000, 2200);
			data.SetDecceleration(0.9f, 1f);
			data.SetDirection(0, 2*Mathf.PI);

			emitter.SetEmitterData(data);
		}
		
			
		emitter.position = new Vector2(0, 0);
		emitter.Explode(40);
	}

	/// <summary>
	/// Skip always flags a new key, so NewPuzzle renews it and clears hints and attempts. Share
	/// mode is switched back to normal first.
	/// </summary>
	public void Skip(){
		KJSingleton<Profile>.Singleton.League.needsNewKey = true;
		if (KJSingleton<Profile>.Singleton.mode == Profile.Mode.Share)
        {
			KJSingleton<Profile>.Singleton.mode = Profile.Mode.Normal;
        }
		NewPuzzle();
	}

	/// <summary>
	/// The saved flag limits the tutorial's first-game-over step to a single run. After it, the
	/// loss restarts the same puzzle as a new attempt.
	/// </summary>
	public void OnLose(){

		if(!KJSingleton<Profile>.Singleton.tFirstGameOver){
			KJSingleton<Profile>.Singleton.tFirstGameOver = true;
			KJSingleton<TutorialManager>.Singleton.OnFirstGameOver();
		}
		
		Reset();
	}
	
	public void NewPuzzle(){
		KJSingleton<TutorialManager>.Singleton.Deploy ();
		// The key, hint count and attempts are renewed only when a win or skip flagged the league,
		// so a plain restart keeps them.
		if(KJSingleton<Profile>.Singleton.League.needsNewKey){
			KJSingleton<Encoder>.Singleton.GenerateKey();
			KJSingleton<Profile>.Singleton.League.hintCount = 0;
			KJSingleton<Profile>.Singleton.League.attempts = 0;
		}
		UpdateTierInfo();
		Reset();
		hintPanel.Reset();
	}

	private void SetBar(){
		movesLeftLabel.SetMovesLeft(board.moves);
		// The float cast keeps the ratio fractional: 3 moves left out of an mValue of 5 gives 0.6.
		movesBar.SetValue((float)board.moves / KJSingleton<Profile>.Singleton.League.mValue);
	}

    public void NewHint(){
        hintPanel.Show(KJSingleton<Profile>.Singleton.League.hintCount);
    }

	public void HideHint(){
		hintPanel.Hide();
	}

	public void ShowHint(){
		hintPanel.Show (-1);
	}
}
