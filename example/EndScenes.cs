// The level-end and options scenes: LevelEnd_Android (LE), Options_Android (Options), LevelEnd (iOS) and LE_Old.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Android level-end scene around an LE script on the camera: LE's fields get the
    /// panels, buttons and texts it switches, and every button here sends its message to that
    /// camera.
    /// </summary>
    static void LevelEndAndroid()
    {
        GameObject cam = Camera();
        LE le = cam.AddComponent<LE>();
        // The purchase manager gets an object of its own; Loading has no parent and no field, so
        // scripts can only reach it by name.
        Obj("IABPurchaseManager").AddComponent<IABPurchaseManager>();
        Obj("Loading");
        // The right and back buttons sit at the lower corners, x 1.3 and -1.3 at y -0.7, and each
        // gets the shared back-button tweens.
        le.m_RightButton = Button("btnRight", cam, cam, "OptionsButton", 1.3f, -0.7f).gameObject;
        le.m_BackButton = Button("btnBack", cam, cam, "Back", -1.3f, -0.7f).gameObject;
        Tweens(le.m_RightButton, 0.3f, BackButtonTweens);
        Tweens(le.m_BackButton, 0.3f, BackButtonTweens);
        // IconBase parents both the menu and the share panel, so its ShowIconBase_3_2 tween
        // carries whichever one is active; the share panel starts inactive.
        le.m_IconBase = Obj("IconBase", cam, 0, -0.6f);
        Tweens(le.m_IconBase, 0.3f, "ShowIconBase_3_2");
        le.m_MenuPanel = Obj("MenuPanel", le.m_IconBase);
        Button("btnOptions", le.m_MenuPanel, cam, "OptionsButton");
        Button("btnMoreGames", le.m_MenuPanel, cam, "MoreGames");
        Button("btnRateUs", le.m_MenuPanel, cam, "RateUs");
        le.m_SharePanel = Obj("SharePanel", le.m_IconBase);
        Button("btnFacebook", le.m_SharePanel, cam, "Facebook");
        Button("btnTwitter", le.m_SharePanel, cam, "Twitter");
        Button("btnEmail", le.m_SharePanel, cam, "Email");
        le.m_SharePanel.SetActive(false);

        // Win and Lose each get Play, LevelSelect and Retry through EndButtons on a child panel;
        // only Win has Share, and all three end panels sit at z 1.
        le.m_WinPanel = Obj("Win", cam, 0, 0, 1);
        Button("Share", le.m_WinPanel, cam, "Share");
        EndButtons(Obj("WinPanel", le.m_WinPanel), cam);
        le.m_LosePanel = Obj("Lose", cam, 0, 0, 1);
        EndButtons(Obj("LosePanel", le.m_LosePanel), cam);
        le.m_WinEndPanel = Obj("WinEnd", cam, 0, 0, 1);
        le.m_btnBuyAutoRepair = Button("btnBuyAutoRepair", cam, cam, "BuyAutoRepair", 0, -0.3f).gameObject;
        le.m_txtLevelFailed = Text("txtLevelFailed", cam, 0, 0.5f).gameObject;
        le.m_text_keepAutoRepairON = Text("text_keepAutoRepairON", cam, 0, -0.3f).gameObject;
        // AutoRepairScreen is a root object at y -5, outside the camera's hierarchy, and holds
        // only its back button.
        le.m_BuyAutoRepair = Obj("AutoRepairScreen", null, 0, -5);
        Button("btnAutoRepairBack", le.m_BuyAutoRepair, cam, "Back");
        le.m_txtAvailableAutoRepair = Text("txtAvailableAutoRepair", cam, 0.9f, 0.7f);
        le.m_InfinityIcon = Shown("InfinityIcon", cam, 0.9f, 0.7f);
    }

    /// <summary>
    /// Play sends NextLevel from x 0.5, LevelSelect sits at -0.5 and Retry in the middle, all on
    /// the given panel and all aimed at cam.
    /// </summary>
    static void EndButtons(GameObject panel, GameObject cam)
    {
        Button("Play", panel, cam, "NextLevel", 0.5f);
        Button("LevelSelect", panel, cam, "LevelSelect", -0.5f);
        Button("Retry", panel, cam, "Retry");
    }

    /// <summary>
    /// Builds the Android options scene: the Options script gets the tk2dSprite components, not the
    /// buttons, of five of its row buttons, and the later screens are filled through
    /// GameObject.Find on the screen roots made first.
    /// </summary>
    static void OptionsAndroid()
    {
        GameObject cam = Camera();
        Options options = cam.AddComponent<Options>();
        Obj("IABPurchaseManager").AddComponent<IABPurchaseManager>();
        string[] screens = { "Options", "Settings", "RemoveAds", "RemoveAdsPurcheased", "RestorePurchases", "AutoRepairs", "BuyAutoRepair" };
        // The seven screen roots must exist before the Find calls below, which look only for
        // active objects; each starts as a root at (10, 10).
        foreach (string screen in screens) Obj(screen, null, 10, 10);
        GameObject home = GameObject.Find("BuyAutoRepair");
        options.m_IconBase = Obj("IconBase", cam, 0, -0.6f);
        Tweens(options.m_IconBase, 0.3f, "ShowIconBase_3_2");
        // The row on IconBase runs from x -0.6 to 0.6 in steps of 0.3, with RemoveAds at 0.9.
        options.m_btnAudio = Button("btnAudio", options.m_IconBase, cam, "Audio", -0.6f).GetComponent<tk2dSprite>();
        options.m_btnG2W = Button("btnG2W", options.m_IconBase, cam, "G2W", -0.3f).GetComponent<tk2dSprite>();
        options.m_btnBuyAutoRepairMain = Button("btnBuyAutoRepairMain", options.m_IconBase, cam, "BuyAutoRepairMain").GetComponent<tk2dSprite>();
        options.m_btnRestorePurchase = Button("btnRestorePurchase", options.m_IconBase, cam, "RestorePurchase", 0.3f).GetComponent<tk2dSprite>();
        options.m_btnSetting = Button("btnSetting", options.m_IconBase, cam, "Settings", 0.6f).GetComponent<tk2dSprite>();
        Button("btnRemoveAds", options.m_IconBase, cam, "RemoveAds", 0.9f);
        GameObject settings = GameObject.Find("Settings");
        options.m_btnLeftThumbDrive = Button("btnLeftThumbDrive", settings, cam, "LeftThumbDrive", -0.6f, -0.2f).GetComponent<tk2dSprite>();
        options.m_btnRightThumbDrive = Button("btnRightThumbDrive", settings, cam, "RightThumbDrive", 0.7f, -0.2f).GetComponent<tk2dSprite>();
        options.m_Tick = Shown("Tick", settings);
        Button("btnBuyRemoveAds", GameObject.Find("RemoveAds"), cam, "BuyRemoveAds");
        Button("btnRestorePurchaseOK", GameObject.Find("RestorePurchases"), cam, "RestorePurchaseOK");
        options.m_BuyAutoRepair = Button("btnBuyAutoRepair", home, cam, "BuyAutoRepair", 0, -0.3f).gameObject;
        // The keep-on text parents the count and the infinity icon, so deactivating that text
        // hides both with it.
        options.m_ONAutoRepair = Text("text_keepAutoRepairON", home, 0, -0.3f).gameObject;
        options.m_txtAvailableAutoRepair = Text("txtAvailableAutoRepair", options.m_ONAutoRepair, 0.5f);
        options.m_InfinityIcon = Shown("InfinityIcon", options.m_ONAutoRepair, 0.5f);
        options.m_BG = Shown("BG", cam, 0, 0, 10);
        options.m_BackButton = Button("btnBack", cam, cam, "Back", -1.3f, -0.7f).gameObject;
        Tweens(options.m_BackButton, 0.3f, BackButtonTweens);
        // The loading overlay, with its circle under Base, is built and then deactivated, so it
        // starts hidden; BG sits far back at z 10.
        options.m_Loading = Obj("Loading", cam, 0, 0, 1);
        Shown("LoadingCircle", Obj("Base", options.m_Loading));
        options.m_Loading.SetActive(false);
    }

    /// <summary>
    /// Builds the iOS LevelEnd scene; no fields of LevelEnd are set here, so every object is placed
    /// for lookups by name.
    /// </summary>
    static void LevelEndIos()
    {
        GameObject cam = Camera();
        cam.AddComponent<LevelEnd>();
        Text("lblOrigScore", cam, 0, 0.8f);
        Text("lblHeader", cam, 0, 0.7f);
        GameObject normal = Obj("NormalLevels");
        Text("txtScore", normal, 0, 0.4f);
        Text("txtScore_2", normal, 0, 0.4f);
        // Stars are looping animations at x -0.4 + 0.4(i - 1): i = 1 gives -0.4, and i = 3 gives
        // 0.4.
        for (int i = 1; i <= 3; i++) Anim("Star_" + i, normal, true).transform.localPosition = new Vector3(-0.4f + 0.4f * (i - 1), 0.2f, 0);
        foreach (string hidden in new[] { "lblTryAutoRepair", "txtLose_ja", "txtLose_zh-hans", "txtWin_ja", "txtWin_zh-hans" }) Shown(hidden, normal).renderer.enabled = false;
        Shown("NewHS", normal);
        // TestObjects and SPC are roots at x 10, apart from NormalLevels; the medals and lblYouGot
        // in TestObjects start with their renderers off.
        GameObject tests = Obj("TestObjects", null, 10);
        for (int i = 1; i <= 3; i++) Shown("medal_" + i, tests).renderer.enabled = false;
        Text("lblTimeTakenValue", tests);
        Text("lblYouGot", tests).renderer.enabled = false;
        GameObject spc = Obj("SPC", null, 10);
        Text("lblCarsParked", spc);
        Shown("NewHS_2", spc);

        GameObject bar = Obj("Buttons", cam, 0, -0.6f, 1);
        // Audio_On sends AudioOff and Audio_Off sends AudioOn, both at x -1.2; btnAudio sits 0.2
        // above them and has a renderer-only Off child.
        Button("Audio_On", bar, cam, "AudioOff", -1.2f);
        Button("Audio_Off", bar, cam, "AudioOn", -1.2f);
        Shown("Off", Button("btnAudio", bar, cam, "Audio", -1.2f, 0.2f).gameObject);
        Button("btnLevelSelect", bar, cam, "LevelSelect", -0.5f);
        Button("btnRetry", bar, cam, "Retry", 0);
        Button("btnNext", bar, cam, "NextLevel", 0.5f);
        Button("btnG2W", bar, cam, "OurGames", 0.9f);
        Button("btnRate", bar, cam, "RateWithPopup", 1.2f);
        // btnLove sends the same RateWithPopup as btnRate, 0.2 above it; btnGetAutoRepair and the
        // toggle below share (0.9, 0.3).
        Button("btnLove", bar, cam, "RateWithPopup", 1.2f, 0.2f);
        Button("btnShare", bar, cam, "ToggleShare", -0.9f);
        Button("i_1", bar, cam, "PercentageInfo", 0.3f, 0.5f);
        Button("btnGetAutoRepair", bar, cam, "GetAutoRepair", 0.9f, 0.3f);
        // The toggle's plain sprite is replaced by an animated one, and its renderer and its
        // button both start off.
        tk2dButton toggle = Button("btnToggleAutoRepair", bar, cam, "ToggleAutoRepair", 0.9f, 0.3f);
        Object.Destroy(toggle.GetComponent<tk2dSprite>());
        toggle.gameObject.AddComponent<tk2dAnimatedSprite>();
        toggle.renderer.enabled = toggle.enabled = false;
        Button("btnRemoveAdsNewAR", bar, cam, "RemoveAds", 0.9f, 0.6f);
        Shown("RemoveAds", bar, 1.2f, 0.6f);
        Shown("greenBlink", bar);
        // ShareButtons starts at local y -1; Show slides it to y 0.3 and Hide slides it back to
        // -1, and its FB, Twitter and Mail buttons are stacked 0.2 apart.
        GameObject share = Obj("ShareButtons", bar, -0.9f, -1f);
        Tween(share, "Show", 0.3f, "position", new Vector3(-0.9f, 0.3f, 0), "islocal", true);
        Tween(share, "Hide", 0.3f, "position", new Vector3(-0.9f, -1f, 0), "islocal", true);
        Button("btnFB", share, cam, "FB");
        Button("btnTwitter", share, cam, "Twitter", 0, 0.2f);
        Button("btnMail", share, cam, "Mail", 0, 0.4f);

        GameObject rate = Obj("Rate Us Screen", null, 6, 0.03f, -0.1f);
        Button("btnRateThisApp", rate, cam, "RateThisApp");
        Button("btnOurGames", rate, cam, "OurGames", 0, -0.3f);
        Button("btnCloseLoveUs", rate, cam, "CloseRU", 1.2f, 0.5f);
        Shown("OurGames", rate, -1.2f);

        // The car sample carries hidden smoke and repair animations; its BringCar tween follows
        // the path named AR Anim and, on completion, calls AnimCarCrashed on the camera.
        GameObject ar = Obj("AutoRepairScreen", null, 0, -7);
        Button("CloseAR", ar, cam, "CloseAR", 1.2f, 0.7f);
        Button("GetAR", ar, cam, "BuyAR", 0, -0.5f);
        Button("RestorePurchasesAR", ar, cam, "RestorePurchase", 0.6f, -0.5f);
        Button("RestorePurchases", ar, cam, "RestorePurchase", 0.6f, -0.7f);
        Button("RemoveAdsButton", ar, cam, "RemoveAds", -0.6f, -0.5f);
        tk2dSprite sample = Sprite("CarSample", ar);
        Anim("AnimSmoke", sample.gameObject, false).renderer.enabled = false;
        Anim("AnimRepairAnim", sample.gameObject, false).renderer.enabled = false;
        Tween(sample.gameObject, "BringCar", 1f, "path", "AR Anim", "oncomplete", "AnimCarCrashed", "oncompletetarget", cam);
        Sprite("AnimBG", ar);
        // pathName must equal the BringCar path value; the three nodes run from x -1 to 0.5 near y
        // -7, level with AutoRepairScreen.
        iTweenPath arPath = Obj("ARPath", ar).AddComponent<iTweenPath>();
        arPath.pathName = "AR Anim";
        arPath.nodes.AddRange(new[] { new Vector3(-1f, -7f, -0.1f), new Vector3(0f, -7.1f, -0.1f), new Vector3(0.5f, -7f, -0.1f) });
        // Each confirmation screen is a root at its own offset, nearer the camera at z -1, with
        // one OK button.
        Button("btnARPurchaseOK", Obj("ARPurchaseOKScreen", null, 0, 14, -1), cam, "ARPurchaseOK");
        Button("btnPurchaseOK", Obj("PurchaseOKScreen", null, 0, 8, -1), cam, "PurchaseOK");
        Button("btnIOK", Obj("iMSG", null, 4, 4, -1), cam, "iOK");
    }

    /// <summary>
    /// Builds the older level-end scene; LE_Old gets its buttons, sprites and panel transforms as
    /// fields.
    /// </summary>
    static void LevelEndOld()
    {
        GameObject cam = Camera();
        LE_Old old = cam.AddComponent<LE_Old>();
        old.soundButton = Button("btnSound", cam, cam, "Sound", -1.2f, -0.6f).GetComponent<tk2dSprite>();
        GameObject bar = Obj("Buttons", cam, 0, -0.6f, 1);
        old.btnLevelSelect = Button("btnLevelSelect", bar, cam, "LevelSelect", -0.9f);
        old.btnRateUs = Button("btnRateUs", bar, cam, "RateWithPopup", -0.3f);
        old.btnRetry = Button("btnRetry", bar, cam, "Retry", 0.3f);
        old.btnNextLevel = Button("btnNext", bar, cam, "NextLevel", 0.9f);
        // Next is enabled only when Play.LevelNum already has a saved score, and this is read once
        // at build time.
        old.btnNextLevel.enabled = ScoreManager.isNextLevelUnlocked(Play.LevelNum);
        Button("btnMoreGames", bar, cam, "MoreGames", 1.2f);
        Button("btnShare", bar, cam, "Share", -1.2f);
        // ShareButtons starts at local x -1; Show slides it to x 0 and Hide slides it back to -1.
        old.ShareButtons = Obj("ShareButtons", bar, -1f, 0.3f).transform;
        Tween(old.ShareButtons.gameObject, "Show", 0.3f, "position", new Vector3(0f, 0.3f, 0), "islocal", true);
        Tween(old.ShareButtons.gameObject, "Hide", 0.3f, "position", new Vector3(-1f, 0.3f, 0), "islocal", true);
        Button("btnFacebook", old.ShareButtons.gameObject, cam, "Facebook");
        Button("btnTwitter", old.ShareButtons.gameObject, cam, "Twitter", 0.2f);
        // The toggle and get auto-repair buttons share (1.2, 0.6) and overlap; remove-ads sits
        // below at y 0.3.
        old.toggleAR = Button("btnToggleAR", cam, cam, "ToggleAR", 1.2f, 0.6f).GetComponent<tk2dSprite>();
        old.getAR = Button("btnGetAR", cam, cam, "GetAR", 1.2f, 0.6f).GetComponent<tk2dSprite>();
        old.removeAds = Button("btnRemoveAds", cam, cam, "GetRA", 1.2f, 0.3f).GetComponent<tk2dSprite>();
        old.camModal = Shown("Modal", cam, 0, 0, 0.5f).transform;
        old.normalPanel = Obj("NormalPanel", cam, 0, 0, 2).transform;
        old.testPanel = Obj("TestPanel", cam, 0, 0, 2).transform;
        old.spcNHSPanel = Obj("SpcNewHighScorePanel", cam, 0, 0, 2).transform;
        old.spcPanel = Obj("SpcPanel", cam, 0, 0, 2).transform;
        // The modal and the four panels, at z 0.5 and 2, all start inactive.
        foreach (Transform panel in new[] { old.camModal, old.normalPanel, old.testPanel, old.spcNHSPanel, old.spcPanel }) panel.gameObject.SetActive(false);
        old.iPanel = Obj("InfoPanel", null, -4f, 0f, -1f).transform;
        Button("btnCloseRU", Obj("RateUsIpad", null, 6, 0.03f), cam, "CloseRU");
        Anim("smokeanim", cam, false).renderer.enabled = false;
        Anim("aranim", cam, false).renderer.enabled = false;
        // A root car sample at (-1, 4) whose StartCar tween moves it to (0.3, 3.8) and then calls
        // ARAnimCarCrashed on the camera.
        Tween(Sprite("CarSample", null, -1f, 4f).gameObject, "StartCar", 1f, "position", new Vector3(0.3f, 3.8f, 0), "oncomplete", "ARAnimCarCrashed", "oncompletetarget", cam);
    }
}
