// The iOS level end (LevelEnd) and the old level end (LE_Old), loaded after a level played in the example.
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// Each test plays a level to its end with step strings, loads LevelEnd or LE_Old, and checks that
/// scene's objects and the output lines the steps write.
/// </summary>
public class LevelEndIosTests
{
    /// <summary>
    /// Sends Parked after the AfterGo steps, waits 0.8, loads the scene, then runs the extra steps.
    /// Only the More outputs are joined and returned, so the Run call's own output is dropped.
    /// </summary>
    static string Won(string level, string scene, params string[] more)
    {
        Run(level, AfterGo);
        string output = More("send=Main Camera:Parked", "wait=0.8", "load=" + scene, "wait=0.02");
        return output + More(more);
    }

    /// <summary>
    /// Same path as Won, but it sends GhostCarParked, so the scene opens after a loss.
    /// </summary>
    static string Lost(string level, string scene, params string[] more)
    {
        Run(level, AfterGo);
        string output = More("send=Main Camera:GhostCarParked", "wait=0.8", "load=" + scene, "wait=0.02");
        return output + More(more);
    }

    /// <summary>
    /// Loads the level as a step of the current run instead of a fresh Run, and waits only 0.1
    /// without reaching AfterGo. It then loads the scene and presses one button; callers search the
    /// returned text for the scene that press loads.
    /// </summary>
    static string Route(string level, string scene, string button)
    {
        return More(level, "wait=0.1", "load=" + scene, "wait=0.02", "press=" + button, "wait=0.02");
    }

    [Fact]
    public void LevelEndStartsByLevelAndState()
    {
        Run("Level_06", AfterGo);
        // Set after the level starts and before the end scene loads, so Star_1 and Star_2 get
        // gold_le and Star_3 gets blank_le.
        Play.currentLevelStars = 2;
        More("send=Main Camera:Parked", "wait=0.8", "load=LevelEnd", "wait=0.02");
        Assert.Equal("Score: 0", Text("lblOrigScore"));
        Assert.Equal("SCORE 00.00%", Text("txtScore"));
        Assert.Equal(new[] { "gold_le", "gold_le", "blank_le" }, new[] { 1, 2, 3 }.Select(i => Get<tk2dAnimatedSprite>("Star_" + i).clipName));
        Assert.True(Get("NewHS").renderer.enabled);
        Assert.True(Get("i_1").activeSelf);
        Assert.True(Get("Audio_On").renderer.enabled);
        Assert.False(Get<tk2dButton>("Audio_Off").enabled);
        Assert.False(Get("btnToggleAutoRepair").renderer.enabled);

        // A Japanese loss empties and hides txtScore and shows the separate txtLose_ja sprite
        // instead. It also disables btnNext, tints it gray and hides i_1.
        Run("locale=ja", "Level_06", AfterGo);
        More("send=Main Camera:GhostCarParked", "wait=0.8", "load=LevelEnd", "wait=0.02");
        Assert.Equal(string.Empty, Text("txtScore"));
        Assert.False(Get("txtScore").renderer.enabled);
        Assert.True(Get("txtLose_ja").renderer.enabled);
        Assert.True(Get("lblTryAutoRepair").renderer.enabled);
        Assert.False(Get<tk2dButton>("btnNext").enabled);
        Assert.Equal(Color.gray.r, Get<tk2dSprite>("btnNext").color.r);
        Assert.False(Get("i_1").activeSelf);
        // A Run without a locale step shows the loss as the text LEVEL FAILED.
        Lost("Level_06", "LevelEnd");
        Assert.Equal("LEVEL FAILED", Text("txtScore"));
        // In Italian the loss text is shrunk to 0.85 of its width.
        Run("locale=it", "Level_06", AfterGo, "send=Main Camera:GhostCarParked", "wait=0.8", "load=LevelEnd", "wait=0.02");
        Near(0.85f, Get("txtScore").transform.localScale.x);

        // Loading LevelEnd with neither park message sent still shows the German win text and a
        // gold third star.
        Run("locale=de", "Level_03", "wait=0.1", "load=LevelEnd", "wait=0.02");
        Assert.Equal("SUPER!", Text("txtScore"));
        Assert.Equal("gold_le", Get<tk2dAnimatedSprite>("Star_3").clipName);

        // Driving test 502 needs btnStart, and Parked is sent twice. With 3 stars, LevelEnd brings
        // TestObjects to x 0 and shows medal_3, a zero time and the gold line.
        Run("Level_502", "wait=0.1", "press=btnStart");
        Play.currentLevelStars = 3;
        More("send=Main Camera:Parked", "send=Main Camera:Parked", "wait=0.8", "load=LevelEnd", "wait=0.02");
        Assert.Equal(0f, At("TestObjects").x);
        Assert.True(Get("medal_3").renderer.enabled);
        Assert.Equal("00 : 00", Text("lblTimeTakenValue"));
        Assert.Equal("You got GOLD!", Text("lblYouGot"));

        Run("Level_510", "wait=0.1", "load=LevelEnd", "wait=0.02");
        Assert.Equal(0f, At("SPC").x);
        Assert.Equal("Cars Parked: 0", Text("lblCarsParked"));

        // State set between the level and the end scene is read when LevelEnd loads: sound off
        // mutes the camera, and a bought auto repair enables the toggle.
        Run("Level_06", "wait=0.1");
        Game.soundsEnabled = false;
        // The false argument leaves auto repair inactive, giving the autorepair_off clip; the old
        // level end test passes true and gets autorepair-on.
        Game.PurchaseAutoRepair(false);
        Game.RemoveAdsIsPurchased();
        More("load=LevelEnd", "wait=0.02");
        Assert.True(Get("Audio_Off").renderer.enabled);
        Assert.False(Get("Audio_On").renderer.enabled);
        Assert.False(Get(Cam).audio.enabled);
        Assert.True(Get<tk2dButton>("btnToggleAutoRepair").enabled);
        Assert.Equal("autorepair_off", Get<tk2dAnimatedSprite>("btnToggleAutoRepair").clipName);
        // With auto repair bought and ads removed, all three purchase buttons sit past x 50.
        Assert.True(At("btnGetAutoRepair").x > 50);
        Assert.True(At("btnRemoveAdsNewAR").x > 50);
        Assert.True(At("RemoveAds").x > 50);
    }

    [Fact]
    public void LevelEndRoutesNextLevel()
    {
        // Reset first, so earlier scores don't change which levels count as unlocked.
        Reset();
        // After 07, 14, 21 and 28, btnNext goes to driving tests 501 to 504, and after 31 to 505.
        // After 501 it returns to 08, and otherwise it goes to the next number, as 09 to 10.
        string[][] routes = { new[] { "07", "Level_501" }, new[] { "14", "Level_502" }, new[] { "21", "Level_503" }, new[] { "28", "Level_504" }, new[] { "31", "Level_505" }, new[] { "501", "Level_08" }, new[] { "09", "Level_10" } };
        foreach (string[] route in routes) Assert.Contains("[load] " + route[1], Route("Level_" + route[0], "LevelEnd", "btnNext"));
        // In driving school mode, with 503 still locked, btnNext on 502 loads DrivingSchool_ipad
        // and records 503 in TestNotUnlocked.
        Game.isInDrivingSchool = true;
        Assert.Contains("[load] DrivingSchool_ipad", Route("Level_502", "LevelEnd", "btnNext"));
        Assert.Equal(503, Game.TestNotUnlocked);
        // Even a score of 0 with 1 star unlocks 503, so the same press now loads Level_503.
        ScoreManager.SetScoreFor(502, 0f, 1);
        Assert.Contains("[load] Level_503", Route("Level_502", "LevelEnd", "btnNext"));
        Assert.Contains("[load] LevelSelect_Android", Route("Level_03", "LevelEnd", "btnLevelSelect"));
    }

    [Fact]
    public void LevelEndRateUsScreenAndLinks()
    {
        // btnRate brings the Rate Us Screen to x 0 and disables btnFB and btnRetry under it.
        Won("Level_06", "LevelEnd", "press=btnRate");
        Assert.Equal(0f, At("Rate Us Screen").x);
        Assert.False(Get<tk2dButton>("btnFB").enabled);
        Assert.False(Get<tk2dButton>("btnRetry").enabled);
        // Rating writes the store address, sends the screen back to x 6 and re-enables the
        // buttons; btnNext returns because the level was won.
        string output = More("press=btnRateThisApp");
        Assert.Contains("[url] " + GameConstants.ITUNES_URL, output);
        Assert.Equal(6f, At("Rate Us Screen").x);
        Assert.True(Get<tk2dButton>("btnRetry").enabled);
        Assert.True(Get<tk2dButton>("btnNext").enabled);
        // After a loss, closing the screen with btnCloseLoveUs leaves btnNext disabled.
        Lost("Level_06", "LevelEnd", "press=btnRate", "press=btnCloseLoveUs");
        Assert.False(Get<tk2dButton>("btnNext").enabled);
        Assert.Contains("[url] http://www.promo.example/ios_promo/pns/parking-frenzy.html", More("press=btnG2W"));
        // isIpad is set after the scene loaded and still picks the ipad page, so it is read when
        // the button is pressed.
        Game.isIpad = true;
        Assert.Contains("parking-frenzy-ipad.html", More("press=btnG2W"));
        // With the network off, btnG2W and btnRateThisApp alert once each and btnRate not at all.
        // Splitting on the alert gives 3 pieces, so 2 alerts, and no address is written.
        output = More("network=off", "press=btnG2W", "press=btnRate", "press=btnRateThisApp");
        Assert.Equal(2, output.Split("[alert] No Network Available").Length - 1);
        Assert.DoesNotContain("[url]", output);
    }

    [Fact]
    public void LevelEndAudioButtonsSwitchSound()
    {
        // Audio_On and Audio_Off swap Game.soundsEnabled and which button of the pair shows;
        // btnAudio toggles the same setting and shows Off.
        Won("Level_06", "LevelEnd", "press=Audio_On");
        Assert.False(Game.soundsEnabled);
        Assert.True(Get("Audio_Off").renderer.enabled);
        Assert.False(Get<tk2dButton>("Audio_On").enabled);
        More("press=Audio_Off");
        Assert.True(Game.soundsEnabled);
        Assert.True(Get("Audio_On").renderer.enabled);
        More("press=btnAudio");
        Assert.False(Game.soundsEnabled);
        Assert.True(Get("Off").renderer.enabled);
    }

    [Fact]
    public void LevelEndSharesOnFacebookAndTwitter()
    {
        // btnShare and a 0.4 wait slide ShareButtons to local y 0.3; a second press slides them
        // back to -1.
        Won("Level_06", "LevelEnd", "press=btnShare", "wait=0.4");
        Near(0.3f, Local("ShareButtons").y);
        // Each share press sets its own achievement pref to 1 and writes a share address whose
        // feed parameter names the service.
        string output = More("press=btnFB", "press=btnTwitter");
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement_WeLIKE"));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement_ChirpChirp"));
        Assert.Contains("[flurry] Facebook Share", output);
        Assert.Contains("[url] http://s01.appucino.com/appsharer/?appID=com.ralnovan.parkingfrenzy&feed=FB&source=ios", output);
        Assert.Contains("feed=Tweet&source=ios", output);
        More("press=btnShare", "wait=0.4");
        Near(-1f, Local("ShareButtons").y);
    }

    [Fact]
    public void LevelEndAutoRepairScreens()
    {
        // btnGetAutoRepair moves the camera down to y -7, puts CarSample on the first AR Anim node
        // and logs a Get Auto Repair event.
        Won("Level_06", "LevelEnd", "press=btnGetAutoRepair");
        Near(-7f, At(Cam).y);
        Assert.Equal(iTweenPath.GetPath("AR Anim")[0], At("CarSample"));
        Assert.Contains("Get Auto Repair", FlurryAndroid.events);
        More("press=btnToggleAutoRepair");
        Assert.False(Game.AutoRepairActive);

        // After AnimCarCrashed, the smoke shows at 0.02 and is gone by 0.06. By 0.86 the
        // background alpha has reached 0 and CarSample is back at the path start.
        More("place=CarSample:0.5,0,-0.1", "send=Main Camera:AnimCarCrashed", "wait=0.02");
        Assert.True(Get("AnimSmoke").renderer.enabled);
        More("wait=0.04");
        Assert.False(Get("AnimSmoke").renderer.enabled);
        More("wait=0.8");
        Assert.True(Get<tk2dSprite>("AnimBG").color.a <= 0);
        Assert.Equal(iTweenPath.GetPath("AR Anim")[0], At("CarSample"));

        // With the network off, each store button on this screen alerts once.
        Assert.Equal(2, More("network=off", "press=RemoveAdsButton", "press=RestorePurchasesAR").Split("[alert] No Network").Length - 1);
        More("press=CloseAR");
        Near(0f, At(Cam).y);
        // i_1 brings iMSG to the origin, and btnIOK moves it out to (4, 4, -1).
        More("press=i_1");
        Assert.Equal(new Vector3(0, 0, -1), At("iMSG"));
        More("press=btnIOK");
        Assert.Equal(new Vector3(4, 4, -1), At("iMSG"));
        // Once GetAR is pressed with the network on, CloseAR and RemoveAdsButton are disabled.
        More("network=on", "press=btnGetAutoRepair", "press=GetAR");
        Assert.False(Get<tk2dButton>("CloseAR").enabled);
        Assert.False(Get<tk2dButton>("RemoveAdsButton").enabled);

        // With auto repair bought but inactive, the LevelEnd toggle turns it on and switches the
        // clip to autorepair_on.
        Run("Level_06", "wait=0.1");
        Game.PurchaseAutoRepair(false);
        More("load=LevelEnd", "wait=0.02", "press=btnToggleAutoRepair");
        Assert.True(Game.AutoRepairActive);
        Assert.Equal("autorepair_on", Get<tk2dAnimatedSprite>("btnToggleAutoRepair").clipName);
    }

    [Fact]
    public void OldLevelEndStartsByLevel()
    {
        // A win in LE_Old shows NormalPanel, the sound-on sprite, both buy buttons and a white
        // btnNext.
        Won("Level_03", "LE_Old");
        Assert.True(Get("NormalPanel").activeSelf);
        Assert.Equal("sound-on", Sprite("btnSound"));
        Assert.True(Get("btnGetAR").activeSelf);
        Assert.False(Get("btnToggleAR").activeSelf);
        Assert.True(Get("btnRemoveAds").activeSelf);
        Assert.Equal(Color.white.r, Get<tk2dSprite>("btnNext").color.r);

        // A loss clears WinCounter, here from 4 to 0, and grays btnNext.
        LE.WinCounter = 4;
        Lost("Level_03", "LE_Old");
        Assert.Equal(0, LE.WinCounter);
        Assert.Equal(Color.gray.r, Get<tk2dSprite>("btnNext").color.r);

        Run("Level_502", "wait=0.1", "load=LE_Old", "wait=0.02");
        Assert.True(Get("TestPanel").activeSelf);
        // Level_510 with a new high score opens SpcNewHighScorePanel and reflects the sound, auto
        // repair and ads state set before the load.
        Run("Level_510", "wait=0.1");
        Game.isNewHighScore = true;
        Game.Score = 12;
        Game.soundsEnabled = false;
        Game.PurchaseAutoRepair(true);
        Game.RemoveAdsIsPurchased();
        More("load=LE_Old", "wait=0.02");
        Assert.True(Get("SpcNewHighScorePanel").activeSelf);
        Assert.Equal("sound-off", Sprite("btnSound"));
        Assert.False(Get(Cam).audio.enabled);
        Assert.True(Get("btnToggleAR").activeSelf);
        Assert.Equal("autorepair-on", Sprite("btnToggleAR"));
        Assert.False(Get("btnGetAR").activeSelf);
        Assert.False(Get("btnRemoveAds").activeSelf);

        // On Level_25, btnNext is hidden and btnRetry moves to local x 0.45.
        Run("Level_25", "wait=0.1", "load=LE_Old", "wait=0.02");
        Assert.False(Get("btnNext").activeSelf);
        Near(0.45f, Local("btnRetry").x);
    }

    [Fact]
    public void OldLevelEndRoutesNextLevel()
    {
        Reset();
        // Tutorials chain 01, 33, 44, 55 to 02. Unlike LevelEnd, 07 goes to 08 here, while 31
        // still goes to 505 and 501 to 08.
        string[][] routes = { new[] { "01", "Level_33" }, new[] { "33", "Level_44" }, new[] { "44", "Level_55" }, new[] { "55", "Level_02" }, new[] { "07", "Level_08" }, new[] { "14", "Level_15" }, new[] { "31", "Level_505" }, new[] { "501", "Level_08" }, new[] { "12", "Level_13" } };
        foreach (string[] route in routes)
        {
            // Each level is scored before its route, so its next level is unlocked when btnNext is
            // pressed.
            ScoreManager.SetScoreFor(int.Parse(route[0]), 0f, 1);
            Assert.Contains("[load] " + route[1], Route("Level_" + route[0], "LE_Old", "btnNext"));
        }
        // In driving school mode with 502 unlocked, 501 leads to 502. btnRetry reloads the same
        // level, and btnLevelSelect loads the level select.
        Game.isInDrivingSchool = true;
        ScoreManager.SetScoreFor(501, 0f, 1);
        Assert.Contains("[load] Level_502", Route("Level_501", "LE_Old", "btnNext"));
        Assert.Contains("[load] Level_07", Route("Level_07", "LE_Old", "btnRetry"));
        Assert.Contains("[load] LevelSelect_Android", Route("Level_07", "LE_Old", "btnLevelSelect"));
    }

    [Fact]
    public void OldLevelEndShareRateAndMoreGames()
    {
        // LE_Old slides ShareButtons along x (0 shown, -1 hidden), not along y as LevelEnd does.
        Won("Level_03", "LE_Old", "press=btnShare", "wait=0.4");
        Near(0f, Local("ShareButtons").x);
        More("press=btnShare", "wait=0.4");
        Near(-1f, Local("ShareButtons").x);
        // btnRateUs places RateUsIpad at (0, 0.03, 0), and btnCloseRU sends it to x 6.
        More("press=btnRateUs");
        Assert.Equal(new Vector3(0, 0.03f, 0), At("RateUsIpad"));
        More("press=btnCloseRU");
        Assert.Equal(6f, At("RateUsIpad").x);
        Assert.Contains("[url] http://www.ralnovan.com/ios_promo/pns/parking-frenzy.html", More("press=btnMoreGames"));
        // btnMoreGames writes the promo address, or an alert when the network is off.
        Assert.Contains("[alert] No Network Available", More("network=off", "press=btnMoreGames"));
    }
}
