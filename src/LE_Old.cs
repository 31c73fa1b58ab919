/*
 * Runs the end-of-level results screen. On Start it picks a result panel from the level number and
 * outcome, matches the sound, auto-repair and remove-ads buttons to global Game state, and
 * rearranges buttons for level 25. Button handlers load scenes through Loader.LoadLevel, including
 * a hand-ordered next-level chain that interleaves test levels 501–504 with normal levels.
 * Purchase and confirmation screens appear by moving this object's transform to fixed offsets and
 * back to the origin, and each move sets banner visibility and Game.isAnyPurchaseScreenOn. A
 * receipt-validation coroutine queries a remote service and, on a "1" reply, unlocks the matching
 * product and refreshes the buttons.
 */
using System;
using UnityEngine;
using System.Collections;

public class LE_Old : MonoBehaviour
{
    /// <summary>
    /// Static, so the streak survives scene loads. It is reset to zero whenever the level ended
    /// wrecked.
    /// </summary>
    public static int WinCounter = 0;
	/// <summary>
	/// Reset only when the car was wrecked on a test level 501–510.
	/// </summary>
	public static int TestWinCounter;
	public tk2dSprite soundButton;
	public Transform ShareButtons;
	public tk2dButton btnNextLevel;
	public tk2dButton btnRateUs;
	public tk2dButton btnLevelSelect;
	public tk2dButton btnRetry;
	public Transform camModal;
	public Transform normalPanel;
	public Transform testPanel;
	public Transform spcNHSPanel;
	public Transform spcPanel;
	public Transform iPanel;
	public tk2dSprite toggleAR;
	public tk2dSprite getAR;
	public tk2dSprite removeAds;
	/// <summary>
	/// Set to false by BuyRA and BuyAR. While true, ReceiptValidatedFor unlocks the product without
	/// showing a confirmation screen.
	/// </summary>
	private bool restoring;
	private string levelstate = string.Empty;
	private bool restoreAlertShown;
	/// <summary>
	/// Holds "AR" or "RA" while a purchase screen is open, and is cleared after a receipt is
	/// validated.
	/// </summary>
	private string currentScreen = string.Empty;

	private void Start()
	{
		audio.enabled = Game.soundsEnabled;
		// The sprite name is built as "sound-on" or "sound-off", the same scheme Sound() uses when
		// toggling.
		soundButton.spriteId = soundButton.GetSpriteIdByName("sound-" + (Game.soundsEnabled ? "on" : "off"));
		Time.timeScale = 1f;
		MoPubAndroid.hideBanner(false);
		// Levels below 500 get the normal panel and 501–509 the test panel. Level 510 shows the
		// high-score variant only if the score is also positive, so a new high score of 0 still
		// gets spcPanel. Level 500 and levels above 510 activate no panel.
		if (Play.LevelNum < 500)
		{
			normalPanel.gameObject.SetActive(true);
		}
		else if (Play.LevelNum >= 501 && Play.LevelNum <= 509)
		{
			testPanel.gameObject.SetActive(true);
		}
		else if (Play.LevelNum == 510)
		{
			if (Game.isNewHighScore && Game.Score > 0f)
			{
				spcNHSPanel.gameObject.SetActive(true);
			}
			else
			{
				spcPanel.gameObject.SetActive(true);
			}
		}
		this.UpdateARStatus();
		this.UpdateRAStatus();
		// Only recolors the sprite. Whether the button is disabled is decided outside this method.
		if (!btnNextLevel.enabled)
		{
			btnNextLevel.GetComponent<tk2dSprite>().color = Color.gray;
		}
        // Level 25 has no Next button, so the other three are re-spaced around the centre: level
        // select at x 0, rate at −0.45 and retry at 0.45, keeping their y and z.
        if (Play.LevelNum == 25)
        {
            btnNextLevel.gameObject.SetActive(false);
            btnLevelSelect.transform.localPosition = new Vector3(0, btnLevelSelect.transform.localPosition.y, btnLevelSelect.transform.localPosition.z);
            btnRateUs.transform.localPosition = new Vector3(-0.45f, btnRateUs.transform.localPosition.y, btnRateUs.transform.localPosition.z);
            btnRetry.transform.localPosition = new Vector3(0.45f, btnRetry.transform.localPosition.y, btnRetry.transform.localPosition.z);
        }
		this.CheckForAchievements();
	}

	private void CheckForAchievements()
	{
		if (Game.isWrecked)
		{
			LE_Old.WinCounter = 0;
			// This range includes 510, unlike the test-panel range in Start.
			if (Play.LevelNum >= 501 && Play.LevelNum <= 510)
			{
				LE_Old.TestWinCounter = 0;
			}
		}
		if (!Game.isWrecked)
		{
			Debug.Log(string.Format("Win Streak:\nNormal: {0}\nTests: {1}", LE_Old.WinCounter, LE_Old.TestWinCounter));
		}
	}

	private void MoreGames()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (Game.isIpad)
			{
				Application.OpenURL("http://www.ralnovan.com/ios_promo/pns/parking-frenzy-ipad.html");
			}
			else
			{
				Application.OpenURL("http://www.ralnovan.com/ios_promo/pns/parking-frenzy.html");
			}
		}
		else
		{
			Game.NoNetworkAvailable();
		}
	}

	private void GameCenter()
	{
	}

	private void Share()
	{
		// An x above −0.2 is read as "panel shown", so this plays "Hide"; otherwise it plays
		// "Show". The toggle depends on those tweens moving the panel across that threshold.
		if (ShareButtons.localPosition.x > -0.2f)
		{
			iTweenEvent.GetEvent(ShareButtons.gameObject, "Hide").Play();
		}
		else
		{
			iTweenEvent.GetEvent(ShareButtons.gameObject, "Show").Play();
		}
	}

	private void Retry()
	{
		// The {0:00} format pads to two digits, so level 7 loads "Level_07" while level 502 loads
		// "Level_502".
		Loader.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum));
	}

	private void LevelSelect()
	{
		Loader.LoadLevel("LevelSelect_Android");
	}

	private void RateWithPopup()
	{
		// The popup is shown by moving it to x 0. CloseRU hides it by moving it back to x 6.
		GameObject.Find("RateUsIpad").transform.position = new Vector3(0f, 0.03f, 0f);

	}

    private void RateUs()
    {      
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }

    private void CloseRU()
    {
        GameObject.Find("RateUsIpad").transform.position = new Vector3(6, 0.03f, 0);
    }

	private void NextLevel()
	{
		MoPubAndroid.hideBanner(true);
        // Successors are listed explicitly where the order is not simply the next number. Levels
        // 1→33→44→55 then jump back to 2, and from there the default +1 continues. Levels 7, 14,
        // 21 and 28 lead to the level right after them, and 31 leads to test 505.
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
            case 7:
                Loader.LoadLevel(string.Format("Level_{0:00}", 8));
                break;
            case 501:
                // Outside driving school, a test returns to the normal sequence (501→8, 502→15,
                // 503→22, 504→29). Inside it, play moves to the next test only if that test is
                // unlocked.
                if (!Game.isInDrivingSchool)
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 8));
                }
                else if (ScoreManager.IsLevelUnlocked(502))
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 502));
                }
                else
                {
                    // Stores the locked test number in Game, then loads the driving school scene
                    // picked by Game.isIpad.
                    Game.TestNotUnlocked = 502;
                    if (Game.isIpad)
                        Loader.LoadLevel("DrivingSchool_ipad");
                    else
                        Loader.LoadLevel("DrivingSchool_itouch");
                }
                break;
            case 14:
                Loader.LoadLevel(string.Format("Level_{0:00}", 15));
                break;
            case 502:
                if (!Game.isInDrivingSchool)
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 15));
                }
                else if (ScoreManager.IsLevelUnlocked(503))
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 503));
                }
                else
                {
                    Game.TestNotUnlocked = 503;
					if (Game.isIpad)
						Loader.LoadLevel("DrivingSchool_ipad");
					else
						Loader.LoadLevel("DrivingSchool_itouch");
                }
                break;
            case 21:
                Loader.LoadLevel(string.Format("Level_{0:00}", 22));
                break;
            case 503:
                if (!Game.isInDrivingSchool)
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 22));
                }
                else if (ScoreManager.IsLevelUnlocked(504))
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 504));
                }
                else
                {
                    Game.TestNotUnlocked = 504;
					if (Game.isIpad)
						Loader.LoadLevel("DrivingSchool_ipad");
					else
						Loader.LoadLevel("DrivingSchool_itouch");
                }
                break;
            case 28:
                Loader.LoadLevel(string.Format("Level_{0:00}", 29));
                break;
            case 504:
                if (!Game.isInDrivingSchool)
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 29));
                }
                else if (ScoreManager.IsLevelUnlocked(505))
                {
                    Loader.LoadLevel(string.Format("Level_{0:00}", 505));
                }
                else
                {
                    Game.TestNotUnlocked = 505;
					if (Game.isIpad)
						Loader.LoadLevel("DrivingSchool_ipad");
					else
						Loader.LoadLevel("DrivingSchool_itouch");
                }
             break;
            case 31:
                // Goes straight to test 505 with no unlock check, unlike the cases for tests
                // 501–504.
                Loader.LoadLevel(string.Format("Level_{0:00}", 505));
                break;

            default:
                // For example, level 505 goes to 506 and level 2 goes to 3.
                Loader.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum + 1));
                break;
        }	
	}

	private void ToggleAR()
	{

	}

	private void RestoreP()
	{
		this.restoreAlertShown = false;
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// The modal acts as a blocking overlay. It is hidden again by
			// HandleStoreKitManagerrestoreTransactionsFinished or after ValidateReceipt receives
			// its response.
			this.camModal.gameObject.SetActive(true);

		}
		else
		{
			Game.NoNetworkAvailable();
		}
	}

	private void BuyRA()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this.restoring = false;
			
		}
		else
		{
			Game.NoNetworkAvailable();
		}
	}

	private void CloseRA()
	{
		MoPubAndroid.hideBanner(false);
		// The origin (0, 0, −10) is the resting position. The purchase screens sit at y 4
		// (auto-repair) and −4 (remove ads), and the confirmations at 8 and −8.
		base.transform.position = new Vector3(0f, 0f, -10f);
		Game.isAnyPurchaseScreenOn = false;
	}

	private void GetRA()
	{
		MoPubAndroid.hideBanner(true);
		base.transform.position = new Vector3(0f, -4f, -10f);
		this.currentScreen = "RA";
	}

	private void HandleStoreKitManagerpurchaseFailed(string obj)
	{
		
	}

	private void HandleStoreKitManagerpurchaseCancelled(string obj)
	{
		
	}

	private void HandleStoreKitManagerrestoreTransactionsFailed(string obj)
	{
		
	}

	private void HandleStoreKitManagerrestoreTransactionsFinished()
	{
		this.camModal.gameObject.SetActive(false);
	}

	private IEnumerator ShowRestoreConfirmation(string msg)
	{
		yield return new WaitForSeconds(0.25f);
	}

	private IEnumerator ValidateReceipt(string base64Receipt, string productID)
	{
		// The receipt text goes into the query string as given, with sandbox fixed at 0.
		string url = string.Format("http://s01.pelbero.com/ios_validate/validateaction.php?receipt={0}&sandbox={1}", base64Receipt, 0);
		WWW req = new WWW(url);
		// Yielding the WWW object suspends the coroutine until the request completes. The modal is
		// then hidden whether the request succeeded or failed.
		yield return req;
		this.camModal.gameObject.SetActive(false);
		Debug.Log(req.text);
		// A transport error, an empty body or any body other than the trimmed text "1" leaves the
		// purchase state unchanged.
		if (req.error != null)
		{
		}
		else if (!string.IsNullOrEmpty(req.text) && req.text.Trim() == "1")
		{
			Debug.Log("Purchase Successful.");
			this.ReceiptValidatedFor(productID);
		}
	}

	private void ReceiptValidatedFor(string productID)
	{
        // Each product has two accepted IDs, and either one triggers the same unlock. Any other ID
        // only clears currentScreen.
        if (productID == "com.ralnovan.parkingfrenzy2.removeads" || productID == "com.ralnovan.parkingfrenzy2hd.removeads")
		{
			MoPubAndroid.hideBanner(true);
			Game.RemoveAdsIsPurchased();
			this.UpdateRAStatus();
			// The purchase screen is closed before the confirmation opens, so the confirmation's
			// position is applied last.
			this.CloseRA();
			if (!this.restoring)
			{
				this.ShowRemoveAdsPurchaseConfirmation();
			}
		}
        else if (productID == "com.ralnovan.parkingfrenzy2hd.autorepair" || productID == "com.ralnovan.parkingfrenzy2.autorepair")
		{
			Game.PurchaseAutoRepair(true);
			this.UpdateARStatus();
			this.CloseAR();
			if (!this.restoring)
			{
				this.ShowARConfirmation();
			}
		}
		this.currentScreen = string.Empty;
	}

	private void UpdateRAStatus()
	{
		// Hides the remove-ads button once the purchase is recorded in Game.
		this.removeAds.gameObject.SetActive(!Game.IsRemoveAdsPurchased);
	}

	private void UpdateARStatus()
	{
		// Exactly one of the toggle and the get-auto-repair button is visible, depending on
		// whether auto-repair was bought. The toggle's sprite reads "autorepair-on" or
		// "autorepair-off" from Game.AutoRepairActive.
		this.toggleAR.gameObject.SetActive(Game.AutoRepairPurchased);
		this.toggleAR.spriteId = this.toggleAR.GetSpriteIdByName("autorepair-" + ((!Game.AutoRepairActive) ? "off" : "on"));
		this.getAR.gameObject.SetActive(!Game.AutoRepairPurchased);
	}

	private void ShowARConfirmation()
	{
		base.transform.position = new Vector3(0f, 8f, -10f);
		MoPubAndroid.hideBanner(true);
	}

	private void ShowRemoveAdsPurchaseConfirmation()
	{
		base.transform.position = new Vector3(0f, -8f, -10f);
		MoPubAndroid.hideBanner(true);
	}

	private void CloseAR()
	{
		MoPubBinding.showBanner(true);
		base.transform.position = new Vector3(0f, 0f, -10f);
		Game.isAnyPurchaseScreenOn = false;
	}

	private void GetAR()
	{
		// Unlike GetRA, this marks a purchase screen as open in Game.
		Game.isAnyPurchaseScreenOn = true;
		MoPubAndroid.hideBanner(true);
		base.transform.position = new Vector3(0f, 4f, -10f);
		this.currentScreen = "AR";
	}

	private void PurchaseConfirmOK()
	{
		MoPubAndroid.hideBanner(true);
		base.transform.position = new Vector3(0f, 0f, -10f);
		Game.isAnyPurchaseScreenOn = false;
	}

	private void ARAnimCarCrashed()
	{
		// Starts a three-stage demo. The smoke clip plays first, then the completion delegate
		// chains to aranim, which in turn starts the CarSample tween. Each stage hides its own
		// sprite when its clip finishes.
		tk2dAnimatedSprite component = GameObject.Find("smokeanim").GetComponent<tk2dAnimatedSprite>();
		component.animationCompleteDelegate = this.OnSmokeGone;
		component.renderer.enabled = true;
		component.Play();
	}

	private void OnSmokeGone(tk2dAnimatedSprite sprite, int clipId)
	{
		sprite.renderer.enabled = false;
		tk2dAnimatedSprite component = GameObject.Find("aranim").GetComponent<tk2dAnimatedSprite>();
		component.animationCompleteDelegate = this.OnARAnimDone;
		component.renderer.enabled = true;
		component.Play();
	}

	private void OnARAnimDone(tk2dAnimatedSprite sprite, int clipId)
	{
		sprite.renderer.enabled = false;
		// The car is reset to its start position before "StartCar" plays, so every replay begins
		// from the same spot.
		GameObject.Find("CarSample").transform.localPosition = new Vector3(-0.24f, -0.24f, -0.02f);
		iTweenEvent.GetEvent(GameObject.Find("CarSample"), "StartCar").Play();
	}

	private void BuyAR()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this.restoring = false;
			
		}
		else
		{
			Game.NoNetworkAvailable();
		}
	}

	private void MSGi()
	{
	}

	private void iOK()
	{
		// Hides the panel by moving it off to x −4.
		this.iPanel.transform.position = new Vector3(-4f, -0.07802153f, -1f);
	}

	private void Facebook()
	{
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
        }
        else
        {
            Game.NoNetworkAvailable();
        }
	}

	private void Twitter()
	{
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
        }
        else
        {
            Game.NoNetworkAvailable();
        }
	}

	private void Email()
	{
	}

	private void HandleEtceteraManagermailComposerFinished(string obj)
	{
		
	}

	private void Sound()
	{
		// Flips only the global flag and the icon. The AudioSource's enabled state is set from the
		// flag in Start.
		Game.soundsEnabled = !Game.soundsEnabled;
		this.soundButton.spriteId = this.soundButton.GetSpriteIdByName("sound-" + (Game.soundsEnabled ? "on" : "off"));
	}

	private void OnApplicationPause(bool paused)
	{
		// Pausing mutes at once. Resuming reports an interstitial event to Game with an empty
		// string and fades the volume back in.
		if (!paused)
		{
			Game.InterstitialEventOccurred(string.Empty);
			base.StartCoroutine(this.FadeInVolume());
		}
		else
		{
			base.audio.volume = 0f;
		}
	}

	private IEnumerator FadeInVolume()
	{
		yield return new WaitForSeconds(0.75f);
		// Each step waits 0.75 s, then another 0.2 s, adds 0.1 to the volume and starts a fresh
		// copy of this coroutine. Starting from 0, it takes ten steps, roughly 9.5 s, to reach
		// full volume.
		if (base.audio.volume < 1f)
		{
			yield return new WaitForSeconds(0.2f);
			base.audio.volume += 0.1f;
			base.StartCoroutine(this.FadeInVolume());
		}
	}
}
