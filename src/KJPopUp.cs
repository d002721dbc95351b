using UnityEngine;
using UnityEngine.UI;
using KJ;
using System.Collections.Generic;

/// <summary>
/// Single persistent popup layer. Content dialogs and the wait screen have separate panels,
/// blackers and tween managers, so both can be visible and animate independently.
/// </summary>
public class KJPopUp : MonoBehaviour
{
	public enum AnimationType
	{
		Default,
		None,
		UpSimple,
		ScaleBack,
		ScaleSimple
	}

	[SerializeField] private GameObject	contentPanel;
	[SerializeField] private GameObject	waitPanel;
	[SerializeField] private GameObject contentblacker;
	[SerializeField] private GameObject waitBlacker;
	[SerializeField] private GameObject	contentHolder;
	[SerializeField] private GameObject waitHolder;
	[SerializeField] private GameObject particleHolder;
	[SerializeField] private GameObject commmonPanel;

	public KJUIParticleSystem particleSystem;

	protected float fadeTime;
	protected float yOut = -600f;

	private bool unloadAllContent;
	private bool hasBeenInit;
	private bool hideContentDone;
	private bool hideBlackDone;

	private KJPopUpContent currentContent;
	private KJPopUpContent nextContent;

	/// <summary>
	/// Back stack of anchor contents that were replaced; the last entry is the one Back returns to.
	/// Cleared only when a full close finishes.
	/// </summary>
	[SerializeField] private List<KJPopUpContent> contentStack;

	public AnimationType	animationType;
	protected AnimationType	defaultAnimationType;

	private bool isShowingPopup;
	private bool isShowingWait;

	protected KJTweenManager waitBlackTM;
	protected KJTweenManager waitHolderTM;
	protected KJTweenManager contentBlackTM;
	protected KJTweenManager contentHolderTM;

	private float defaultTimeoutDelay;
	private float currentTimeoutDelay;

	private VoidDelegate defaultTimeoutDelegate;
	private VoidDelegate currentTimeoutDelegate;

	#region Singleton
	private static KJPopUp _Singleton;

	public static KJPopUp Singleton
	{
		get
		{
			if (_Singleton == null)
			{
				// Created lazily from the "KJPopUp" resource on first access, kept across scene
				// loads, and moved to last sibling so it draws above other siblings.
				GameObject newGO = (GameObject)Instantiate(Resources.Load("KJPopUp"));
				DontDestroyOnLoad(newGO);
				newGO.transform.SetAsLastSibling();
				newGO.name = "KJ Pop Up";
				_Singleton = newGO.GetComponent<KJPopUp>();
				_Singleton.Initialize();
			}

			return _Singleton;
		}
	}
	#endregion

	#region UI Particle
	public static KJEmitter Emitter
	{
		get
		{
			// Starting the particle system on every access means an emitter can be requested even
			// when no popup is showing.
			Singleton.particleSystem.Start();
			return Singleton.particleSystem.GetNewEmitter();
		}
	}

	public static void TerminateEmitter()
	{
		Singleton.particleSystem.Terminate();
	}
	#endregion

	#region Popup Content
	/// <summary>
	///	Create new PopUp object.
	/// </summary>
	public static T GetNew<T>(GameObject prefab) where T : KJPopUpContent
	{
		T newPopup = Instantiate(prefab).GetComponent<T>();
		newPopup.Initialize();
		return newPopup;
	}

	/// <summary>
	///	Create new PopUp object.
	/// </summary>
	public static T GetNew<T>(string prefabName) where T : KJPopUpContent
	{
		// Content prefabs are looked up under the "Popup/" resources folder; a missing name logs
		// an error and returns null, so callers must check before deploying.
		prefabName = "Popup/" + prefabName;

		GameObject go = (GameObject)Resources.Load(prefabName); 

		if (go == null)
		{
			KJ.Debug.LogHeader("ERROR", "Prefab name not found in resources: " + prefabName, DColor.RED);
			return null;
		}

		return GetNew<T>(go);
	}
	#endregion

	#region Initalization
	/// <summary>
	///	Initialize the popup.
	/// </summary>
	public void Initialize()
	{
		// Guarded so repeated calls from the singleton getter or elsewhere do not recreate tween
		// managers or clear the back stack.
		if (hasBeenInit)
			return;
		
		hasBeenInit	= true;

		isShowingPopup = false;
		isShowingWait = false;

		waitBlackTM	 	= new KJTweenManager();
		waitHolderTM 	= new KJTweenManager();
		contentBlackTM	= new KJTweenManager();
		contentHolderTM	= new KJTweenManager();

		contentPanel.gameObject.SetActive(false);
		waitPanel.gameObject.SetActive(false);

		// Holders start at zero scale and blackers fully transparent so the first entry animation
		// starts from nothing.
		contentHolder.transform.localScale = Vector3.zero;
		waitHolder.transform.localScale = Vector3.zero;

		contentblacker.GetComponent<Graphic>().color = new Color(0, 0, 0, 0);
		waitBlacker.GetComponent<Graphic>().color = new Color(0, 0, 0, 0);

		RectTransform rt1 = GetComponent<RectTransform>();
		RectTransform rt2;

		rt2 = contentblacker.GetComponent<RectTransform>();
		// Blackers take the popup root's sizeDelta so the dim covers the same area as the layer.
		rt2.sizeDelta = rt1.sizeDelta;
		rt2 = waitBlacker.GetComponent<RectTransform>();
		rt2.sizeDelta = rt1.sizeDelta;

		gameObject.SetActive(true);

		contentStack = new List<KJPopUpContent>();

		OnInitialize();
	}

	/// <summary>
	///	Additional initialization of timings, animation and particles.
	/// </summary>
	private void OnInitialize()
	{
		fadeTime = 0.2f;
		defaultTimeoutDelay = 30f;
		animationType = defaultAnimationType = AnimationType.ScaleBack;

		particleSystem = new KJUIParticleSystem();
		// Pool size of 500 particles.
		particleSystem.Initialize(500);
		particleSystem.SetParent(particleHolder.transform);
	}
	#endregion

	#region Content Deployment And Destruction
	/// <summary>
	///	Deploy the given popup.
	/// </summary>
	public static void Deploy(KJPopUpContent content)
	{
		KJCanary.PlaySoundEffect("UIPopUp");
		
		Singleton._Deploy(content);
	}

	/// <summary>
	///	Deploy a popup with anchor toggle.
	/// </summary>
	public static void DeployWithAnchorOverride(KJPopUpContent content, bool isAnchor)
	{
		// Unlike Deploy, the override variants play no popup sound.
		content.isAnchor = isAnchor;
		 Singleton._Deploy(content);
	}

	/// <summary>
	///	Deploy a popup with instant switch toggle.
	/// </summary>
	public static void DeployWithSwitchOverride(KJPopUpContent content, bool isInstant)
	{
		content.instantSwitch = isInstant;
		Singleton._Deploy(content);
	}

	/// <summary>
	///	Private implementation for deployment.
	/// </summary>
	public void _Deploy(KJPopUpContent content)
	{
		// First content: opens the layer, locks input and pauses game time. Otherwise the current
		// content is replaced without touching the blacker, which keeps its earlier alpha even if
		// the new content's blackerAlpha differs.
		if (currentContent == null)
		{
			isShowingPopup = true;

			contentPanel.gameObject.SetActive(true);

			KJInput.Lock();
			KJTime.Pause(KJTime.TimeSpaceType.Game);
			particleSystem.Start();

			LoadContent(content);

			contentBlackTM.Run(KJTween.ColorTo(contentblacker, new Color(0, 0, 0, content.blackerAlpha), fadeTime, OnShowComplete));
		}
		else
		{
			// Push old content to the content stack if it is an anchor.
			if (currentContent.isAnchor)
				contentStack.Add(currentContent);
			
			// A replacement cancels a pending full close's request to destroy the stack.
			unloadAllContent = false;
			
			if (content.instantSwitch)
			{
				// Instant switch unloads and loads in the same call with no animation, so
				// OnContentLoadComplete runs immediately.
				UnloadCurrentContent();
				LoadContent(content, false);
			}
			else
			{
				// Loaded later by OnContentHideComplete after the out animation ends.
				nextContent = content; 
				HideContent();
			}
		}
	}

	/// <summary>
	///	Deploy a popup with anchor toggle.
	/// </summary>
	public void _DeployWithAnchorOverride(KJPopUpContent content, bool isAnchor)
	{
		content.isAnchor = isAnchor;
		Deploy(content);
	}

	/// <summary>
	///	Deploy a popup with instant switch toggle.
	/// </summary>
	public void _DeployWithSwitchOverride(KJPopUpContent content, bool isInstant)
	{
		content.instantSwitch = isInstant;
		Deploy(content);
	}

	/// <summary>
	///	Load the new content for the popup.
	/// </summary>
	private void LoadContent(KJPopUpContent content, bool animate = true)
	{
		currentContent = content;
		// Reset after reparenting so the content sits centred at full size inside the holder,
		// whatever its prefab transform was.
		currentContent.transform.parent = contentHolder.transform;
		currentContent.transform.localPosition	= Vector3.zero;
		currentContent.transform.localScale 	= Vector3.one;
		currentContent.PopUp = this;
		currentContent.gameObject.SetActive(true);
		// Common panel visibility follows each content, so it changes on every switch.
		commmonPanel.gameObject.SetActive(content.isCommon);

		// Keeps particles drawn above the newly parented content.
		particleHolder.transform.SetAsLastSibling();

		if (animate) 
			AnimateIn();
		else
			OnContentLoadComplete();
	}

	private void HideContent()
	{
		hideContentDone = false;
		AnimateOut();
	}

	/// <summary>
	///	Unload popup content.
	/// </summary>
	private void UnloadCurrentContent()
	{
		// Unload the previous content
		if (currentContent != null)
		{
			// If this content is an anchor, deactivate the gameobject and leave it in the heirarchy,
			// unless everything is being unloaded
			if (currentContent.isAnchor && contentStack.Count > 0 && !unloadAllContent)
			{
				currentContent.gameObject.SetActive(false);
			}
			// Destroy the content gameobject.
			else
			{
				currentContent.Terminate();
				Destroy(currentContent.gameObject);
			}
		}

		// Destroy all content in the stack if unloadAll flag enabled.
		if (unloadAllContent)
		{
			// On a full close every stacked content is terminated and destroyed; the list itself
			// is cleared later in OnHideComplete.
			for (int i = contentStack.Count - 1; i > -1; --i)
			{
				contentStack[i].Terminate();
				Destroy(contentStack[i].gameObject);
			}
		}
	}
	#endregion

	#region Navigation
	/// <summary>
	///	Close the current content and return to the last anchor.
	/// </summary>
	public static void Back()
	{
		Singleton._Back();
	}

	/// <summary>
	///	Private implementation for returning to the last anchor.
	/// </summary>
	public void _Back()
	{
		// With nothing to go back to, Back becomes a full close with its sound.
		if (contentStack.Count == 0)
		{
			Close();
		}
		else
		{
			int lastIndex = contentStack.Count - 1;
			KJPopUpContent last = contentStack[lastIndex];
			// Removed before redeploying so the same content is not also re-pushed if it is an
			// anchor and gets replaced again.
			contentStack.RemoveAt(lastIndex);
			// The content being left is not pushed back, and is destroyed once unloaded.
			currentContent.isAnchor = false;

			Deploy(last);
		}
	}

	/// <summary>
	///	Close current content and prepare close all popup.
	/// </summary>
	public static void Close()
	{
		KJCanary.PlaySoundEffect("UINegative");

		Singleton._Close();
	}

	public void _Close()
	{
		if (isShowingWait)
			CloseWait();

		// Must be set before HideContent so UnloadCurrentContent destroys the stack too.
		unloadAllContent = true;

		// Input stays locked until both the blacker fade and the content hide finish;
		// OnHideComplete unlocks it.
		KJInput.Lock();
		KJTime.Resume(KJTime.TimeSpaceType.Game);
			
		// Both flags must become true before OnHideComplete finishes the close, whichever tween
		// ends first.
		hideContentDone = hideBlackDone = false;
		contentBlackTM.Run(KJTween.ColorTo(contentblacker, new Color(0, 0, 0, 0), fadeTime, OnBlackHideComplete));

		HideContent();
	}
	#endregion

	#region Wait Popup
	/// <summary>
	///	Display the wait screen.
	/// </summary>
	public static void DeployWait(float timeout = 0, VoidDelegate timeoutDelegate = null)
	{
		Singleton._DeployWait(timeout, timeoutDelegate);
	}

	/// <summary>
	///	Private implementation for displaying wait screen.
	/// </summary>
	public void _DeployWait(float timeout = 0, VoidDelegate timeoutDelegate = null)
	{
		if (!isShowingWait)
		{
			isShowingWait = true;
			waitPanel.gameObject.SetActive(true);

			KJInput.Lock();
			KJTime.Pause(KJTime.TimeSpaceType.Game);

			waitBlackTM.Run(KJTween.ColorTo(waitBlacker, new Color(0, 0, 0, 0.85f), fadeTime, OnShowWaitComplete));
			waitHolderTM.Run(KJTween.ScaleTo(waitHolder, 1, fadeTime));
		}

		// A timeout of 0 means the 30 second default; a negative value means no timeout. Calling
		// again while visible adds another timer without removing the earlier one.
		currentTimeoutDelay = (timeout == 0) ? defaultTimeoutDelay : timeout;
		
		// Create a new action unless infinite.
		if (currentTimeoutDelay > 0)
			KJTime.Add(KJTime.TimeSpaceType.UI, Timeout, currentTimeoutDelay, 1);

		currentTimeoutDelegate = timeoutDelegate;
	}

	/// <summary>
	///	Close the wait popup.
	/// </summary>
	public static void CloseWait()
	{
		Singleton._CloseWait();
	}

	/// <summary>
	///	Private implementation for closing wait popup.
	/// </summary>
	public void _CloseWait()
	{
		// Game time stays paused when a content popup is still open underneath.
		if (!isShowingPopup)
			KJTime.Resume(KJTime.TimeSpaceType.Game);


		waitBlackTM.Run(KJTween.ColorTo(waitBlacker, new Color(0, 0, 0, 0), fadeTime, OnHideWaitComplete));		
		waitHolderTM.Run(KJTween.ScaleTo(waitHolder, 0, fadeTime, null, EaseType.BackIn));		
		
		EndTimeout();
	}

	/// <summary>
	///	Timeout callback for wait popup.
	/// </summary>
	private void Timeout()
	{
		// The per-call delegate wins over the default; either way the wait screen then closes.
		if (currentTimeoutDelegate != null)
			currentTimeoutDelegate();
		else if (defaultTimeoutDelegate != null)
			defaultTimeoutDelegate();
		else KJ.Debug.Log("Timeout: No delegate has been set.", DColor.RED);

		CloseWait();
	}

	/// <summary>
	///	End the timeout action, if any.
	/// </summary>
	private void EndTimeout()
	{
		currentTimeoutDelegate = null;
		// Cleared so a stale delegate cannot fire on a later wait without its own delegate.
		KJTime.Remove(Timeout);
	}
	#endregion

	#region KJ Input For Popup
	/// <summary>
	///	Unlock the interactables for the popup.
	/// </summary>
	private void UnlockPopupInput()
	{
		// Marks every interactable under the layer, including the wait panel, as popup input so it
		// keeps working after LockForPopUp.
		KJInteractable[] components = GetComponentsInChildren<KJInteractable>();
		
		foreach (KJInteractable com in components)
		{
			com.isPopUp = true;
		}
	}
	#endregion

	#region Callbacks
	/// <summary>
	///	Callback once fully loaded.
	/// </summary>
	private void OnContentLoadComplete()
	{
		currentContent.OnContentLoaded();
		UnlockPopupInput();
		KJInput.LockForPopUp();
	}

	/// <summary>
	///	Callback for when content has been hidden.
	/// </summary>
	private void OnContentHideComplete()
	{
		TerminateEmitter();
		
		UnloadCurrentContent();
		
		// Load the next content if there is one, otherwise finish hiding.
		if (nextContent != null)
		{
			// Replacement path: the next content animates in without fading the blacker again.
			LoadContent(nextContent, true);
			nextContent = null;
		}
		else
		{
			// Close path: only finishes once the blacker fade has also reported done.
			hideContentDone = true;
			OnHideComplete();
		}
	}

	/// <summary>
	///	Callback for when background has arrived.
	/// </summary>
	private void OnShowComplete()
	{
		
	}

	/// <summary>
	///	Callback for when background hide has reached full transparency
	/// </summary>
	private void OnBlackHideComplete()
	{
		hideBlackDone = true;
        OnHideComplete();
	}

	/// <summary>
	///	Callback for when closing animation is done.
	/// </summary>
	private void OnHideComplete()
	{
		if (hideBlackDone && hideContentDone)
		{
			currentContent = null;
			nextContent = null;

			contentStack.Clear();

			hideBlackDone = hideContentDone = isShowingPopup = false;

			contentPanel.gameObject.SetActive(false);

			KJInput.Unlock();
			particleSystem.Terminate();
		}
	}

	/// <summary>
	///	Callback for when wait screen has fully appeared.
	/// </summary>
	private void OnShowWaitComplete()
	{

	}

	/// <summary>
	///	Callback for when wait screen has hidden.
	/// </summary>
	private void OnHideWaitComplete()
	{
		// Restores the input lock that matches what remains: popup-only input when content is
		// open, otherwise full unlock.
		if (isShowingPopup)
			KJInput.LockForPopUp();
		else KJInput.Unlock();

		isShowingWait = false;
		waitPanel.gameObject.SetActive(false);
	}
	#endregion

	#region Animations
	// Animation type dispatchers

	/// <summary>
	///	Animate content in.
	/// </summary>
	protected virtual void AnimateIn()
	{
		// Reset each time because the UpSimple exit leaves the holder offset and the scale exits
		// leave it at zero.
		contentHolder.transform.localScale = Vector3.zero;
		contentHolder.transform.localPosition = Vector3.zero;

		// Select the correct animation.
		CalibrateAnimationType();

		switch (animationType)
		{
			case AnimationType.None :			AnimateNoneIn(); break;
			case AnimationType.UpSimple :		AnimateUpSimpleIn(); break;
			case AnimationType.ScaleSimple :	AnimateScaleSimpleIn(); break;
			case AnimationType.ScaleBack :		AnimateScaleBackIn(); break;
		}
	}
	
	/// <summary>
	///	Animate content out.
	/// </summary>
	protected virtual void AnimateOut()
	{
		// Select the correct animation.
		CalibrateAnimationType();

		switch (animationType)
		{
			case AnimationType.None :			AnimateNoneOut(); break;
			case AnimationType.UpSimple :		AnimateUpSimpleOut(); break;
			case AnimationType.ScaleSimple :	AnimateScaleSimpleOut(); break;
			case AnimationType.ScaleBack :		AnimateScaleBackOut(); break;
		}
	}

	/// <summary>
	///	Update the animation type.
	/// </summary>
	private void CalibrateAnimationType()
	{
		// Uses the incoming or outgoing content's own type, so exit animations follow the content
		// being hidden.
		if (currentContent.animationType == AnimationType.Default)
			animationType = defaultAnimationType;
		else animationType = currentContent.animationType;
	}
	
	// Animation implementations.
	private void AnimateUpSimpleIn()
	{
		contentHolder.transform.localScale = Vector3.one;
		// Starts 600 units below centre and rises to 0.
		contentHolder.transform.SetY(yOut);
		contentHolderTM.Run(KJTween.MoveYTo(contentHolder, 0, fadeTime, OnContentLoadComplete, EaseType.Out));
	}
	private void AnimateUpSimpleOut()
	{
		contentHolderTM.Run(KJTween.MoveYTo(contentHolder, yOut, fadeTime, OnContentHideComplete, EaseType.In));
	}
	private void AnimateScaleBackIn()
	{
		contentHolderTM.Run(KJTween.ScaleTo(contentHolder, 1, fadeTime, OnContentLoadComplete));
	}
	private void AnimateScaleBackOut()
	{
		contentHolderTM.Run(KJTween.ScaleTo(contentHolder, 0, fadeTime, OnContentHideComplete, EaseType.BackIn));
	}
	private void AnimateNoneIn()
	{
		contentHolder.transform.localScale = Vector3.one;
		OnContentLoadComplete();
	}
	private void AnimateNoneOut()
	{
		OnContentHideComplete();
	}
	private void AnimateScaleSimpleIn()
	{
		contentHolderTM.Run(KJTween.ScaleTo(contentHolder, 1, fadeTime, OnContentLoadComplete, EaseType.Out));
	}
	private void AnimateScaleSimpleOut()
	{
		contentHolderTM.Run(KJTween.ScaleTo(contentHolder, 0, fadeTime, OnContentHideComplete, EaseType.In));
	}
	#endregion
}
