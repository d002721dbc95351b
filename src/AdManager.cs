using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : KJSingleton<AdManager> {

	public bool showInfoLogs;
	public bool showDebugLogs;
	public bool showWarningLogs = true;
	public bool showErrorLogs = true;

	private static System.Action _handleFinished;
	private static System.Action _handleSkipped;
	private static System.Action _handleFailed;
	private static System.Action _onContinue;

	#region Properties
	#region IDs
	public string iosGameID = "YOUR_IOS_GAME_ID";
	public string androidGameID = "YOUR_ANDROID_GAME_ID";
	#endregion

	#region Runner
	private const int kPuzzleTryMax = 12;
	private const int kFirstTryCount = 6;
	private const float kFirstGap = 2.5f;
	private const float kTimeGapMax = 3.5f;
	private int puzzleTryCount = 0;
	private float timeGapCount = 0f;
	private float kTimeGapMaxSeconds = 1f;
	private bool isTimeReady = false;
	#endregion
	#endregion

	#region Functionality
	#region Reset
	public void Reset(bool firstReset = false) {
		timeGapCount = 0f;
		puzzleTryCount = 0;
		kTimeGapMaxSeconds = 210f;
		isTimeReady = false;
		KJTime.Add(KJTime.TimeSpaceType.System, Run);
	}
	#endregion

	#region CheckAndTriggerAd
	public void CheckAndTriggerAd() {
		if(puzzleTryCount < kPuzzleTryMax) {
			puzzleTryCount++;
		}
		if(isTimeReady && puzzleTryCount >= kPuzzleTryMax) {
			StandardPopup.Deploy("OFFER", "Do you want to watch a video advertisment to get a free token? Tokens can be used to get hints or to skip a puzzle.", "Get Free Token", ShowVideoAd, "No Thanks", KJPopUp.Close);
			Reset(false);
		}
	}
	#endregion

	#region ShowVideoAd
	private void ShowVideoAd() {
		ShowAd(null, OnAdFinished, OnAdSkipped);
	}
	#endregion

	#region OnAdFinished
	private void OnAdFinished() {
		StandardPopup.Deploy("CONGRATS!", "Enjoy your free token!");
		Profile.Singleton.tokens++;
		DataController.Save();
	}
	#endregion

	#region OnAdSkipped
	private void OnAdSkipped() {
		StandardPopup.Deploy("ERROR", "You must not skip the Ad to get a free token!", "Watch Again", ShowVideoAd, "Cancel", KJPopUp.Close);
	}
	#endregion

	#region Run
	private void Run() {
		timeGapCount += Time.deltaTime;
		if(timeGapCount >= kTimeGapMaxSeconds) {
			isTimeReady = true;
			KJTime.Remove(Run);
		}
	}
	#endregion
	#region OnInitialize
	protected override void OnInitialize()
	{
		Debug.Log("Running precheck for Unity Ads initialization...");

		// use the check logic to initialize Advertisement
		string gameID = null;
		#if UNITY_IOS
		gameID = this.iosGameID;
		#elif UNITY_ANDROID
		gameID = this.androidGameID;
		#endif
		if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unity Ads is not supported on the current runtime platform.");
		}
		else if (Advertisement.isInitialized)
		{
			Debug.LogWarning("Unity Ads is already initialized.");
		}
		else if (string.IsNullOrEmpty(gameID))
		{
			Debug.LogError("The game ID value is not set. A valid game ID is required to initialize Unity Ads.");
		}
		else
		{
			Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
			if (this.showInfoLogs)
				Advertisement.debugLevel |= Advertisement.DebugLevel.INFO;
			if (this.showDebugLogs)
				Advertisement.debugLevel |= Advertisement.DebugLevel.DEBUG;
			if (this.showWarningLogs)
				Advertisement.debugLevel |= Advertisement.DebugLevel.WARNING;
			if (this.showErrorLogs)
				Advertisement.debugLevel |= Advertisement.DebugLevel.ERROR;
			
			if (this.enableTestMode && !Debug.isDebugBuild)
			{
				Debug.LogWarning("Development Build must be enabled in Build Settings to enable test mode for Unity Ads.");
			}
			var testModeText = (Debug.isDebugBuild && this.enableTestMode) ? "enabled" : "disabled";
			Debug.Log(string.Format("Precheck done. Initializing Unity Ads for game ID {0} with test mode {1}...", gameID, testModeText));

			Advertisement.Initialize(gameID, (Debug.isDebugBuild && this.enableTestMode));
		}

		base.OnInitialize();
	}
	#endregion
	#endregion

	#region Static Functionality

	public static bool isShowing { get { return Advertisement.isShowing; }}
	public static bool isSupported { get { return Advertisement.isSupported; } }
	public static bool isInitialized { get { return Advertisement.isInitialized; } }
	public const string kDefaultAdZoneID = null;

	public bool enableTestMode = true;

	public static bool IsReady()
	{
		return IsReady(kDefaultAdZoneID);
	}

	public static bool IsReady(string zoneID)
	{
		if (string.IsNullOrEmpty(zoneID)) zoneID = null;
		return Advertisement.isReady(zoneID);
	}

	public static void ShowAd()
	{
		ShowAd(kDefaultAdZoneID, null, null, null, null);
	}

	public static void ShowAd(string zoneID)
	{
		ShowAd(zoneID, null, null, null, null);
	}

	public static void ShowAd(string zoneID, System.Action handleFinished)
	{
		ShowAd(zoneID, handleFinished, null, null, null);
	}

	public static void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped)
	{
		ShowAd(zoneID, handleFinished, handleSkipped, null, null);
	}

	public static void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed)
	{
		ShowAd(zoneID, handleFinished, handleSkipped, handleFailed, null);
	}

	public static void ShowAd(string zoneID, System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed, System.Action onContinue)
	{
		if (string.IsNullOrEmpty(zoneID)) zoneID = null;
		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;
		_handleFailed = handleFailed;
		_onContinue = onContinue;
		Debug.Log("Is Ad Ready: " + Advertisement.isReady(zoneID));
		if (Advertisement.isReady(zoneID))
		{
			Debug.Log("Showing ad now...");
			var options = new ShowOptions { resultCallback = HandleShowResult };
			options.pause = true;
			Advertisement.Show(zoneID, options);
		}
		else
		{	
			Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone {0} is not ready.", ReferenceEquals(zoneID, null) ? "default" : zoneID));
		}
	}

	private static void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			if (!ReferenceEquals(_handleFinished, null))
				_handleFinished();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("The ad was skipped before reaching the end.");
			if (!ReferenceEquals(_handleSkipped, null))
				_handleSkipped();
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			if (!ReferenceEquals(_handleFailed, null))
				_handleFailed();
			break;
		}
		if (!ReferenceEquals(_onContinue, null))
			_onContinue();
	}
	#endregion

}
