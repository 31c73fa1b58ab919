/*
 * Builds and runs the end-of-level screen. Start reads the finished level's number, stars, score
 * and wreck flag from Play and Game, then moves, shows or hides named scene objects to lay out a
 * win, lose, test-level or level 510 screen. The remaining methods each handle one action: going
 * to the next scene, sharing, switching audio, purchases, the rate popup and the info message.
 * Nearly every step looks objects up with GameObject.Find, so each named object must exist and be
 * active in the scene, or the member access on the result throws. Overlays are shown by moving
 * them into view and hidden by moving them away; while one is up, the common button set is
 * disabled, and btnNext is enabled again only if ScoreManager.isNextLevelUnlocked allows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelEnd : MonoBehaviour {

	/// <summary>
	/// Start sets this to "Win" or "Lose" to match the branch it takes.
	/// </summary>
	private string levelstate = string.Empty;
	private string feedback = string.Empty;
	private string emailString = string.Empty;
	private bool isShareOn;
	private bool isfeedbackViewOpen;
	public GUISkin myskin;
	private Renderer lblHeader;
	/// <summary>
	/// Header texts keyed by Intro.Locale, with index 0 for the lose header and index 1 for the win
	/// header. A locale missing from this dictionary makes the lookup in Start throw
	/// KeyNotFoundException. The ja and zh-hans entries stay empty because those locales show their
	/// own text objects instead.
	/// </summary>
	private Dictionary<string, IList<string>> msgs;
	/// <summary>
	/// When true, ReceiptValidatedFor records the purchase without showing a confirmation screen.
	/// CheckIfIPad, RemoveAds and BuyAR reset it to false.
	/// </summary>
	private bool restoring;
	private bool restoreAlertShown;
	
	/// <summary>
	/// Counts finished blinks so BlinkButton stops after three.
	/// </summary>
	private int blinkCounter;
	/// <summary>
	/// Lets GetAutoRepair start the preview animation only once for each instance of this screen.
	/// </summary>
	private bool isInfoAnimPLaying;
	/// <summary>
	/// Alpha shared by ResetARAnim and both fade coroutines, where 1 is opaque and 0 is
	/// transparent.
	/// </summary>
	private float animAlpha=1.0f;
	
	private string currentScreen; // AR/EMAIL etc

	/// <summary>
	/// Runs from Start, so it also resets restoring. On iPad it shifts two objects through
	/// Game.CorrectPosition to fit the larger layout.
	/// </summary>
	void CheckIfIPad() {
		restoring=false;
		if(Game.isIpad) {
			Game.CorrectPosition(GameObject.Find("OurGames"),-1.4f);
			Game.CorrectPosition(GameObject.Find("btnCloseLoveUs"),1.2f);
		}   
	}
	
	/// <summary>
	/// Each pass waits 0.75 s, shows greenBlink for 0.25 s, then hides it. The coroutine is
	/// restarted by its string name so StopCoroutine("BlinkButton") in GetAutoRepair can stop it.
	/// Starting from 0, the pre-increment gives 1, 2 and 3, so there are three blinks in about 3 s.
	/// </summary>
	IEnumerator BlinkButton() {
		yield return new WaitForSeconds(0.75f);
		GameObject.Find("greenBlink").renderer.enabled=true;
		yield return new WaitForSeconds(0.25f);
		GameObject.Find("greenBlink").renderer.enabled=false;
		if((++blinkCounter)<3) {
			StartCoroutine("BlinkButton");
		}
	}
	
	void PlayARInfoAnim() {
		// Puts CarSample back on the first point of the "AR Anim" path, which is where the preview
		// starts.
		GameObject.Find("CarSample").transform.position = iTweenPath.GetPath("AR Anim")[0];
	}

	void Start () {
		// The shadow label shows the raw Play.tempScore with no formatting.
		tk2dTextMesh txtScoreShadow = GameObject.Find("lblOrigScore").GetComponent<tk2dTextMesh>();
		txtScoreShadow.text = "Score: "+Play.tempScore;
		txtScoreShadow.Commit();

		// Levels 501 to 510 (greater than 500 and less than 511) use the test layout. Whichever
		// group is not used is parked 10 units to the right, off screen.
		if(!Game.isWrecked) {
			
			if(Play.LevelNum>500 && Play.LevelNum<511) {
				GameObject.Find("NormalLevels").transform.position = new Vector3(10f,0f,-0.01f);
				GameObject.Find("TestObjects").transform.position = new Vector3(0f,0f,-0.01f);
				// The medal sprite name comes from the star count, for example 2 gives medal_2.
				// With no stars, no medal and no time are shown.
				if(Play.currentLevelStars>0) { 
					GameObject.Find("medal_"+Play.currentLevelStars).renderer.enabled = true;
					tk2dTextMesh txtTimeTaken = GameObject.Find("lblTimeTakenValue").GetComponent<tk2dTextMesh>();
					// The cast applies before the division. For example, 125.7 s becomes 125, then
					// 125/60 = 2 and 125%60 = 5, which prints "02 : 05".
					txtTimeTaken.text = string.Format("{0:00} : {1:00}", (int)Play.timeTaken/60, (int)Play.timeTaken%60);
					txtTimeTaken.Commit();
				}
			} else {
				GameObject.Find("TestObjects").transform.position = new Vector3(10f,0f,-0.01f);
				GameObject.Find("NormalLevels").transform.position = new Vector3(0f,0f,-0.01f);
			}
		}

		// Sets the time scale back to 1 so the WaitForSeconds delays in this screen's coroutines
		// run at normal speed.
		Time.timeScale=1.0f;
		restoreAlertShown = false;

		msgs = new Dictionary<string, IList<string>>();
		msgs.Add(string.Empty,new List<string>() {"LEVEL FAILED","AWESOME!"});
		msgs.Add("de",new List<string>() {"DURCHGEFALLEN","SUPER!"});
		msgs.Add("es",new List<string>() {"NIVEL NO SUPERADO","¡INCREÍBLE!"});
		msgs.Add("fr",new List<string>() {"NIVEAU PERDU","SUPER!"});
		msgs.Add("it",new List<string>() {"LIVELLO NON RIUSCITO","MAGNIFICO!"});
		msgs.Add("ja",new List<string>() {string.Empty,string.Empty});
		msgs.Add("zh-hans",new List<string>() {string.Empty,string.Empty});

		CheckIfIPad();
		// Exactly one of the two audio objects is visible and clickable, the one that matches
		// Game.soundsEnabled.
		GameObject.Find("Audio_Off").renderer.enabled 	= !Game.soundsEnabled;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !Game.soundsEnabled;

		GameObject.Find("Audio_On").renderer.enabled 	= Game.soundsEnabled;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = Game.soundsEnabled;

		// After the purchase, the get button is moved far away, hidden and disabled, and the
		// toggle plays the clip for the current on or off state. ReceiptValidatedFor repeats these
		// same steps.
		if(Game.AutoRepairPurchased) {
			GameObject.Find("btnGetAutoRepair").transform.Translate(100,100,100);
			GameObject.Find("btnGetAutoRepair").renderer.enabled = false;
			GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled= false;
			GameObject.Find("btnToggleAutoRepair").renderer.enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_"+(Game.AutoRepairActive?"on":"off"));
		}

		if(Game.IsRemoveAdsPurchased) {
			// Translate is relative to the current position, so the button is pushed out of view
			// from wherever it stands.
			GameObject.Find("btnRemoveAdsNewAR").transform.Translate(100,200,400);
		}

		lblHeader = GameObject.Find("lblHeader").renderer;
		Game.CheckSounds();
		MoPubBinding.showBanner(true);

		tk2dTextMesh txtScore = GameObject.Find("txtScore").GetComponent<tk2dTextMesh>();
		tk2dTextMesh txtScoreLayer2 = GameObject.Find("txtScore_2").GetComponent<tk2dTextMesh>();
		tk2dTextMesh tkYouGot = GameObject.Find("lblYouGot").GetComponent<tk2dTextMesh>();

		tk2dAnimatedSprite sp1 = GameObject.Find("Star_1").GetComponent<tk2dAnimatedSprite>();
		tk2dAnimatedSprite sp2 = GameObject.Find("Star_2").GetComponent<tk2dAnimatedSprite>();
		tk2dAnimatedSprite sp3 = GameObject.Find("Star_3").GetComponent<tk2dAnimatedSprite>();

		int s = Play.currentLevelStars;

		// Fills the stars from the left. For example, s = 2 makes Star_1 and Star_2 gold and
		// Star_3 blank.
		for(int i=1;i<=3;i++) {
			GameObject star = GameObject.Find("Star_"+i);
			if(s >= i) {
				star.GetComponent<tk2dAnimatedSprite>().Play("gold_le");
			} else {
				star.GetComponent<tk2dAnimatedSprite>().Play("blank_le");
			}
		}

		Debug.Log(string.Format("Stars are: {0}, Level Num: {1}, Launch Count: {2}",s,Play.LevelNum,Game.LaunchCount));

		// Levels 1 to 4 always show as a win with three gold stars and the localized win header.
		// From level 5 on, Game.isWrecked decides between win and lose.
		if(Play.LevelNum>4) {
			if(!Game.isWrecked) {
				// The s>0 check keeps s-1 at 0 or above: 1 gives BRONZE, 2 gives SILVER and 3
				// gives GOLD.
				if(Play.LevelNum>500 && Play.LevelNum<510 && s>0) {
					string[] medalTxt = new string[]{"BRONZE","SILVER","GOLD"};
					tkYouGot.renderer.enabled = true;
					tkYouGot.text = "You got "+medalTxt[s-1]+"!";
					tkYouGot.Commit();
				}
				// The format pads to two integer digits and two decimals. For example, 7.5 prints
				// as "SCORE 07.50%".
				txtScore.text = "SCORE " + string.Format("{0:00.00}%",Game.Score);
				txtScoreLayer2.text = "SCORE " + string.Format("{0:00.00}%",Game.Score);
				levelstate = "Win";
				// Level 510 has no next level. Next is moved away, Retry takes Next's spot 0.25 to
				// the left, G2W shifts 0.25 to the right, and level select is centered at Retry's
				// height. The lose branch below does the same.
				if(Play.LevelNum==510) {
					GameObject.Find("btnRetry").transform.localPosition = GameObject.Find("btnNext").transform.localPosition - new Vector3(0.25f,0f,0f);
					GameObject.Find("btnG2W").transform.Translate(0.25f,0f,0f);
					GameObject.Find("btnNext").transform.Translate(100f,0f,0f);
					GameObject.Find("btnLevelSelect").transform.localPosition = new Vector3(0f,GameObject.Find("btnRetry").transform.localPosition.y,0f);
				}
			} else {
				if(Play.LevelNum==510) {
					GameObject.Find("btnRetry").transform.localPosition = GameObject.Find("btnNext").transform.localPosition - new Vector3(0.25f,0f,0f);
					GameObject.Find("btnNext").transform.Translate(100f,0f,0f);
					GameObject.Find("btnLevelSelect").transform.localPosition = new Vector3(0f,GameObject.Find("btnRetry").transform.localPosition.y,0f);
					GameObject.Find("btnG2W").transform.Translate(0.25f,0f,0f);
				}
				// Index 0 is the lose header for the current locale.
				txtScore.text = msgs[Intro.Locale][0];
				sp1.renderer.enabled=false;
				sp2.renderer.enabled=false;
				sp3.renderer.enabled=false;
				levelstate = "Lose";

				GameObject.Find("lblTryAutoRepair").renderer.enabled = true;

				txtScore.transform.Translate(0f,0.2f,0f);

				// ja and zh-hans hide the text mesh and show a separate label, lifted 0.2 to match
				// the header. it and es shrink the text to 85%, which fits their longer lose
				// headers.
				switch(Intro.Locale) {
				case "ja":
					txtScore.renderer.enabled = false;
					GameObject.Find("txtLose_ja").renderer.enabled = true;
					GameObject.Find("txtLose_ja").transform.Translate(0f,0.2f,0f);
					break;
				case "zh-hans":
					txtScore.renderer.enabled = false;
					GameObject.Find("txtLose_zh-hans").renderer.enabled = true;
					GameObject.Find("txtLose_zh-hans").transform.Translate(0f,0.2f,0f);
					break;
				case "it":
					txtScore.transform.localScale = new Vector3(0.85f,0.85f,1.0f);
					break;
				case "es":
					txtScore.transform.localScale = new Vector3(0.85f,0.85f,1.0f);
					break;
				}

				// On a loss, Next is grey and disabled unless the following level is already
				// unlocked.
				GameObject.Find("btnNext").GetComponent<tk2dSprite>().color = ScoreManager.isNextLevelUnlocked(Play.LevelNum)?Color.white:Color.gray;
				GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = ScoreManager.isNextLevelUnlocked(Play.LevelNum);
			}
		} else {
			txtScore.text = msgs[Intro.Locale][1];
			sp1.Play("gold_le");
			sp2.Play("gold_le");
			sp3.Play("gold_le");

			levelstate = "Win";
			switch(Intro.Locale) {
			case "ja":
				txtScore.renderer.enabled = false;
				GameObject.Find("txtWin_ja").renderer.enabled = true;
				break;
			case "zh-hans":
				txtScore.renderer.enabled = false;
				GameObject.Find("txtWin_zh-hans").renderer.enabled = true;
				break;
			}
		}

		txtScore.Commit();
		txtScoreLayer2.Commit();

		// The new high score badge only appears for finished, non-wrecked levels from 5 up.
		GameObject.Find("NewHS").renderer.enabled = Game.isNewHighScore && Play.LevelNum>4 && !Game.isWrecked;

		if(Game.IsRemoveAdsPurchased) {
			GameObject.Find("RemoveAds").transform.Translate(100,0,0);
			GameObject.Find("btnLove").transform.Translate(10,0,0);
		}

		if(Play.LevelNum<5 || Game.isWrecked) {
			// SetActive(false) also removes i_1 from any later GameObject.Find lookups, because
			// Find only returns active objects.
			GameObject.Find("i_1").SetActive(false);
		}

		// This runs after the test-level setup above and overrides it. Both groups move away, SPC
		// comes into view, the cars-parked count is shown, and the lose branch's lblTryAutoRepair
		// is hidden again.
		if(Play.LevelNum==510) {
			GameObject.Find("NormalLevels").transform.position = new Vector3(10f,0f,-0.01f);
			GameObject.Find("TestObjects").transform.position = new Vector3(10f,0f,-0.01f);
			GameObject.Find("SPC").transform.position = new Vector3(0,0f,-0.01f);
			tk2dTextMesh txtCarsParked = GameObject.Find("lblCarsParked").GetComponent<tk2dTextMesh>();
			txtCarsParked.text = string.Format("Cars Parked: {0}", Game.Score);
			txtCarsParked.Commit();
			GameObject.Find("lblTryAutoRepair").renderer.enabled = false;
			GameObject.Find("NewHS_2").renderer.enabled = Game.isNewHighScore;
		}
	}

	void LevelSelect() {
		Application.LoadLevel("LevelSelect_Android");
	}
	
	/// <summary>
	/// ShowLoading moves this object before the scene loads. After levels 7, 14, 21, 28 and 31, the
	/// game goes to test levels 501 to 505. After tests 501 to 504 it goes back to normal level 8,
	/// 15, 22 or 29. In driving school mode it goes instead to the next test if unlocked, or else
	/// to DrivingSchool_ipad with Game.TestNotUnlocked set. In every other case it loads the next
	/// number padded to two digits, for example 8 gives "Level_08" and 505 gives "Level_506".
	/// </summary>
	void NextLevel() {
		ShowLoading();
		switch(Play.LevelNum) {
		case 7: Application.LoadLevel(string.Format("Level_{0:00}",501));break;
		case 501:
			if(!Game.isInDrivingSchool) {
				Application.LoadLevel(string.Format("Level_{0:00}",8));
			} else {
				if(ScoreManager.IsLevelUnlocked(502)) {
					Application.LoadLevel(string.Format("Level_{0:00}",502));
				} else {
					Game.TestNotUnlocked=502;
					Application.LoadLevel("DrivingSchool_ipad");
				}
			}
			break;
		case 14: Application.LoadLevel(string.Format("Level_{0:00}",502));break;
		case 502:
			if(!Game.isInDrivingSchool) {
				Application.LoadLevel(string.Format("Level_{0:00}",15));
			} else {
				if(ScoreManager.IsLevelUnlocked(503)) {
					Application.LoadLevel(string.Format("Level_{0:00}",503));
				} else {
					Game.TestNotUnlocked=503;
					Application.LoadLevel("DrivingSchool_ipad");
				}
			}
			break;
		case 21: Application.LoadLevel(string.Format("Level_{0:00}",503));break;
		case 503: 
			if(!Game.isInDrivingSchool) {
				Application.LoadLevel(string.Format("Level_{0:00}",22));break;
			} else {
				if(ScoreManager.IsLevelUnlocked(504)) {
					Application.LoadLevel(string.Format("Level_{0:00}",504));
				} else {
					Game.TestNotUnlocked=504;
					Application.LoadLevel("DrivingSchool_ipad");
				}
			}
			break;
		case 28: Application.LoadLevel(string.Format("Level_{0:00}",504));break;
		case 504: 
			if(!Game.isInDrivingSchool) {
				Application.LoadLevel(string.Format("Level_{0:00}",29));break;
			} else {
				if(ScoreManager.IsLevelUnlocked(505)) {
					Application.LoadLevel(string.Format("Level_{0:00}",505));
				} else {
					Game.TestNotUnlocked=505;
					Application.LoadLevel("DrivingSchool_ipad");
				}
			}
			break;
		case 31: Application.LoadLevel(string.Format("Level_{0:00}",505));break;
		default: Application.LoadLevel(string.Format("Level_{0:00}",Play.LevelNum+1));break;
		}	
	}
	
	void Retry() {
	}
	
	void ShowLoading() {
		// Only y changes, to 4; x and z are kept.
		transform.position = new Vector3(transform.position.x,4.0f,transform.position.z);
	}


	void OurGames() {
		// Opens one of two promo pages depending on Game.isIpad. With no network it calls
		// Game.NoNetworkAvailable instead.
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			if(Game.isIpad) {
				Application.OpenURL("http://www.promo.example/ios_promo/pns/parking-frenzy-ipad.html");
			} else {
				Application.OpenURL("http://www.promo.example/ios_promo/pns/parking-frenzy.html");
			}
		} else {
			Game.NoNetworkAvailable();
		}
	}

	void RateThisApp() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			// Does nothing while IsNoAchShowing is false. Otherwise it closes the popup first,
			// then opens the store link for the device type.
			if(AchievementsManager.IsNoAchShowing) {
				CloseRU();
				Application.OpenURL(Game.isIpad?GameConstants.ITUNES_URL_iPad:GameConstants.ITUNES_URL);
			}
		} else {
			Game.NoNetworkAvailable();
		}
	}

	void CloseRU() {
		// Undoes RateWithPopup: the popup moves back to x = 6, and since enable is false every
		// button is enabled again, with btnNext still subject to the unlock check.
		GameObject.Find("Rate Us Screen").transform.position = new Vector3(6f,0.03f,-0.1f);
		
		bool enable=false;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !enable;
		// Close

		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !enable;
		// Toggle Share

		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !enable && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !enable;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !enable;
	}

	void GameCenter() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
		} else {
			Game.NoNetworkAvailable();
		}
	}

	void OnPlayerAuthed() {
	}

	void OnGCAuthFail(String obj) {
	}

	void ViewControllerDismissed() {
	}

	void RemoveAds() {
		// With network, it clears restoring and disables the six purchase-screen buttons so the
		// request can't be started twice.
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			restoring = false;
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
		} else {
			Game.NoNetworkAvailable();
		}
	}

	void ShowRemoveAdsScreen() {
	}

	void CloseRemoveAds() {
	}

	void HandleStoreKitManagerpurchaseFailed (string obj)
	{
	}

	void HandleStoreKitManagerpurchaseCancelled (string obj)
	{
	}

	/// <summary>
	/// Throws if no active object has this name or the object has no tk2dButton.
	/// </summary>
	void DisableButton(string bName) {
		GameObject.Find(bName).GetComponent<tk2dButton>().enabled = false;
	}
	void EnableButton(string bName) {
		GameObject.Find(bName).GetComponent<tk2dButton>().enabled = true;
	}

	void RestorePurchase() {
		// Clears restoreAlertShown on every call, even with no network, then disables the same six
		// buttons RemoveAds disables.
		restoreAlertShown=false;
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	
	/// <summary>
	/// Each product has two accepted IDs, one per app variant. The purchase is recorded through
	/// Game, the buttons are moved the same way Start moves them, and the confirmation shows only
	/// when restoring is false. currentScreen is cleared for any productID, including IDs it
	/// doesn't recognize.
	/// </summary>
	void ReceiptValidatedFor(string productID) {
		if(productID == "com.ralnovan.parkingfrenzy2.removeads" || productID == "com.ralnovan.parkingfrenzy2hd.removeads") {
			Game.RemoveAdsIsPurchased();
			GameObject.Find("btnLove").transform.Translate(10,0,0);
			
			CloseRemoveAds();
			
			if(!restoring) {
				ShowRemoveAdsPurchaseConfirmation(true);
			}
			GameObject.Find("btnRemoveAdsNewAR").transform.Translate(100,200,400);
		} else if(productID == "com.ralnovan.parkingfrenzy2hd.autorepair" || productID == "com.ralnovan.parkingfrenzy2.autorepair") {
			
			Game.PurchaseAutoRepair(true);
			
			GameObject.Find("btnGetAutoRepair").transform.Translate(100,100,100);
			GameObject.Find("btnGetAutoRepair").renderer.enabled = false;
			GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled= false;
			GameObject.Find("btnToggleAutoRepair").renderer.enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_"+(Game.AutoRepairActive?"on":"off"));
			CloseAR();
			
			if(!restoring) {
				ShowARConfirmation(true);
			}
		}
		currentScreen=string.Empty;
	}

	/// <summary>
	/// With b true, the screen moves to the origin and the common buttons are disabled. With b
	/// false, it moves to y = 14 and the buttons are enabled again, with btnNext only if the next
	/// level is unlocked. ARPurchaseOK calls it with false.
	/// </summary>
	void ShowARConfirmation(bool b) {
		GameObject.Find("ARPurchaseOKScreen").transform.position = new Vector3(0,(b?0:14),-1);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !b;
		// Close

		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !b;
		// Toggle Share

		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !b && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !b;

		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !b;
	}

	/// <summary>
	/// Same pattern as ShowARConfirmation for PurchaseOKScreen, except the hidden position is y =
	/// 8. PurchaseOK calls it with false.
	/// </summary>
	void ShowRemoveAdsPurchaseConfirmation(bool b) {
		GameObject.Find("PurchaseOKScreen").transform.position = new Vector3(0,(b?0:8),-1);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !b;
		// Close

		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !b;
		// Toggle Share

		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !b && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !b;

		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !b;
	}

	void ARPurchaseOK() {
		ShowARConfirmation(false);
	}
	
	void PurchaseOK() {
		ShowRemoveAdsPurchaseConfirmation(false);
	}
	
	void Audio() {
		// The "Off" indicator is visible exactly when sounds end up disabled after the toggle.
		Game.ToggleSounds();
		GameObject.Find("Off").renderer.enabled = !Game.soundsEnabled;
	}
	
	// Email
	void Mail() {
	}
	
	void OnEmailAlertClicked(string obj) {
		if(obj == "OK") {
		}
	}
	
	void HandleEtceteraManagermailComposerFinished (string obj) {
	}

	void FB() {
		// Records the achievement and the analytics event before opening the share page. On iPad
		// the appID gets an "ipad" suffix. Twitter below works the same way with a different feed
		// value.
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			AchievementsManager.WeLIKE();
			FlurryBinding.logEvent("Facebook Share", false);
			Application.OpenURL("http://s01.appucino.com/appsharer/?appID=com.ralnovan.parkingfrenzy"+(Game.isIpad?"ipad":string.Empty)+"&feed=FB&source=ios");
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	void Twitter() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			AchievementsManager.ChirpChirp();
			FlurryBinding.logEvent("Twitter Share", false);
			
			Application.OpenURL("http://s01.appucino.com/appsharer/?appID=com.ralnovan.parkingfrenzy"+(Game.isIpad?"ipad":string.Empty)+"&feed=Tweet&source=ios");
		} else {
			Game.NoNetworkAvailable();

		}
	}

	void Feedback() {
		// Opening feedback clears any earlier text and hides the banner.
		isfeedbackViewOpen = true;
		feedback = string.Empty;
		
		MoPubBinding.showBanner(false);
	}
	
	void FeedbackMail() {
	}
	
	void OnGUI () {
	}
	
	void CloseFeedbackView() {
		isfeedbackViewOpen = false;
	}

	void OnApplicationPause( bool paused) {
		// Unity calls this with false when the app resumes, and that is the only time the
		// interstitial hook is notified.
		if(!paused)
		{
			Game.InterstitialEventOccurred(string.Empty);
			// Brought us back into focus
		}
	}

	/// <summary>
	/// Sets the flag directly and swaps which audio object is visible and clickable, matching the
	/// setup in Start. AudioOn is the mirror of this.
	/// </summary>
	void AudioOff() {
		Game.soundsEnabled=false;
		GameObject.Find("Audio_Off").renderer.enabled 	= true;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = true;

		GameObject.Find("Audio_On").renderer.enabled 	= false;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = false;
	}

	void AudioOn() {
		Game.soundsEnabled=true;
		GameObject.Find("Audio_On").renderer.enabled 	= true;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = true;
		
		GameObject.Find("Audio_Off").renderer.enabled 	= false;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = false;
	}

	void GetAutoRepair() {
		// Nothing happens while IsNoAchShowing is false. Otherwise it stops the blinking, sets the
		// global purchase flag, hides the banner and moves the main camera down to y = -7 to show
		// the purchase screen. CloseAR undoes each of these steps.
		if(AchievementsManager.IsNoAchShowing) {
			if(!isInfoAnimPLaying) {
				isInfoAnimPLaying=true;
				PlayARInfoAnim();
			}
			FlurryBinding.logEvent("Get Auto Repair", false);
			StopCoroutine("BlinkButton");
			Game.isAnyPurchaseScreenOn=true;
			MoPubBinding.showBanner(false);
			Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x,-7f,Camera.mainCamera.transform.position.z);
			currentScreen="AR";
		}
	}

	void CloseAR() {
		Game.isAnyPurchaseScreenOn=false;
		MoPubBinding.showBanner(true);
		Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x,0,Camera.mainCamera.transform.position.z);
		currentScreen=string.Empty;
	}

	/// <summary>
	/// Alpha 0 hides CarSample and AnimBG. Setting animAlpha to 0 means FadeInCarAndPanel starts
	/// from fully transparent.
	/// </summary>
	void ResetARAnim() {
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255,255,255,0);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255,255,255,0);

		animAlpha = 0f;

		GameObject.Find("CarSample").transform.Find("AnimRepairAnim").renderer.enabled = false;
		GameObject.Find("CarSample").transform.Find("AnimSmoke").renderer.enabled = false;
	}

	void ToggleAutoRepair() {

		// Flips the active state, plays the on or off clip that matches it, and logs "Autorepair
		// On" or "Autorepair Off".
		Game.AutoRepairActive = !Game.AutoRepairActive;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_"+(Game.AutoRepairActive?"on":"off"));
		FlurryBinding.logEvent("Autorepair "+(Game.AutoRepairActive?"On":"Off"), false);
	}


	void BuyAR() {
		// Same button lockout as RemoveAds, but with no network it does nothing and shows no
		// message.
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			restoring = false;
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
		}
	}

	/// <summary>
	/// First step of the preview chain: smoke plays, then OnSmokeGone hides it and plays the repair
	/// clip, then OnRepairDone hides that and starts the fade-out. Assigning
	/// animationCompleteDelegate replaces any callback set before.
	/// </summary>
	void AnimCarCrashed() {
		tk2dAnimatedSprite sprite = GameObject.Find("AnimSmoke").GetComponent<tk2dAnimatedSprite>();
		sprite.renderer.enabled = true;
		sprite.animationCompleteDelegate = OnSmokeGone;
		sprite.Play();
	}

	private void OnSmokeGone(tk2dAnimatedSprite sprite, int clipId) {
		sprite.Stop();
		sprite.renderer.enabled = false;

		tk2dAnimatedSprite sp = GameObject.Find("AnimRepairAnim").GetComponent<tk2dAnimatedSprite>();
		sp.renderer.enabled = true;
		sp.animationCompleteDelegate = OnRepairDone;
		sp.Play();
	}

	private void OnRepairDone(tk2dAnimatedSprite sprite, int clipId) {
		sprite.Stop();
		sprite.renderer.enabled = false;

		StartCoroutine(FadeOutCarAndPanel());
	}

	/// <summary>
	/// Each step lowers alpha by 0.2, waits 0.1 s, applies the alpha, and starts a new copy of
	/// itself while alpha stays above 0. From 1 that takes about five steps, roughly 0.5 s. Float
	/// steps of 0.2 may not land exactly on 0, so the final branch sets it to 0, then puts the car
	/// back at the path start.
	/// </summary>
	IEnumerator FadeOutCarAndPanel() {
		animAlpha -= 0.2f;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255,255,255,animAlpha);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255,255,255,animAlpha);
		if(animAlpha>0) {
			StartCoroutine(FadeOutCarAndPanel());
		} else {
			animAlpha = 0;
			PlayARInfoAnim();
		}
	}

	/// <summary>
	/// Mirror of the fade-out going up to 1. At the end it hides the child animations and plays the
	/// "BringCar" event on CarSample.
	/// </summary>
	IEnumerator FadeInCarAndPanel() {
		animAlpha += 0.2f;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255,255,255,animAlpha);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255,255,255,animAlpha);
		if(animAlpha<1) {
			StartCoroutine(FadeInCarAndPanel());
		} else {
			animAlpha = 1;
			GameObject.Find("CarSample").transform.Find("AnimRepairAnim").renderer.enabled = false;
			GameObject.Find("CarSample").transform.Find("AnimSmoke").renderer.enabled = false;
			iTweenEvent.GetEvent(GameObject.Find("CarSample"),"BringCar").Play();
		}
	}

	void RateWithPopup() {
		// Shows the popup at x = 0. Because enable is true, every listed button is disabled,
		// including btnNext whatever its unlock state.
		GameObject.Find("Rate Us Screen").transform.position = new Vector3(0f,0.03f,-0.1f);
		bool enable=true;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !enable;
		// Close

		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !enable;
		// Toggle Share

		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !enable && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !enable;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !enable;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !enable;
	}

	void ToggleShare() {
		// isShareOn starts false, so the first call plays "Show" and the next plays "Hide".
		isShareOn = !isShareOn;
		iTweenEvent.GetEvent(GameObject.Find("ShareButtons"),isShareOn?"Show":"Hide").Play();
	}

	void PercentageInfo() {
		// Shows iMSG at the origin; iOK moves it back to (4, 4) to hide it.
		GameObject.Find("iMSG").transform.position = new Vector3(0f,0f,-1f);
	}

	void iOK() {
		GameObject.Find("iMSG").transform.position = new Vector3(4f,4f,-1f);
	}
}
