/*
 * Drives the end-of-level screen: it chooses the win or lose panel from Game.isWrecked, wires the
 * matching buttons, and shows the auto-repair count. The button handlers load the next level,
 * retry, level select or options, open store and share pages, and toggle the share panel. Start
 * must run detectAspectRatio before setResetLevelEnd, because the tween names picked for the side
 * buttons depend on the detected aspect. Static counters such as winCount carry across scene loads
 * to decide when to ask for a review. Android alert and review callbacks come in through static
 * events that are subscribed in OnEnable and removed in OnDisable.
 */
using System.Text;
using UnityEngine;

public class LE : MonoBehaviour
{
	public static int WinCounter = 0;
	
    /// <summary>
    /// Left in place as a field, but no code in this class reads or assigns it.
    /// </summary>
    private tk2dSprite soundButton;

    private Transform ShareButton;
    /// <summary>
    /// Stored but not read anywhere in this class.
    /// </summary>
    string levelstate = string.Empty;

    tk2dButton btnNextLevel;
    tk2dButton btnRateUs;
    tk2dButton btnLevelSelect;
    tk2dButton btnRetry;

    public GameObject m_RightButton;
    public GameObject m_BackButton;

    public GameObject m_IconBase;

    public GameObject m_MenuPanel;
    public GameObject m_SharePanel;
    public GameObject m_BuyAutoRepair;

    public GameObject m_btnBuyAutoRepair;
    public GameObject m_txtLevelFailed;
    public GameObject m_text_keepAutoRepairON;
    public tk2dTextMesh m_txtAvailableAutoRepair;

    public GameObject m_WinPanel;
    public GameObject m_LosePanel;
    public GameObject m_WinEndPanel;

    public GameObject m_InfinityIcon;

    bool restoring;
    bool restoreAlertShown;

    public static int TestWinCounter;
   
    bool m_bShare;

    /// <summary>
    /// Reset to zero when the player answers "Not Now" on the quit alert; being static, the value
    /// outlives this scene.
    /// </summary>
    public static int btnPauseCount = 0;

    public bool m_levelWin;
    /// <summary>
    /// Counts consecutive level-end screens reached with at least one star. It is static, so it
    /// survives reloading the scene between levels.
    /// </summary>
    public static int winCount = 0;

    /// <summary>
    /// Starts as the enum default _3_2 and keeps that value when no ratio in detectAspectRatio
    /// matches the screen.
    /// </summary>
    Aspect m_CurrentAspectRatio;

    private GameObject m_Loading;

    string currentScreen = string.Empty;
    /// <summary>
    /// Holds a short text naming the last alert or review callback that arrived; the handlers write
    /// it, but no code here reads it.
    /// </summary>
    string lastDialogEvent = string.Empty;

    IABPurchaseManager m_IABManager;
    /// <summary>
    /// True while this object is shifted down to show the auto-repair purchase view, and false
    /// again after Back.
    /// </summary>
    public bool m_showingAutoRepairScreen = false;

    private enum Aspect
    {
        _3_2,
        _16_10,
        _16_9,
        _4_3,
        _80_47,
        _5_3,
        _128_75,
        _427_240,
        _1024_552
    }

    /// <summary>
    /// The checks run in sequence and none of them returns early, so a later match overwrites an
    /// earlier one. At aspect 1.7778, both 16:9 and 427:240 (1.7792) fall within tolerance, so
    /// _427_240 wins. At 1.704, both 80:47 (1.7021) and 128:75 (1.7067) match, so _128_75 wins. In
    /// each pair, setResetLevelEnd plays the same tween for both results.
    /// </summary>
    private void detectAspectRatio()
    {
        if (isAspectRatio(3, 2))
        {
            m_CurrentAspectRatio = Aspect._3_2;
        }
        if (isAspectRatio(4, 3))
        {
            m_CurrentAspectRatio = Aspect._4_3;
        }
        if (isAspectRatio(16, 9))
        {
            m_CurrentAspectRatio = Aspect._16_9;
        }
        if (isAspectRatio(16, 10))
        {
            m_CurrentAspectRatio = Aspect._16_10;
        }
        if (isAspectRatio(80, 47))
        {
            m_CurrentAspectRatio = Aspect._80_47;
        }
        if (isAspectRatio(5, 3))
        {
            m_CurrentAspectRatio = Aspect._5_3;
        }
        if (isAspectRatio(128, 75))
        {
            m_CurrentAspectRatio = Aspect._128_75;
        }
        if (isAspectRatio(427, 240))
        {
            m_CurrentAspectRatio = Aspect._427_240;
        }
        if (isAspectRatio(1024, 552))
        {
            m_CurrentAspectRatio = Aspect._1024_552;
        }

        Debug.Log("m_CurrentAspectRatio: " + m_CurrentAspectRatio);

    }

    /// <summary>
    /// (W - aspect*H)/H equals W/H minus aspect, so this is an absolute aspect tolerance of 0.02.
    /// For 16:9 with aspect 1.7778 the result is about 0, which is true. For 16:9 with aspect 1.6
    /// it is about 0.178, which is false.
    /// </summary>
    private bool isAspectRatio(int W, int H)
    {
        if (Mathf.Abs((W - Camera.main.aspect * H) / H) <= 0.02f)
        {
            return true;
        }
        else return false;
    }

    void Start()
    {
        // The banner is created here and then shown by the hideBanner(false) call below; NextLevel
        // hides it again before leaving the scene.
        Game.CreateBanner();
        m_Loading = GameObject.Find("Loading");
        m_IABManager = GameObject.Find("IABPurchaseManager").GetComponent<IABPurchaseManager>();
        detectAspectRatio();

        // Depends on m_CurrentAspectRatio, so it must come after detectAspectRatio.
        setResetLevelEnd();
        MoPubAndroid.hideBanner(false);

        // When the car was wrecked, the lose panel is shown. If no auto-repairs are left, the
        // purchase button appears; otherwise, including the unlimited value -1, the
        // keep-auto-repair-on text appears.
        if (Game.isWrecked)
        {
			m_WinPanel.SetActive(false);
            m_LosePanel.SetActive(true);
            m_txtLevelFailed.SetActive(true);
            m_btnBuyAutoRepair.SetActive(true);

            //check for auto repair
            if (IABPurchaseManager.m_AvailableAutoRepair == 0)
            {
                m_btnBuyAutoRepair.SetActive(true);
                m_text_keepAutoRepairON.SetActive(false);
            }
            else
            {
                m_btnBuyAutoRepair.SetActive(false);
                m_text_keepAutoRepairON.SetActive(true);
            }
        }
        else
        {
            m_WinPanel.SetActive(true);
            m_LosePanel.SetActive(false);
            m_btnBuyAutoRepair.SetActive(false);
            m_txtLevelFailed.SetActive(false);
            m_text_keepAutoRepairON.SetActive(false);
        }
		

        #region Init Win/Lose Panel
        if (Game.isWrecked)
        {
			// The child paths differ by panel. On the lose path, the next-level button is disabled
			// when the next level is still locked. On the win path it stays enabled, and
			// ShareButton is assigned only there.
			btnNextLevel = m_LosePanel.transform.FindChild("LosePanel").FindChild("Play").GetComponent<tk2dButton>();
            if (!ScoreManager.isNextLevelUnlocked(Play.LevelNum))
                btnNextLevel.enabled = false;

			btnLevelSelect = m_LosePanel.transform.FindChild("LosePanel").FindChild("LevelSelect").GetComponent<tk2dButton>();
			btnRetry = m_LosePanel.transform.FindChild("LosePanel").FindChild("Retry").GetComponent<tk2dButton>();
        }
        else
        {
        ShareButton = m_WinPanel.transform.FindChild("Share");
        btnNextLevel = m_WinPanel.transform.FindChild("WinPanel").FindChild("Play").GetComponent<tk2dButton>();
        btnLevelSelect = m_WinPanel.transform.FindChild("WinPanel").FindChild("LevelSelect").GetComponent<tk2dButton>();
        btnRetry = m_WinPanel.transform.FindChild("WinPanel").FindChild("Retry").GetComponent<tk2dButton>();
        }
        
        // A disabled button is also tinted gray, so its look matches the fact that it no longer
        // responds.
        if (!btnNextLevel.enabled)
        {
            btnNextLevel.GetComponent<tk2dSprite>().color = Color.gray;
        }
        #endregion


        updateInfo();

        checkForRateus();
    }

    /// <summary>
    /// A count of -1 hides the number and shows the infinity icon. Other counts are shown as two
    /// digits: 7 becomes "07" and 12 stays "12". Commit then rebuilds the text mesh so the new
    /// string is actually drawn.
    /// </summary>
    public void updateInfo()
    {
        if (IABPurchaseManager.m_AvailableAutoRepair == -1)
        {
            m_txtAvailableAutoRepair.gameObject.SetActive(false);
            m_InfinityIcon.SetActive(true);
        }
        else
        {
            m_InfinityIcon.SetActive(false);
            m_txtAvailableAutoRepair.gameObject.SetActive(true);
            m_txtAvailableAutoRepair.text = IABPurchaseManager.m_AvailableAutoRepair < 10 ? "0" + string.Format("{00:0}", IABPurchaseManager.m_AvailableAutoRepair) : string.Format("{00:0}", IABPurchaseManager.m_AvailableAutoRepair.ToString());
        }
        m_txtAvailableAutoRepair.Commit();
    }

    void MoreGames()
    {
        // When there is no network, the page is not opened and Game.NoNetworkAvailable is called
        // instead; the share, rate and email handlers use the same guard.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FlurryAndroid.logEvent("More Games");

            Application.OpenURL("http://www.moregames.example/?utm_source=game&utm_medium=parking_battles_android&utm_campaign=android_more_games");
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    /// <summary>
    /// Leaves the auto-repair view: on the lose path it re-applies the panel state, refreshes the
    /// count in case a purchase changed it, and moves this object back to its resting position.
    /// </summary>
    public void Back()
    {
        if (Game.isWrecked)
        {
			m_WinPanel.SetActive(false);
            m_LosePanel.SetActive(true);
            m_txtLevelFailed.SetActive(true);
            m_btnBuyAutoRepair.SetActive(true);

            //check for auto repair
            if (IABPurchaseManager.m_AvailableAutoRepair == 0)
            {
                m_btnBuyAutoRepair.SetActive(true);
                m_text_keepAutoRepairON.SetActive(false);
            }
            else
            {
                m_btnBuyAutoRepair.SetActive(false);
                m_text_keepAutoRepairON.SetActive(true);
            }
        }

        updateInfo();
        m_showingAutoRepairScreen = false;
        transform.localPosition = new Vector3( 0, 0, -1);
    }

    /// <summary>
    /// Shows the auto-repair purchase view by shifting this object to y = -5; Back returns it to y
    /// = 0.
    /// </summary>
    void BuyAutoRepair()
    {
        m_showingAutoRepairScreen = true;
        transform.localPosition = new Vector3(0, -5, -1);
    }

    void setResetLevelEnd()
    {
        // The icon base always uses the 3:2 tween, whatever the aspect. Only the right and back
        // buttons get tweens chosen per aspect, and 16:9/427:240 and 80:47/128:75 share a tween.
        iTweenEvent.GetEvent(m_IconBase, "ShowIconBase_3_2").Play();

        switch (m_CurrentAspectRatio)
        {
            case Aspect._3_2:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_3_2").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_3_2").Play();
                break;
            case Aspect._4_3:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_4_3").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_4_3").Play();
                break;
            case Aspect._5_3:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_5_3").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_5_3").Play();
                break;
            case Aspect._16_9:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_16_9_427_240").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_16_9_427_240").Play();
                break;
            case Aspect._16_10:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_16_10").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_16_10").Play();
                break;
            case Aspect._80_47:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_128_75_80_47").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_128_75_80_47").Play();
                break;
            case Aspect._128_75:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_128_75_80_47").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_128_75_80_47").Play();
                break;
            case Aspect._427_240:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_16_9_427_240").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_16_9_427_240").Play();
                break;
            case Aspect._1024_552:
                iTweenEvent.GetEvent(m_RightButton, "ShowBackButton_1024_552").Play();
                iTweenEvent.GetEvent(m_BackButton, "ShowBackButton_1024_552").Play();
                break;
        }
    }

    /// <summary>
    /// Each call flips m_bShare and swaps both the sprite and the visible panel. Two calls return
    /// to the menu, with the sprite set to share_off.
    /// </summary>
    void Share()
    {
        m_bShare = !m_bShare;

        if (m_bShare)
        {
            ShareButton.GetComponent<tk2dSprite>().spriteId = ShareButton.GetComponent<tk2dSprite>().GetSpriteIdByName("share_on");
            m_MenuPanel.SetActive(false);
            m_SharePanel.SetActive(true);
        }
        else
        {
            ShareButton.GetComponent<tk2dSprite>().spriteId = ShareButton.GetComponent<tk2dSprite>().GetSpriteIdByName("share_off");
            m_MenuPanel.SetActive(true);
            m_SharePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Reloads the current level by a zero-padded scene name, so level 3 loads "Level_03". It sets
    /// g_isGo321Shown to true, whereas NextLevel sets it to false.
    /// </summary>
    void Retry()
    {
        Play.g_isGo321Shown = true;
        Loader.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum));
    }

    void LevelSelect()
    {
        Loader.LoadLevel("LevelSelect_Android");
    }

    void RateUs()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FlurryAndroid.logEvent("Rate Us");
            string url = "market://details?id=com.ralnovan.parkingbattles";
            Application.OpenURL(url);
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    void Update()
    {
        // Escape, which is the Android back key, opens the quit alert. The answer comes back
        // through alertButtonClickedEvent.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EtceteraAndroid.showAlert("Quit Confirmation", "Do you want to quit the game?", "Yes", "Not Now");
        }
    }

    /// <summary>
    /// Levels after level 1 follow a fixed chain: 1 goes to 33, 33 to 44, 44 to 55, and 55 to 2.
    /// Every other level n goes to n+1, except level 25, which returns to level select. For
    /// example, level 24 loads "Level_25".
    /// </summary>
    void NextLevel()
    {
        MoPubAndroid.hideBanner(true);
        Play.g_isGo321Shown = false;
        switch (Play.LevelNum)
        {
            case 1:
                Loader.LoadLevel(string.Format("Level_{0:00}", 33));
                break;
            case 33:
                Loader.LoadLevel(string.Format("Level_{0:00}", 44));
                break;
            case 44:
                Loader.LoadLevel(string.Format("Level_{0:00}", 55));
                break;
            case 55:
                Loader.LoadLevel(string.Format("Level_{0:00}", 2));
                break;
            default:
                if (Play.LevelNum == 25)
                {
                    Loader.LoadLevel("LevelSelect_Android");
                }
                else
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum + 1));
                }
                break;
        }

    }

    void Facebook()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FlurryAndroid.logEvent("Fb Share");
            Application.OpenURL("http://share.example/appsharer/index.php?appID=com.ralnovan.parkingbattles&feed=FB&source=android");
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    void Twitter()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FlurryAndroid.logEvent("Twitter Share");
            Application.OpenURL("http://share.example/appsharer/index.php?appID=com.ralnovan.parkingbattles&feed=Tweet&source=android");
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    void Email()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Builds the message body that is handed to the email composer; the recipient is left
            // empty so the user chooses it.
            StringBuilder str = new StringBuilder();
            str.Append("Hey!\n\n");
            str.Append("Parking Battles is so much fun! There's this ghost car that's out to get you. You have to overtake it and reach the parking spot before it does. The turns are tricky and well, I can't tell you how many times I've crashed.\n\n");
            str.Append("You must try it out! Get it at the Google Play Store for FREE now and let me know what you think!\n\n");
            str.Append("http://bit.ly/parkingbattles_andr");

            EtceteraAndroid.showEmailComposer(string.Empty, "That parking space is mine!", str.ToString(), false);
            FlurryAndroid.logEvent("Email Share");
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    /// <summary>
    /// While paused, the volume is cut to zero. On resume, FadeInVolume brings it back gradually
    /// rather than all at once.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if(!paused)
        {
            StartCoroutine(FadeInVolume());
        }
        else
        {
            audio.volume = 0;
        }
    }

    /// <summary>
    /// A debug aid: when Game.showAspectRaio is set, the camera aspect is drawn as the label of a
    /// 100×100 button in the center of the screen.
    /// </summary>
    void OnGUI()
    {
        if(Game.showAspectRaio)
        {
            GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2 - 50, 100f, 100f), string.Empty + Camera.main.aspect);
        }
    }

    /// <summary>
    /// Each pass waits 0.75 s and then, if the volume is below 1, waits another 0.2 s, adds 0.1 and
    /// starts a fresh pass. Going from 0 back to 1 therefore takes about ten steps of roughly 0.95
    /// s each.
    /// </summary>
    System.Collections.IEnumerator FadeInVolume()
    {
        yield return new WaitForSeconds(0.75f);

        if (audio.volume < 1)
        {
            yield return new WaitForSeconds(0.2f);
            audio.volume += 0.1f;
            StartCoroutine(FadeInVolume());
        }
    }

    void OptionsButton()
    {
        Game.g_FromLevelEnd = true;
        Game.g_FromOptions = false;
        Loader.LoadLevel("Options_Android");
    }

    /// <summary>
    /// A run with stars increments winCount, and a run without stars resets it to 0. For example,
    /// four wins followed by a zero-star result bring it back to 0.
    /// </summary>
    void checkForRateus()
    {
        if (Play.currentLevelStars > 0)
        {
            winCount++;

            Debug.Log("*************************Rate Us");
            m_levelWin = true;
        }
        else
        {
            winCount = 0;
            m_levelWin = false;
        }

        // The first prompt is the one whose arguments include 24 and that has no immediate
        // counterpart. It is called only while Game.Later24hrs is set (the remind-later callback
        // sets it) and only after a run that did not end wrecked.
        if (Game.Later24hrs && !Game.isWrecked)
        {
            EtceteraAndroid.askForReview(0, 24, 24, "Love it!", "Please rate us 5 Stars!", false);
        }

        // At the fifth consecutive starred run the review is asked for right away, unless the
        // remind-later flag is set. In either case the counter then resets, so the next prompt
        // comes five wins later.
        if (winCount == 5 && !Game.Later24hrs)
        {
            Debug.Log("@@@@@@@@@@ALERT@@@@@@@@@@@@@@");
            EtceteraAndroid.askForReviewNow("Love it!", "Please rate us 5 Stars!", false);
        }

        if (winCount == 5)
        {
            winCount = 0;
        }
    }
      
	/// <summary>
	/// The manager's events are static, so each subscription here must be matched in OnDisable.
	/// Without that, the handlers would stay attached to this component after it is disabled or
	/// destroyed.
	/// </summary>
	void OnEnable()
	{
		// listen for events
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
	}
	
	
	void OnDisable()
	{
		// remove all event handlers
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
	}	

	/// <summary>
	/// The button label is matched with Contains: a label containing "Yes" quits the app, and one
	/// containing "Not Now" resets btnPauseCount.
	/// </summary>
	void alertButtonClickedEvent( string positiveButton )
	{
	    Debug.Log( "alertButtonClickedEvent: " + positiveButton );

        lastDialogEvent = positiveButton;

        if(positiveButton.Contains("Yes"))
        {
            Application.Quit();
        }
        if (positiveButton.Contains("Not Now"))
        {
            btnPauseCount = 0;
        }
	}
	
	
	void alertCancelledEvent()
	{
	    Debug.Log( "alertCancelledEvent" );

        lastDialogEvent = "Not Now alert Cancelled ";
	}	
	
	void askForReviewDontAskAgainEvent()
	{
		Debug.Log( "askForReviewDontAskAgainEvent" );

        lastDialogEvent = "Dont Ask Again ";
	}
	
	
	void askForReviewRemindMeLaterEvent()
	{
		Debug.Log( "askForReviewRemindMeLaterEvent" );

        // Sets the flags that checkForRateus reads, so the later prompt is used on the next
        // level-end screen. The time stored is Time.time, measured in seconds since startup.
        lastDialogEvent = "Remind Me Later";
        Game.Later24hrs = true;
        Game.TimeSinceLastRateUs = Time.time;
	}
	
	
	void askForReviewWillOpenMarketEvent()
	{
		Debug.Log( "askForReviewWillOpenMarketEvent" );

        // Opens the store page directly, with no network check, unlike RateUs.
        lastDialogEvent = "Open Market n  Revievw it";
        Application.OpenURL("market://details?id=com.ralnovan.parkingbattles");
	}
}
