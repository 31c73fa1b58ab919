/*
 * Drives the options menu scene. Each submenu is a scene object found by name at start. Switching
 * menus moves the outgoing object to an off-stage slot and the incoming one to the origin, and
 * highlights the matching tab button. At start the camera aspect is matched against a fixed set of
 * ratios, and that match picks the tween events and layout for the back button, icon base and
 * handedness buttons. Restoring purchases runs as a coroutine that spins a loading circle until
 * the purchase manager sets a done or failed flag. Native dialog results arrive through static
 * events that OnEnable subscribes to and OnDisable removes.
 */
using UnityEngine;
using System.Collections;

public class Options : MonoBehaviour 
{
	/// <summary>
	/// Screen ids index both m_ScreenObjects and m_ScreenPos, so both arrays are sized 7 to hold
	/// ids 0 to 6.
	/// </summary>
	public const int SCREEN_OPTIONSCREEN		= 0;
	public const int SCREEN_SETTINGS			= 1;
	public const int SCREEN_REMOVEADS			= 2;
	public const int SCREEN_REMOVEADSPURCHASED	= 3;
	public const int SCREEN_RESTOREPURCHASES	= 4;
	public const int SCREEN_BUY_AUTOREPAIRS		= 5;
	public const int SCREEN_HOME				= 6;
	/// <summary>
	/// Starts at its serialized value (0 by default), so the first ChangeScreenTo call in Start
	/// moves that screen's object off-stage.
	/// </summary>
	public int m_currentScreen;

	/// <summary>
	/// Screen shown before the latest ChangeScreenTo; it is the object that gets moved out of view.
	/// </summary>
	private int m_lastScreen;

	private GameObject[] m_ScreenObjects;
	
	public static bool g_LastScreenIsLevelEnd = false;
	
	/// <summary>
	/// Static so it outlives this component; the "Not Now" answer to the quit dialog resets it to
	/// 0.
	/// </summary>
	public static int btnPauseCount = 0;
	/// <summary>
	/// Records which dialog outcome arrived last; each dialog event handler overwrites it.
	/// </summary>
	private string lastDialogEvent = string.Empty;

	public tk2dSprite 	m_btnAudio,
						m_btnG2W,
						m_btnBuyAutoRepairMain,
						m_btnRestorePurchase,	
						m_btnSetting,
						m_btnLeftThumbDrive,
						m_btnRightThumbDrive;

	public tk2dTextMesh m_txtAvailableAutoRepair;				
						
	public GameObject 	m_Tick,
						m_BG,
						m_BackButton,
						m_IconBase,
						m_BuyAutoRepair,
						m_ONAutoRepair,
						m_InfinityIcon;

	enum Aspect{_3_2, _16_10, _16_9, _4_3, _80_47, _5_3, _128_75, _427_240, _1024_552};
	/// <summary>
	/// Keeps the enum default _3_2 when no tested ratio matches, because detectAspectRatio only
	/// assigns on a match.
	/// </summary>
	Aspect m_CurrentAspectRatio;
	
	public GameObject		m_Loading;
	private IABPurchaseManager m_IABManager;
	private Transform 		m_LoadingCircle;


	
	/// <summary>
	/// Off-stage slot for each screen; slot 0 at the origin is the visible position used for the
	/// incoming screen.
	/// </summary>
	Vector3[] m_ScreenPos;


	/// <summary>
	/// Every test runs and the last match wins. For a 16:9 camera (aspect about 1.7778), the 16:9
	/// test passes, and so does 427:240, since |427 - 1.7778*240|/240 is about 0.0014. The result
	/// is therefore _427_240, which setResetOptionsScreens handles like 16:9.
	/// </summary>
	void detectAspectRatio(){
		if(isAspectRatio(3, 2)){m_CurrentAspectRatio = Aspect._3_2;}
		if(isAspectRatio(4, 3)){m_CurrentAspectRatio = Aspect._4_3;}
		if(isAspectRatio(16, 9)){m_CurrentAspectRatio = Aspect._16_9;}
		if(isAspectRatio(16, 10)){m_CurrentAspectRatio = Aspect._16_10;}
		if(isAspectRatio(80, 47)){m_CurrentAspectRatio = Aspect._80_47;}
		if(isAspectRatio(5, 3)){m_CurrentAspectRatio = Aspect._5_3;}
		if(isAspectRatio(128, 75)){m_CurrentAspectRatio = Aspect._128_75;}
		if(isAspectRatio(427, 240)){m_CurrentAspectRatio = Aspect._427_240;}
		if(isAspectRatio(1024, 552)){m_CurrentAspectRatio = Aspect._1024_552;}
		Debug.Log("m_CurrentAspectRatio: " + m_CurrentAspectRatio);
	}
	
	/// <summary>
	/// (W - aspect*H)/H equals W/H - aspect, so this tests whether the camera aspect is within 0.02
	/// of W/H. Example: aspect 1.5 against 3:2 gives 0, a match; against 16:10 it gives 0.1, no
	/// match.
	/// </summary>
	bool isAspectRatio(int W, int H){
		if(Mathf.Abs((W - Camera.main.aspect*H)/H) <= 0.02f){
			return true;
		}
		return false;
	}
	
	void Start()
    {		
		// Shows the ad banner on entering the options scene.
		Game.CreateBanner();
		MoPubAndroid.hideBanner(false);
		
		// Cached once, so the restore coroutine can rotate the spinner without searching each
		// step.
		m_LoadingCircle = m_Loading.transform.FindChild("Base").FindChild("LoadingCircle");
		m_IABManager = GameObject.Find("IABPurchaseManager").GetComponent<IABPurchaseManager>();
		
		transform.position = new Vector3(0, 0, -10);

        // The names must exist in the scene; the object for SCREEN_HOME is the one named
        // BuyAutoRepair.
        m_ScreenObjects     = new GameObject[7];
		m_ScreenObjects[SCREEN_OPTIONSCREEN] = GameObject.Find("Options");
		m_ScreenObjects[SCREEN_SETTINGS] = GameObject.Find("Settings");
		m_ScreenObjects[SCREEN_REMOVEADS] = GameObject.Find("RemoveAds");
		m_ScreenObjects[SCREEN_REMOVEADSPURCHASED] = GameObject.Find("RemoveAdsPurcheased");
		m_ScreenObjects[SCREEN_RESTOREPURCHASES] = GameObject.Find("RestorePurchases");
		m_ScreenObjects[SCREEN_BUY_AUTOREPAIRS] = GameObject.Find("AutoRepairs");
		m_ScreenObjects[SCREEN_HOME] = GameObject.Find("BuyAutoRepair");

        m_ScreenPos       	= new Vector3[7];
        m_ScreenPos[SCREEN_OPTIONSCREEN] = new Vector3( 0, 0, 0);
        m_ScreenPos[SCREEN_REMOVEADS] = new Vector3(-5, 0, 0);
        m_ScreenPos[SCREEN_REMOVEADSPURCHASED] = new Vector3(-10, 0, 0);
        m_ScreenPos[SCREEN_RESTOREPURCHASES] = new Vector3( 0, 5, 0);
        m_ScreenPos[SCREEN_SETTINGS] = new Vector3( 5, 0, 0);
        m_ScreenPos[SCREEN_BUY_AUTOREPAIRS] = new Vector3( 0,-5, 0);
		// SCREEN_HOME shares the (-5,0,0) slot with SCREEN_REMOVEADS.
		m_ScreenPos[SCREEN_HOME] = new Vector3(-5, 0, 0);

        // Needs both arrays filled first. With m_currentScreen at 0, the Options object moves to
        // slot 6 and the home object to the origin.
        ChangeScreenTo(SCREEN_HOME);
		m_btnAudio.spriteId = m_btnAudio.GetSpriteIdByName("Sound_" + ((Game.soundsEnabled == true)?"on":"off"));

		updateInfo();
		// Must run before setResetOptionsScreens, which switches on the ratio detected here.
		detectAspectRatio();
		setResetOptionsScreens();

		if(m_ONAutoRepair == null){Debug.LogError("Assign text_keepAutoRepairON to public Var ONAutoRepair of Main Camera. Dev Says ONAutoRepair is :: " + m_ONAutoRepair);  }
	}
	
	void Update()
    {
        // Shows a native quit dialog; the answer comes back later through alertButtonClickedEvent.
        if(Input.GetKeyDown(KeyCode.Escape)){ EtceteraAndroid.showAlert("Quit Confirmation", "Do you want to quit the game?", "Yes", "Not Now"); }
	}

    /// <summary>
    /// Moves the outgoing screen to the incoming screen's off-stage slot rather than its own. It
    /// then resets all three tab sprites to their idle state, so only the case below highlights
    /// one. Passing the current screen again moves that same object first off-stage and then back
    /// to the origin.
    /// </summary>
    void ChangeScreenTo(int screen)
    {
        m_lastScreen = m_currentScreen;
        m_currentScreen = screen;
		
		m_ScreenObjects[m_lastScreen].transform.localPosition = m_ScreenPos[m_currentScreen];
        m_ScreenObjects[m_currentScreen].transform.localPosition = m_ScreenPos[0];
		
		m_btnRestorePurchase.spriteId = m_btnRestorePurchase.GetSpriteIdByName("RestorePurchase");
		m_btnBuyAutoRepairMain.spriteId = m_btnBuyAutoRepairMain.GetSpriteIdByName("Car_off");
		m_btnSetting.spriteId = m_btnSetting.GetSpriteIdByName("Setting");

        switch(screen)
        {					
			// Refreshes the auto-repair display each time the home screen opens, since the count
			// may have changed.
			case SCREEN_HOME:
				updateInfo();
				m_btnBuyAutoRepairMain.spriteId = m_btnBuyAutoRepairMain.GetSpriteIdByName("Car_on");
				break;
			case SCREEN_RESTOREPURCHASES:
				m_btnRestorePurchase.spriteId = m_btnRestorePurchase.GetSpriteIdByName("RestorePurchase_active");
				break;
			case SCREEN_REMOVEADS:
				// The remove-ads screens change the same main button as the home screen, with a
				// different sprite.
				m_btnBuyAutoRepairMain.spriteId = m_btnBuyAutoRepairMain.GetSpriteIdByName("Noads_active");
				break;
			case SCREEN_REMOVEADSPURCHASED:
				m_btnBuyAutoRepairMain.spriteId = m_btnBuyAutoRepairMain.GetSpriteIdByName("Noads_active");
				break;
			case SCREEN_SETTINGS:
				m_btnSetting.spriteId = m_btnSetting.GetSpriteIdByName("Setting_Active");
				break;
			case SCREEN_BUY_AUTOREPAIRS:
				// Hidden here and shown again only by Back, which is the way out of this screen.
				m_IconBase.SetActive(false);
				break;
		}
    }
	
	/// <summary>
	/// Reads the shared count on IABPurchaseManager. 0 shows the buy prompt. -1 shows the infinity
	/// icon in place of the number. Any other value shows the count padded to two digits, so 7
	/// becomes "07" and 12 stays "12".
	/// </summary>
	public void updateInfo(){ 
		if(IABPurchaseManager.m_AvailableAutoRepair == 0){
			m_BuyAutoRepair.SetActive(true);
			m_ONAutoRepair.SetActive(false);
		}else{
			m_ONAutoRepair.SetActive(true);
			m_BuyAutoRepair.SetActive(false);
			if(IABPurchaseManager.m_AvailableAutoRepair == -1){//infinity
				m_txtAvailableAutoRepair.gameObject.SetActive(false);
				m_InfinityIcon.SetActive(true);
			}else{
				m_InfinityIcon.SetActive(false);
				m_txtAvailableAutoRepair.gameObject.SetActive(true);	
				m_txtAvailableAutoRepair.text = (IABPurchaseManager.m_AvailableAutoRepair < 10) ? "0" + string.Format("{00:0}", IABPurchaseManager.m_AvailableAutoRepair) : string.Format("{00:0}", IABPurchaseManager.m_AvailableAutoRepair.ToString());
				}
			// tk2d text meshes only rebuild after Commit, so text and visibility changes appear
			// from here on.
			m_txtAvailableAutoRepair.Commit();
			}
	}
	
	/// <summary>
	/// Static so other scenes can call it; it finds this scene's camera by object name and turns it
	/// on.
	/// </summary>
	public static void ComingFromLevelEnd(){
		GameObject.Find("_Main Camera_Options").camera.enabled = true;
	}
		
    /// <summary>
    /// From the auto-repair shop it returns to the home screen and shows the icon base again. From
    /// any other screen it leaves the scene: back to the level-end scene if the menu was opened
    /// from there (clearing that flag and marking the return as from options), otherwise to level
    /// select.
    /// </summary>
    public void Back()
    {
	if(m_currentScreen == SCREEN_BUY_AUTOREPAIRS){
		m_IconBase.SetActive(true);
		ChangeScreenTo(SCREEN_HOME);
	}else{
        if(Game.g_FromLevelEnd == true)
        {
            Game.g_FromOptions = true;
            Game.g_FromLevelEnd = false;
            Loader.LoadLevel("LevelEnd_Android");
        }
        else
        {
			Loader.LoadLevel("LevelSelect_Android");
        }
	}
		
    }

    void Settings()
    {
        ChangeScreenTo(SCREEN_SETTINGS);
    }

    /// <summary>
    /// Stores the handedness globally, then redraws the on/off sprites and tick for the new choice.
    /// </summary>
    void RightThumbDrive()
    {
        Game.RightHanded = true;
		setResetOptionsScreens();
    }
	
    void LeftThumbDrive()
    {
        Game.RightHanded = false;
		setResetOptionsScreens();
    }
	
	void BuyAutoRepairMain(){
		ChangeScreenTo(SCREEN_HOME);
	}
	
    void RemoveAds()
    {
        ChangeScreenTo(SCREEN_REMOVEADS);
    }

    void BuyRemoveAds()
    {
        ChangeScreenTo(SCREEN_REMOVEADSPURCHASED);
    }

    /// <summary>
    /// Logs an analytics event and opens the external link only when some network is reachable;
    /// otherwise it shows the game's no-network message.
    /// </summary>
    void G2W()
    {
		if(Application.internetReachability != NetworkReachability.NotReachable){
			//call flurry custom event
			FlurryAndroid.logEvent("More Games");		
			Application.OpenURL("http://www.ralnovan.com/?utm_source=game&utm_medium=parking_battles_android&utm_campaign=android_more_games");
		}else{
			//show message: No Network Available. make sure you have an active internet connection to open this link. 
			Game.NoNetworkAvailable();
			}
    }

    /// <summary>
    /// Flips the global sound setting, then makes this object's AudioSource and the button sprite
    /// follow the new value.
    /// </summary>
    void Audio()
    {
        Game.ToggleSounds();
        audio.enabled = Game.soundsEnabled;
        m_btnAudio.spriteId = m_btnAudio.GetSpriteIdByName("Sound_" + ((Game.soundsEnabled == true)?"on":"off"));
    }

    void RestorePurchase()
    {
        ChangeScreenTo(SCREEN_RESTOREPURCHASES);
    }
	
	/// <summary>
	/// Polls the purchase manager's two flags once per step and stops on either one, success or
	/// failure. Until then it turns the spinner by 1 degree per step and waits a tenth of the last
	/// frame time.
	/// </summary>
	IEnumerator restoringPurchase(){
		while(true){
			if(m_IABManager.m_Restored){
				break;
				}
			if(m_IABManager.m_CannotBeRestored){
				break;
				}
			m_LoadingCircle.Rotate(0, 0, -1);
			yield return new WaitForSeconds(Time.deltaTime * .1f);
		}
		RestorePurchaseDone();
	}
	void RestorePurchaseDone(){
		m_Loading.SetActive(false);
	}

    /// <summary>
    /// Does nothing off Android or when the network check fails. Otherwise it shows the loading
    /// overlay, asks the purchase manager to restore, and starts the polling coroutine that hides
    /// the overlay again.
    /// </summary>
    void RestorePurchaseOK()
    {
		if(Game.RestorePurchaseDone){
			EtceteraAndroid.showToast("You have already restored purchases", true);
			}else{
				if(Application.platform == RuntimePlatform.Android && Game.CheckForNetwork(true)){
					m_Loading.SetActive(true);
					m_IABManager.RestorePurchase();
					StartCoroutine(restoringPurchase());
				}
			}
    }

    void BuyAutoRepair()
    {
		ChangeScreenTo(SCREEN_BUY_AUTOREPAIRS);
    }

    void Purchased()
    {
    }
	
	//debug display aspect ratio
	void OnGUI(){
		// Debug aid: while the flag is set, a centred button shows the camera aspect so unmatched
		// ratios can be read on a device; clicking it does nothing.
		if(Game.showAspectRaio){
			if(GUI.Button (new Rect (Screen.width/2 - 50, Screen.height/2 - 50, 100, 100),Camera.main.aspect+""))
				{}
		}
	}
	
	/// <summary>
	/// Called at start and after every handedness change. Each aspect case plays its back-button
	/// and icon-base tween events by name, then sets the on/off sprites for the two thumb-drive
	/// buttons and moves the tick under the selected side.
	/// </summary>
	void setResetOptionsScreens(){
		switch(m_CurrentAspectRatio){
			case Aspect._3_2:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_3_2").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
			
			case Aspect._16_10:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_16_10").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
				
			case Aspect._4_3:
				// Only the 4:3 layout narrows the icon base, to 80% width.
				m_IconBase.transform.localScale = new Vector3(.8f, 1, 1);
				
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_4_3").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
			
			case Aspect._5_3:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_5_3").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
			
			case Aspect._80_47:
				// 80:47 and 128:75 share one back-button tween event.
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_128_75_80_47").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
			
			case Aspect._128_75:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_128_75_80_47").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
				
			case Aspect._16_9:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_16_9_427_240").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
				
			//16_9
			case Aspect._427_240:
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_16_9_427_240").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.11f, -0.47f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.07f, -0.47f, -0.1f);
				}
				break;
			
			// This layout also widens the background by 5%, resets the thumb-drive buttons and
			// tick to unit scale, repositions the buttons, and uses its own tick positions.
			case Aspect._1024_552:
				m_BG.transform.localScale = new Vector3(1.05f, 1f, 1f);
				
				iTweenEvent.GetEvent(m_BackButton,	"ShowBackButton_1024_552").Play();
				iTweenEvent.GetEvent(m_IconBase,"ShowIconBase_3_2").Play();

				m_btnLeftThumbDrive.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				m_btnRightThumbDrive.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				m_Tick.transform.localScale = new Vector3(1f, 1f, 1f);
				
				m_btnLeftThumbDrive.gameObject.transform.localPosition = new Vector3(-0.6f, -0.2f, -.01f);
				m_btnRightThumbDrive.gameObject.transform.localPosition = new Vector3(0.7f, -0.2f, -.01f);
				
				if(Game.RightHanded){
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_on");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_off");
					m_Tick.transform.localPosition = new Vector3(1.28f, -0.52f, -0.1f);
				}else{
					m_btnRightThumbDrive.spriteId = m_btnRightThumbDrive.GetSpriteIdByName("rightThumbDrive_off");
					m_btnLeftThumbDrive.spriteId = m_btnLeftThumbDrive.GetSpriteIdByName("leftThumbDrive_on");
					m_Tick.transform.localPosition = new Vector3(-.018f, -0.52f, -0.1f);
				}
				break;
			}
		}
		
	#region EtceteraAndroidManager Events
	/// <summary>
	/// The manager events are static, so each subscription here is paired with a removal in
	/// OnDisable; without that, a disabled or destroyed menu would keep receiving callbacks.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impoertant events
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
		
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all impoertant event listenners
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
		
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
	}
		
	/// <summary>
	/// Matches on the button text shown by the quit dialog in Update: "Yes" quits the application
	/// and "Not Now" resets the pause counter. Any other text is only logged and recorded.
	/// </summary>
	void alertButtonClickedEvent( string positiveButton )
	{
		Debug.Log( "alertButtonClickedEvent: " + positiveButton );
		lastDialogEvent = positiveButton;
		
	if(positiveButton.Contains("Yes"))
		{
			Application.Quit();
		}
		
	if(positiveButton.Contains("Not Now"))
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
	
	
	/// <summary>
	/// Shows the review prompt again with the same title and message.
	/// </summary>
	void askForReviewRemindMeLaterEvent()
	{
		Debug.Log( "askForReviewRemindMeLaterEvent" );
		lastDialogEvent = "Remind Me Later";
		
		EtceteraAndroid.askForReview( 0,0,1, "Please Rate Us!", "It will really make us happy if you do...", false );
	}
	
	
	/// <summary>
	/// Opens this game's store listing through a market URL so the player can leave a review.
	/// </summary>
	void askForReviewWillOpenMarketEvent()
	{
		Debug.Log( "askForReviewWillOpenMarketEvent" );
		lastDialogEvent = "Open Market n  Revievw it";
		
		Application.OpenURL("market://details?id=com.ralnovan.parkingbattles");
	}	
	#endregion
}
