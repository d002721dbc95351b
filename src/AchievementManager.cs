/*
 * Keeps one AchievementManager alive across scene loads, created on a fresh GameObject the first
 * time Singleton is read. Creation builds the achievement list, then calls AddListeners and then
 * Authenticate. Add turns a raw count into a percentage of that achievement's cap and logs it. The
 * event-handler methods log callback outcomes, and OnAuthenticate requests the achievement list
 * when sign-in succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class AchievementManager : MonoBehaviour{
	private List<Achievement> achList;
	
	private static AchievementManager _Singleton;

	public AchievementManager () {

	}
	
	public static AchievementManager Singleton {
		get {
			if(_Singleton == null) {
				Initialize();
			}
			return _Singleton;
		}
	}
	
	public static void Initialize() {
		GameObject gObj = new GameObject();
		DontDestroyOnLoad(gObj);
		// _Singleton is assigned before OnInitialize runs, so anything reached from OnInitialize
		// that reads Singleton gets this instance instead of building another one.
		_Singleton = gObj.AddComponent<AchievementManager>();
		_Singleton.OnInitialize();
	}
	
	protected void OnInitialize() {
		PopulateAchievements();
		AddListeners();
		Authenticate();
    }
	
	private void PopulateAchievements(){
		achList = new List<Achievement>();
		
		CreateAchievement("SolveTier3");
        CreateAchievement("SolveTier4");
		CreateAchievement("SolveTier5");
        CreateAchievement("SolveShared");
        CreateAchievement("Attempt100", 100);
        CreateAchievement("Solve50", 50);
        CreateAchievement("MaxLevel");
    }
	
	/// <summary>
	/// The id is the list position at creation, so the call order in PopulateAchievements fixes
	/// each id: SolveTier3 is 0 and MaxLevel is 6. With the default capCount of 1, a single unit
	/// reaches 100 percent.
	/// </summary>
	private void CreateAchievement(string name, float capCount = 1) {
		Achievement ach = new Achievement();
		ach.name = name;
		ach.capCount = capCount;
		ach.id = achList.Count;
		achList.Add(ach);
	}

	

	public void Authenticate(){
		KJ.Debug.Log("AchievementManager Authenticate", KJ.DColor.green);
    }
	
	public void ResetAchievements(){
		KJ.Debug.Log("AchievementManager ResetAchievements", KJ.DColor.red);
	}
	
	
	public void Add(int id, int amount = 1){
		
		if(IsAuthenticated == false) {
			return;
		}

		// id indexes achList directly, so an id outside 0 to 6 throws ArgumentOutOfRangeException.
		Achievement ach = achList[id];

		// capCount is a float, so the division is not integer division. Attempt100 with amount 25
		// gives 100 * min(1, 0.25) = 25. Any amount above the cap is clamped to 100.
		float progress = 100.0f * Mathf.Min(1, amount / ach.capCount);

		KJ.Debug.Log("Report Ach: " + id + " // " + progress, KJ.DColor.white);
	}
	
	
	public void Show(){
		
	}
	
	
	public void AddListeners () {
		Debug.Log ("Add GC Event Listeners");
	}
	
	public void RemoveListeners () {
	}


    #region // GC Event Handlers
    /// <summary>
    /// On success this turns on the Game Center completion banner and passes the loaded list to
    /// OnAchievementsLoaded.
    /// </summary>
    void OnAuthenticate(bool success) {
        Debug.Log("OnAuthenticate: " + success);
        if(success) {
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            Social.LoadAchievements(OnAchievementsLoaded);
        }
    }
	
	void playerAuthenticated(){
		Debug.Log ("playerAuthenticatedEvent");
	}
	void playerFailedToAuthenticate(string error){
		Debug.Log ("playerFailedToAuthenticateEvent: "+error);
	}
	void playerLoggedOut(){
		Debug.Log ("playerLoggedOutEvent");
	}

	void OnReportAch(bool success) {
		if(success){
			Debug.Log ("OnReportAch Success");
		}
        else {
            Debug.Log("OnReportAch Fail");
        }
    }

	void OnAchievementsLoaded(IAchievement[] iAchList){
		Debug.Log ("AchievementsLoaded: " + iAchList.Length);
		foreach(IAchievement iAch in iAchList) {
			Debug.Log(iAch.id);
        }
	}

	void retrieveAchievementMetadataFailed(string error){
		Debug.Log ("retrieveAchievementMetadataFailedEvent: "+error);
	}


	void resetAchievementsFinished(){
		Debug.Log ("resetAchievmenetsFinishedEvent");
	}

	void resetAchievementsFailed(string error){
		Debug.Log ("resetAchievementsFailedEvent: "+error);
	}

	void loadAchievementsFailed(string error){
		Debug.Log ("loadAchievementsFailedEvent: "+error);
	}

	void reportAchievementFinished(string identifier){
		Debug.Log ("reportAchievementFinishedEvent: "+identifier);
	}
	void reportAchievementFailed(string error){
		Debug.Log ("reportAchievementFailedEvent: "+error);
	}

    #endregion



    /// <summary>
    /// Always true, so the early return in Add never fires.
    /// </summary>
    public bool IsAuthenticated {
        get { return true; }
    }
}
