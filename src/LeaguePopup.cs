/*
 * Shows the player's current league puzzle from the Profile singleton: puzzle size, solve count,
 * attempts, level, rank sprite and an XP bar. Awake caches the menu buttons and fills the labels,
 * and Deploy fills them again through SetInfo before handing the popup to KJPopUp. Once the
 * content has loaded, a spark emitter tinted with the league's colours plays at the rank holder.
 * Only button 0 is wired, to open RankPopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaguePopup : KJPopUpContent
{
    [SerializeField]
    private Text headerLabel = null;

    [SerializeField]
    private Text bodyLabel = null;

    [SerializeField]
    private Text subHeaderLabel = null;

    [SerializeField]
    private Text rankNumberLabel = null;

    [SerializeField]
    private Text levelLabel = null;

    [SerializeField]
    private Image rankImage = null;

    [SerializeField]
    private KJUIProxy[] buttonProxyList = null;

    //Cached references to our buttons.
    private KJMenuButton[] buttonList;

    // Cached references to the progress bar and the rank holder
    [SerializeField]
    private TorusBar bar;

    [SerializeField]
    private GameObject rankHolder;
    
    private KJEmitter emitter;

    void Awake()
    {
        //Get our button proxy components.
        buttonList = new KJMenuButton[buttonProxyList.Length];

        // buttonList is the same length as buttonProxyList, and each proxy's linked object must
        // carry a KJMenuButton.
        for (int index = 0; index < buttonProxyList.Length; index++)
        {
            KJMenuButton mb = buttonProxyList[index].linkedObject.GetComponent<KJMenuButton>();
            buttonList[index] = mb;
        }
        
        SetInfo();
    }

    public static LeaguePopup Deploy(int attempts=0, float xpGain=0)
    {
        //Get our custom popup.
        LeaguePopup popup = KJPopUp.GetNew<LeaguePopup>("LeaguePopup");
        
        popup.SetInfo(attempts, xpGain);

        //Pop up the popup.
        KJPopUp.Deploy(popup);

        return popup;
    }

    public override void OnContentLoaded()
    {
        emitter = KJPopUp.Emitter;

        // Sparks drift downward at a rate of 6 and shrink from size 0.6 to 0 as they decay.
        KJEmitterData ed = new KJEmitterData();
        ed.SetPower(0.0f, 80.0f);
        ed.SetRadius(60.0f);
        ed.SetDirection(0.0f, -1.0f);
        ed.SetDecay(1.0f, 1.8f);
        ed.SetGraphic(KJParticleGraphic.Type.Spark);
        ed.SetSize(0.6f, 0.0f);
        ed.SetEmissionRate(6);
        ed.SetColor(KJSingleton<Profile>.Singleton.League.pColorStart, KJSingleton<Profile>.Singleton.League.pColorEnd);
        emitter.SetEmitterData(ed);

        // Uses the rank holder's local position, so the emitter and the rank holder need to share
        // the same parent space.
        emitter.position = rankHolder.transform.localPosition;
        emitter.Start();
        

        base.OnDeploy();
    }

    //Sets the text of our popup and its actions.
    private void SetInfo(int attempts = 0, float xpGain = 0)
    {
        headerLabel.text = KJSingleton<Profile>.Singleton.League.mValue.ToString() + " Moves Puzzle";
        subHeaderLabel.text = KJSingleton<Profile>.Singleton.League.solveCount.ToString() + " Puzzles Solved";

        // The stored count is one higher than the number of attempts shown. A stored 0 or 1 reads
        // as no attempts, 2 reads as one, and 5 reads as 4 attempts.
        if (KJSingleton<Profile>.Singleton.League.attempts < 2)
            bodyLabel.text = "You have not yet made any attempts on this puzzle. ";
        else if (KJSingleton<Profile>.Singleton.League.attempts == 2)
            bodyLabel.text = "You have made one attempt on this puzzle. ";
        else
            bodyLabel.text = "You have made " + (KJSingleton<Profile>.Singleton.League.attempts - 1) + " attempts on this puzzle. ";

        // The level is stored from zero, so a stored 0 is shown as "Level 1".
        levelLabel.text = "Level " + (KJSingleton<Profile>.Singleton.League.level + 1);
        rankNumberLabel.text = KJSingleton<Profile>.Singleton.League.mValue.ToString();

        rankImage.sprite = KJSingleton<Profile>.Singleton.League.big_sprite;

        if (KJSingleton<Profile>.Singleton.League.CanGainXP)
        {
            // The remaining XP is rounded, so a MaxXP of 100 and an xp of 37.4 show "63 XP".
            bodyLabel.text += "You need " + Mathf.RoundToInt(KJSingleton<Profile>.Singleton.League.MaxXP - KJSingleton<Profile>.Singleton.League.xp) + " XP to advance to the next level.";
            bar.gameObject.SetActive(true);
            // The bar starts at zero so that AnimateBar, called 0.25 s later on the UI time space,
            // can move it up to the current fraction.
            bar.SetValue(0, true);


            KJTime.Add(KJTime.TimeSpaceType.UI, AnimateBar, 0.25f);
        }
        else
        { 
            bodyLabel.text += "You have already reached the max level for this tier!";
            bar.gameObject.SetActive(false);
        }

        SetButton(0, "Switch Tier", OnRankSelect);
    }

    void AnimateBar()
    {
        // The fill is xp as a fraction of MaxXP, so 40 of 100 gives 0.4.
        bar.SetValue(KJSingleton<Profile>.Singleton.League.xp / KJSingleton<Profile>.Singleton.League.MaxXP, false);
    }

    void OnRankSelect()
    {
        RankPopup.Deploy();

    }

    //Use this to set the action of the button at index.
    public void SetButton(int index, string title, KJ.VoidDelegate onPress)
    {
        // The index must be below the number of proxies cached in Awake.
        KJMenuButton button = buttonList[index];

        button.label = title;
        button.sideLabel = false;
        button.hasPrice = false;
        button.sizeX = 400;
        button.sizeY = 100;
        button.Calibrate();
        button.ButtonCore.SetActionDelegate(onPress);
    }
}
