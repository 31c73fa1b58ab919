// The Android level end (LE) and the options screen (Options), reached as in the game.
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// Each test drives scenes through World's Run and More with the host's command words (send=,
/// wait=, press=, load=, key=, answer=, screen=, network=). It then checks scene objects, static
/// game state and printed lines such as [load], [url] and [alert].
/// </summary>
public class LevelEndAndroidTests
{
    // Level 3 won (the level end's Start has run).
    static string Won(params string[] more)
    {
        string output = Run("Level_03", AfterGo, "send=Main Camera:Parked", "wait=0.74");
        return output + More(more);
    }

    static string Lost(params string[] more)
    {
        // GhostCarParked loses the level. The assert checks that the level end loaded before the
        // extra steps run, so a failure here points at the losing path rather than at them.
        string output = Run("Level_03", AfterGo, "send=Main Camera:GhostCarParked", "wait=1.9");
        Assert.Contains("[load] LevelEnd_Android", output);
        return output + More(more);
    }

    [Fact]
    public void LevelEndShowsWinOrLosePanelAndRepairs()
    {
        Won();
        Assert.True(Get("Win").activeSelf);
        Assert.False(Get("Lose").activeSelf);
        Assert.False(Get("btnBuyAutoRepair").activeSelf);
        Assert.True(Get<tk2dButton>("Play").enabled);
        // With no repairs the count shows two digits, "00". Further down, 12 shows as "12" and 5
        // as "05".
        Assert.Equal("00", Text("txtAvailableAutoRepair"));
        // At the default screen size the 5_3 tween on btnBack plays once. At 1024x768, a 4:3
        // screen, the 4_3 tween on btnRight plays instead.
        Assert.Equal(1, iTweenEvent.GetEvent(Get("btnBack"), "ShowBackButton_5_3").timesPlayed);

        Lost();
        Assert.True(Get("Lose").activeSelf);
        Assert.True(Get("txtLevelFailed").activeSelf);
        Assert.True(Get("btnBuyAutoRepair").activeSelf);
        Assert.False(Get("text_keepAutoRepairON").activeSelf);
        // Looked up under LosePanel so that the check is on the lose panel's own Play button,
        // which is disabled and tinted gray (red 0.5).
        tk2dButton next = Get("LosePanel").transform.Find("Play").GetComponent<tk2dButton>();
        Assert.False(next.enabled);
        Assert.Equal(Color.gray.r, next.GetComponent<tk2dSprite>().color.r);

        Reset();
        IABPurchaseManager.m_AvailableAutoRepair = 12;
        // More here takes a screen setting and a scene name, as the command line does, so level 3
        // is lost again at 1024x768 with 12 repairs in stock.
        More("screen=1024x768", "Level_03", AfterGo, "send=Main Camera:GhostCarParked", "wait=1.9");
        Assert.False(Get("btnBuyAutoRepair").activeSelf);
        Assert.True(Get("text_keepAutoRepairON").activeSelf);
        Assert.Equal("12", Text("txtAvailableAutoRepair"));
        Assert.Equal(1, iTweenEvent.GetEvent(Get("btnRight"), "ShowBackButton_4_3").timesPlayed);
        // A count of -1 swaps the number for the infinity icon once updateInfo is sent again.
        IABPurchaseManager.m_AvailableAutoRepair = -1;
        More("send=Main Camera:updateInfo");
        Assert.True(Get("InfinityIcon").activeSelf);
        Assert.False(Get("txtAvailableAutoRepair").activeSelf);
    }

    [Fact]
    public void LevelEndRoutesNextRetrySelectAndOptions()
    {
        // Each pair is the level played before the level end and the scene its Play button then
        // loads: 01 goes to 33, 33 to 44, 44 to 55, 55 back to 02, 25 to level select and 07 to
        // 08.
        string[][] routes = { new[] { "01", "Level_33" }, new[] { "33", "Level_44" }, new[] { "44", "Level_55" }, new[] { "55", "Level_02" }, new[] { "25", "LevelSelect_Android" }, new[] { "07", "Level_08" } };
        foreach (string[] route in routes)
        {
            // The level end is loaded straight from the level after 0.1 s, without winning, so
            // only the Play routing is tested.
            string output = Run("Level_" + route[0], "wait=0.1", "load=LevelEnd_Android", "wait=0.02", "press=Play", "wait=0.02");
            Assert.Contains("[load] " + route[1], output);
            Assert.False(Play.g_isGo321Shown);
        }
        Assert.Contains("[load] Level_03", Won("press=Retry", "wait=0.02"));
        // Retry reloads the same level and, unlike the Play routes, leaves g_isGo321Shown true.
        Assert.True(Play.g_isGo321Shown);
        Assert.Contains("[load] LevelSelect_Android", Won("press=LevelSelect", "wait=0.02"));
        Assert.Contains("[load] Options_Android", Won("press=btnOptions", "wait=0.02"));
        // In the options tests below, Back from Options reached this way returns to the level end.
        Assert.True(Game.g_FromLevelEnd);
    }

    [Fact]
    public void LevelEndSharesAndOpensLinksOrSaysNoNetwork()
    {
        // Share opens the share menu, turning its sprite to share_on and hiding MenuPanel. The
        // second Share press below turns it back to share_off.
        Won("press=Share");
        Assert.Equal("share_on", Sprite("Share"));
        Assert.False(Get("MenuPanel").activeSelf);
        string output = More("press=btnFacebook", "press=btnTwitter", "press=btnEmail");
        Assert.Contains("[url] http://share.example/appsharer/index.php?appID=com.ralnovan.parkingbattles&feed=FB&source=android", output);
        Assert.Contains("feed=Tweet", output);
        Assert.Contains("[email] That parking space is mine!", output);
        Assert.Equal(new[] { "Fb Share", "Twitter Share", "Email Share" }, FlurryAndroid.events.GetRange(FlurryAndroid.events.Count - 3, 3).ToArray());
        output = More("press=Share", "press=btnMoreGames", "press=btnRateUs");
        Assert.Equal("share_off", Sprite("Share"));
        Assert.Contains("[url] market://details?id=com.ralnovan.parkingbattles", output);
        Assert.Contains("[flurry] More Games", output);

        // The network is switched off mid-run. The four presses give three alerts, and no link or
        // mail goes out. Splitting on the alert text gives one piece more than the number of
        // alerts, so three alerts make four pieces.
        output = More("network=off", "press=btnRateUs", "press=Share", "press=btnFacebook", "press=btnEmail");
        Assert.DoesNotContain("[url]", output);
        Assert.DoesNotContain("[email]", output);
        Assert.Equal(3, output.Split("[alert] No Network Available").Length - 1);
    }

    [Fact]
    public void AutoRepairScreenAndBack()
    {
        Lost("press=btnBuyAutoRepair");
        // Buying repairs slides the camera down to y = -5 to show that screen, and Back returns it
        // to y = 0.
        Assert.Equal(new Vector3(0, -5, -1), Local(Cam));
        // The count is changed before Back, so "05" and the keep-on label show that returning
        // reads the count again.
        IABPurchaseManager.m_AvailableAutoRepair = 5;
        More("press=btnAutoRepairBack");
        Assert.Equal(new Vector3(0, 0, -1), Local(Cam));
        Assert.Equal("05", Text("txtAvailableAutoRepair"));
        Assert.True(Get("text_keepAutoRepairON").activeSelf);
        Assert.False(Get("btnBuyAutoRepair").activeSelf);
    }

    [Fact]
    public void RatePromptsAfterWins()
    {
        Run("Level_03", AfterGo);
        // Two stars and three earlier wins: this win raises winCount to 4, but nothing is asked
        // until the level end loads. That load prompts for a review and resets the count to 0.
        Play.currentLevelStars = 2;
        LE.winCount = 3;
        string output = More("send=Main Camera:Parked", "wait=0.74");
        Assert.Equal(4, LE.winCount);
        Assert.DoesNotContain("[review]", output);
        output = More("load=LevelEnd_Android", "wait=0.02");
        Assert.Contains("[review] Love it!: Please rate us 5 Stars! (now)", output);
        Assert.Equal(0, LE.winCount);
        // Answering later sets Later24hrs, so the next prompt carries the 24-hour delay. Answering
        // rate opens the store page.
        More("answer=later");
        Assert.True(Game.Later24hrs);
        output = More("load=LevelEnd_Android", "wait=0.02", "answer=rate");
        Assert.Contains("[review] Love it!: Please rate us 5 Stars! (after 0 launches, 24 h, then every 24 h)", output);
        Assert.Contains("[url] market://details?id=com.ralnovan.parkingbattles", output);

        Play.currentLevelStars = 0;
        More("load=LevelEnd_Android", "wait=0.02");
        Assert.Equal(0, LE.winCount);
    }

    [Fact]
    public void LevelEndEscapeAsksBeforeQuitting()
    {
        Won();
        // A nonzero btnPauseCount is cleared when the quit alert is answered Not Now. Answering
        // Yes prints [quit].
        LE.btnPauseCount = 2;
        string output = More("key=Escape", "answer=Not Now");
        Assert.Contains("[alert] Quit Confirmation: Do you want to quit the game? [Yes|Not Now]", output);
        Assert.Equal(0, LE.btnPauseCount);
        Assert.Contains("[quit]", More("key=Escape", "answer=Yes"));
    }

    static string Options(params string[] more)
    {
        string output = Won("press=btnOptions", "wait=0.04");
        return output + More(more);
    }

    [Fact]
    public void OptionsSlidesItsScreensAndGoesBack()
    {
        Options();
        // A screen counts as shown when its local position is zero. The stub's Vector3 == allows a
        // difference of up to 1e-5.
        Assert.Equal(Vector3.zero, Local("BuyAutoRepair"));
        Near(0f, At("btnBuyAutoRepair").x);
        Assert.False(Get("InfinityIcon").activeInHierarchy);
        Assert.Equal("Car_on", Sprite("btnBuyAutoRepairMain"));
        More("press=btnSetting");
        Assert.Equal(Vector3.zero, Local("Settings"));
        Assert.Equal("Setting_Active", Sprite("btnSetting"));
        More("press=btnRemoveAds");
        Assert.Equal(Vector3.zero, Local("RemoveAds"));
        Assert.Equal("Noads_active", Sprite("btnBuyAutoRepairMain"));
        Assert.Equal("Setting", Sprite("btnSetting"));
        More("press=btnBuyRemoveAds");
        Assert.Equal(Vector3.zero, Local("RemoveAdsPurcheased"));
        More("press=btnRestorePurchase");
        Assert.Equal(Vector3.zero, Local("RestorePurchases"));
        Assert.Equal("RestorePurchase_active", Sprite("btnRestorePurchase"));
        // AutoRepairs sits below BuyAutoRepair. It hides IconBase, and Back from it returns to
        // BuyAutoRepair instead of leaving Options.
        More("press=btnBuyAutoRepairMain", "press=btnBuyAutoRepair");
        Assert.Equal(Vector3.zero, Local("AutoRepairs"));
        Assert.False(Get("IconBase").activeSelf);
        More("press=btnBack");
        Assert.True(Get("IconBase").activeSelf);
        Assert.Equal(Vector3.zero, Local("BuyAutoRepair"));
        More("press=btnSetting", "press=btnBuyAutoRepairMain");
        Assert.Equal(Vector3.zero, Local("BuyAutoRepair"));
        // From BuyAutoRepair, Back leaves Options for the level end and sets g_FromOptions. When
        // Options is loaded directly, Back goes to level select.
        Assert.Contains("[load] LevelEnd_Android", More("press=btnBack", "wait=0.02"));
        Assert.True(Game.g_FromOptions);
        Assert.Contains("[load] LevelSelect_Android", More("load=Options_Android", "wait=0.02", "press=btnBack", "wait=0.02"));
    }

    [Fact]
    public void OptionsThumbDriveSetsHandByAspect()
    {
        Options("press=btnSetting", "press=btnLeftThumbDrive");
        Assert.False(Game.RightHanded);
        Assert.Equal("leftThumbDrive_on", Sprite("btnLeftThumbDrive"));
        Assert.Equal("rightThumbDrive_off", Sprite("btnRightThumbDrive"));
        Near(-0.07f, Local("Tick").x);
        // The screen size changes mid-run. The press puts the tick at x ≈ 1.11, but loading
        // Options again at 1024x552 places it at 1.28, with the right button at 0.7.
        More("screen=1024x552", "press=btnRightThumbDrive");
        Assert.True(Game.RightHanded);
        Assert.Equal("rightThumbDrive_on", Sprite("btnRightThumbDrive"));
        Near(1.11f, Local("Tick").x);
        More("load=Options_Android", "wait=0.04");
        Near(1.28f, Local("Tick").x);
        Near(0.7f, Local("btnRightThumbDrive").x);
    }

    [Fact]
    public void OptionsAudioTogglesSound()
    {
        // btnAudio clears soundsEnabled and disables the main camera's audio. A second press
        // enables the audio again.
        Options("press=btnAudio");
        Assert.False(Game.soundsEnabled);
        Assert.False(Get(Cam).audio.enabled);
        Assert.Equal("Sound_off", Sprite("btnAudio"));
        More("press=btnAudio");
        Assert.True(Get(Cam).audio.enabled);
        Assert.Equal("Sound_on", Sprite("btnAudio"));
    }

    [Fact]
    public void OptionsRestoresPurchasesOnlyWhenBought()
    {
        // With nothing owned, the billing query prints none and m_CannotBeRestored is set. The
        // loading cover is hidden again, and the repair purchase stays unbought.
        string output = Options("press=btnRestorePurchase", "press=btnRestorePurchaseOK");
        Assert.Contains("[billing] purchases: none", output);
        Assert.True(Get<IABPurchaseManager>("IABPurchaseManager").m_CannotBeRestored);
        Assert.False(Get("Loading").activeSelf);
        Assert.False(Game.AutoRepairPurchased);
        Assert.True(Get("btnBuyAutoRepair").activeSelf);

        // GrantForTest gives the store the repair SKU, so the next OK restores it. A further OK
        // only shows the already-restored toast.
        GoogleIAB.GrantForTest(IABPurchaseManager.SKU_AUTOREPAIR);
        More("press=btnRestorePurchaseOK");
        Assert.True(Get<IABPurchaseManager>("IABPurchaseManager").m_Restored);
        Assert.True(Game.AutoRepairPurchased);
        Assert.Contains("[toast] You have already restored purchases", More("press=btnRestorePurchaseOK"));
        More("press=btnBuyAutoRepairMain");
        Assert.True(Get("InfinityIcon").activeSelf);
        Assert.False(Get("btnBuyAutoRepair").activeSelf);

        // A fresh won run with the network off: two of the three presses raise the alert and none
        // reaches billing. With the network back on, btnG2W opens the site.
        output = Options("network=off", "press=btnRestorePurchase", "press=btnRestorePurchaseOK", "press=btnG2W");
        Assert.Equal(2, output.Split("[alert] No Network Available").Length - 1);
        Assert.DoesNotContain("[billing]", output);
        Assert.Contains("[url] http://www.ralnovan.com/", More("network=on", "press=btnG2W"));
    }

    [Fact]
    public void OptionsEscapeAndReviewAnswers()
    {
        Options();
        // global:: is needed because this class's static Options method hides the Options class
        // inside it.
        global::Options.btnPauseCount = 3;
        string output = More("key=Escape", "answer=Not Now");
        Assert.Contains("[alert] Quit Confirmation", output);
        Assert.Equal(0, global::Options.btnPauseCount);
        // askForReviewNow is called directly here. Answering later gives a further Please Rate Us!
        // prompt, and answering rate opens the store page.
        EtceteraAndroid.askForReviewNow("Love it!", "Please rate us 5 Stars!", false);
        Assert.Contains("[review] Please Rate Us!", More("answer=later"));
        EtceteraAndroid.askForReviewNow("Love it!", "Please rate us 5 Stars!", false);
        Assert.Contains("[url] market://details?id=com.ralnovan.parkingbattles", More("answer=rate"));
        Assert.Contains("[quit]", More("key=Escape", "answer=Yes"));
    }
}
