/*
 * Runs the title screen. The logo scales in and the tap plate slides up. A tap is accepted only
 * after that animation ends. The fade-out then flashes the logo, slides the plate and text away
 * and loads the Game scene. The screen also offers a full data reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class LandingScene : MonoBehaviour {

	[SerializeField]
	private Image logo;

	[SerializeField]
	private GameObject tapPlate;

	[SerializeField]
	private GameObject logoHolder;

	[SerializeField]
	private GameObject copyText;

	private bool isReadyToPress;

	private float fadeInTime = 0.5f;
	private float fadeOutTime = 0.35f;

	private float plateOut = -620;
	private float plateIn = -500;

	private void Start () {
		logoHolder.transform.localScale = Vector3.zero;
		// The plate's position in the scene replaces the plateIn default before the plate is moved
		// offscreen, so the slide-in returns it to where it was placed.
		plateIn = tapPlate.transform.localPosition.y;
		tapPlate.transform.localPosition = new Vector3(0, plateOut);
		KJSingleton<AdManager>.Initialize();
		DataController.Load();
		KJTime.Add(FadeIn, 0.2f);
	}

	private void FadeIn(){
		KJTween.ScaleTo(logoHolder.gameObject, 1f, fadeInTime, OnFadeInComplete, KJ.EaseType.BackOut);
		KJTween.MoveTo(tapPlate, new Vector3(0, plateIn), fadeInTime, null, KJ.EaseType.Out);
	}

	private void OnFadeInComplete(){
		isReadyToPress = true;
	}

	private void FadeOut(){

		KJTime.Flash(FlashOn, FlashOff, 0.05f, 2);

		KJTween.ScaleTo(logoHolder.gameObject, 0f, fadeOutTime, OnFadeOutComplete, KJ.EaseType.BackIn);
		KJTween.MoveTo(tapPlate, new Vector3(0, plateOut), fadeOutTime, null, KJ.EaseType.BackIn);
		KJTween.MoveTo(copyText, new Vector3(0, plateOut), fadeOutTime, null, KJ.EaseType.BackIn);

	}

	private void OnFadeOutComplete(){
		GoToGame();
	}

	private void FlashOn(){
		logo.color = Color.white;
	}
	private void FlashOff(){
		logo.color = Color.black;
	}

	public void OnPress(){
		// Clearing the flag stops repeated taps from starting the fade-out again.
		if(isReadyToPress){
			KJCanary.PlaySoundEffect("EnterGame");
			FadeOut();
			isReadyToPress = false;
		}
	}
	
    public void OnPressReset(){
		StandardPopup.Deploy("RESET", "Do you want to reset all saved data?", "RESET", OnReset, "CANCEL", KJPopUp.Close);
    }
    
    private void OnReset(){
        KJSingleton<Profile>.Singleton.Reset();
		StandardPopup.Deploy("RESET", "Data has been reset.");
    }

	private void GoToGame(){
		KJSingleton<KJCore>.Singleton.Transitioner.FadeToScene("Game");
	}
}
