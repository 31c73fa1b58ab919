// The level's jobs: start and HUD, opening pan, ghost coming in and 3-2-1-Go, the ghost's drive, and Play's
// drive, crash, park, lose and pause.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static World;

public class LevelTests
{
    [Fact]
    public void LevelStartSetsHudByLevelLocaleAspectAndHand()
    {
        // At 960x640 in German, Level_03 uses car 3, the PERFEKT label and Music_1. Its camera
        // bounds start at x -0.15 with width 1.61, and the default slider sits at x -1.14.
        Run("screen=960x640", "locale=de", "Level_03", "wait=0.1");
        Assert.Equal(3, Play.LevelNum);
        Assert.Equal(3, Play.g_CurrentCarNumber);
        Assert.Equal("PERFEKT", Text("lblStatus"));
        Assert.False(Get("health_1_OFF").renderer.enabled);
        Assert.Equal("Sound_on", Sprite("Audio"));
        Assert.Equal("HUD", Get("PauseMenu").transform.parent.name);
        Assert.Equal(Get(Cam), Get<tk2dButton>("Retry").targetObject);
        Assert.Equal("Music_1", Get(Cam).audio.clip.name);
        Play play = Get<Play>(Cam);
        Near(-0.15f, play.CamBounds.x);
        Near(1.61f, play.CamBounds.width);
        Near(-1.14f, Local("Slider").x);

        // Left-handed at 1024x768, the slider moves to x 1.05 and the timer to -0.85, and the
        // bounds widen to 1.62. With no locale step, the label is English.
        Reset();
        Game.RightHanded = false;
        More("screen=1024x768", "Level_04", "wait=0.1");
        play = Get<Play>(Cam);
        Near(1.62f, play.CamBounds.width);
        Near(1.05f, Local("Slider").x);
        Near(-0.85f, Local("timer").x);
        Assert.Equal("Music_2", Get(Cam).audio.clip.name);
        Assert.Equal("PERFECT", Text("lblStatus"));
    }

    [Fact]
    public void OpeningPanGlidesFromSlotToCar()
    {
        // During the opening pan, Play is disabled, the camera starts at (1.3, 0) and YouPopup has
        // zero scale. By 1.7 s the camera is on CarStart, Play is enabled and the popup is full
        // size.
        Run("Level_03", "wait=0.5");
        Play play = Get<Play>(Cam);
        Assert.False(play.enabled);
        Near(1.3f, At(Cam).x);
        Near(0f, At(Cam).y);
        Assert.Equal(Vector3.zero, Get("YouPopup").transform.localScale);
        More("wait=1.2");
        Assert.True(play.enabled);
        Near(Scenes.CarStart.x, At(Cam).x);
        Near(Scenes.CarStart.y, At(Cam).y);
        Assert.Equal(Vector3.one, Get("YouPopup").transform.localScale);

        // Level_02 shows ArrowPopup and sets ArrowPopupShown; btnArrowOK closes it, after which
        // the countdown finishes and the timer label fills.
        Run("Level_02", "wait=1.5");
        Assert.True(Game.ArrowPopupShown);
        Assert.True(Get("ArrowPopup").activeSelf);
        More("press=btnArrowOK", AfterGo);
        Assert.False(Get("ArrowPopup").activeSelf);
        Assert.True(Play.g_Go321Done);
        Assert.NotEqual(string.Empty, Text("lblTimer"));
    }

    [Fact]
    public void GhostComesInThenCountsDownToGo()
    {
        // The ghost drives in while Boundaries are off. Once it reaches CarStart at about 3 s,
        // Boundaries turn on and the 3 shows; Go is done by 5 s, with the OK click time past 4.
        Run("Level_03", "wait=2");
        Assert.False(Get("Boundaries").activeSelf);
        Assert.True(At("GhostCar").x < Scenes.CarStart.x - 0.1f);
        More("wait=1");
        Near(Scenes.CarStart.x, At("GhostCar").x);
        Assert.True(Get("Boundaries").activeSelf);
        Assert.True(Get("3").renderer.enabled);
        Assert.False(Play.g_Go321Done);
        More("wait=2");
        Assert.True(Play.g_Go321Done);
        Assert.True(Play.getOkClickTime > 4f);
        Assert.False(Get("321Go").activeSelf);
        Assert.NotEqual(Scenes.CarStart.x + 0.1f, At("GhostEngineFront").x);

        // Retry replays no countdown: 4 s later Go is done, yet the 3 event has played 0 times.
        More("press=btnPause", "press=Retry", "wait=4");
        Assert.True(Play.g_Go321Done);
        Assert.Equal(0, Get<iTweenEvent>("3").timesPlayed);
    }

    [Fact]
    public void GhostDrivesItsPathPartsInOrder()
    {
        Run("Level_03", "wait=5");
        CarAI ai = Get<CarAI>("GhostCar");
        // The ghost splits a 10 s drive over Part0 to Part2 by path length. With lengths 2, 3 and
        // 5, part 0 gets 10 × 2 / 10 = 2 s.
        iTweenPath[] parts = (iTweenPath[])Field(ai, "m_parts");
        float[] times = (float[])Field(ai, "partTimes");
        Assert.Equal(new[] { "Part0", "Part1", "Part2" }, System.Array.ConvertAll(parts, p => p.name));
        float[] lengths = System.Array.ConvertAll(parts, p => iTween.PathLength(p.nodes.ToArray()));
        Near(10f * lengths[0] / (lengths[0] + lengths[1] + lengths[2]), times[0]);
        Near(0.06f, Local("Direction").x);
        Vector3 before = At("GhostEngineFront");
        More("wait=1");
        Assert.True(Vector3.Distance(before, At("GhostEngineFront")) > 0.01f);
        Assert.NotEqual(0f, Get("AI_LeftWheel").transform.localEulerAngles.z);

        // A Wall hit spawns smoke, moves Direction to -0.1 and doubles part 1's time: with the
        // lengths above, 2 × 10 × 3 / 10 = 6 s. The back engine then moves.
        More("send=AICar:OnCollisionEnter:Wall");
        Assert.NotNull(Get("Smoke(Clone)"));
        Assert.Equal(Near2(-0.1f), Near2(Local("Direction").x));
        Assert.Equal(2 * 10f * lengths[1] / (lengths[0] + lengths[1] + lengths[2]), times[1], 3);
        Vector3 back = At("GhostEngineBack");
        More("wait=0.5");
        Assert.NotEqual(back, At("GhostEngineBack"));

        // Setting g_CarParked hides GhostEngineBack within 0.1 s.
        CarAI.g_CarParked = true;
        More("wait=0.1");
        Assert.False(Get("GhostEngineBack").activeSelf);
    }

    /// <summary>
    /// Rounds to two places, so small drift still compares equal, as -0.0996 becomes -0.1.
    /// </summary>
    static float Near2(float f) { return (float)System.Math.Round(f, 2); }

    [Fact]
    public void SliderDrivesTimerCountsCameraFollowsArrowPoints()
    {
        // Slider height sets Play.vel: 0.375 gives 700, -0.2 gives -450 and 0.05 a speed under
        // 100. The running timer reads mm:ss and has left 00:00.
        Run("Level_03", AfterGo, "place=SliderButton:0,0.375", "wait=2");
        Assert.Equal(700f, Play.vel);
        Assert.Equal(100f, At("You").x);
        Assert.Matches(new Regex(@"^\d\d:\d\d$"), Text("lblTimer"));
        Assert.NotEqual("00:00", Text("lblTimer"));
        More("place=SliderButton:0,-0.2", "wait=2");
        Assert.Equal(-450f, Play.vel);
        More("place=SliderButton:0,0.05", "wait=1");
        Assert.True(System.Math.Abs(Play.vel) < 100);

        // With the car at (-0.5, -1.2) the camera sits at (0, -1.2) and the arrow's z is 0. At
        // (1.2, -0.2) the camera x is 1.2 and z is 10, and at (3, 0.5) the camera stops at (1.46,
        // 0.09).
        More("place=Car:-0.5,-1.2", "wait=0.4");
        Near(0f, At(Cam).x);
        Near(-1.2f, At(Cam).y);
        Assert.Equal(0f, Local("DirectionArrow").z);
        Vector3 toSlot = (Scenes.SlotPosition - At("Car")).normalized;
        Near(toSlot.x, Get("ArrowContainer").transform.forward.x);
        Near(toSlot.y, Get("ArrowContainer").transform.forward.y);
        More("place=Car:1.2,-0.2", "wait=0.4");
        Near(1.2f, At(Cam).x);
        Assert.Equal(10f, Local("DirectionArrow").z);
        More("place=Car:3,0.5", "wait=0.4");
        Near(1.46f, At(Cam).x);
        Near(0.09f, At(Cam).y);
    }

    [Fact]
    public void CrashesTakeHealthUntilTheCarIsWrecked()
    {
        // The first hit drops Health to 2 and shows Player_2. A hit 0.2 s later and a
        // Collided:true hit take nothing, but one 0.8 s later brings Player_3.
        Run("Level_03", AfterGo, "place=SliderButton:0,0.375", "wait=0.5", "send=Main Camera:Collided:false");
        Assert.Equal(2, Play.Health);
        Assert.Equal("Player_2", Sprite("Car"));
        Assert.True(Get("health_1_OFF").renderer.enabled);
        Assert.True(Get<tk2dAnimatedSprite>("health_1_ON_Anim").isPlaying);
        More("wait=0.2", "send=Main Camera:Collided:false");
        Assert.Equal(2, Play.Health);
        More("wait=0.8", "send=Main Camera:Collided:true");
        Assert.Equal(2, Play.Health);
        More("wait=0.8", "send=Main Camera:Collided:false");
        Assert.Equal("Player_3", Sprite("Car"));
        // With AutoRepairActive, the hit that empties Health does not wreck. One more hit without
        // it wrecks the car, shows YouLosePopup and loads the end 1.1 s later.
        Game.AutoRepairActive = true;
        More("wait=0.8", "send=Main Camera:Collided:false");
        Assert.Equal(0, Play.Health);
        Assert.False(Game.isWrecked);

        Game.AutoRepairActive = false;
        string output = More("wait=0.8", "send=Main Camera:Collided:false", "wait=0.8");
        Assert.True(Game.isWrecked);
        Assert.True(Get("YouLosePopup").activeSelf);
        output += More("wait=1.1");
        Assert.Contains("[load] LevelEnd_Android", output);
    }

    [Fact]
    public void ParkingWinsTheLevel()
    {
        // Parking takes the player's time from the OK click, within 0.03, and the ghost's from
        // ACTUAL_TIME_TAKEN[1][0]. It stops the slot animation and unlocks level 4, while the end
        // scene and an interstitial come only after another 0.72 s.
        string output = Run("Level_03", AfterGo, "send=Main Camera:Parked");
        Near(Time.timeSinceLevelLoad - Play.getOkClickTime, Play.g_PlayerCarTime, 0.03f);
        Assert.Equal(CarAI.ACTUAL_TIME_TAKEN[1][0], Play.g_AICarTime);
        // The 0 prefix holds for times under 10 s; for example, 7 s reads 07:.
        Assert.StartsWith("0" + (int)Play.g_PlayerCarTime + ":", Text("lblTimer"));
        Assert.False(Get<tk2dAnimatedSprite>("ParkingSlotAnim").isPlaying);
        Assert.True(ScoreManager.IsLevelUnlocked(4));
        Assert.DoesNotContain("[load] LevelEnd_Android", output);
        output = More("wait=0.72");
        Assert.Contains("[ad] interstitial", output);
        Assert.Contains("[load] LevelEnd_Android", output);
        Assert.False(Game.isWrecked);
    }

    [Fact]
    public void GhostParkingFirstLosesTheLevel()
    {
        // If the ghost parks first, the level is lost and level 4 stays locked; a ghost park after
        // the player's own park does not wreck.
        string output = Run("Level_03", AfterGo, "send=Main Camera:GhostCarParked", "wait=0.8");
        Assert.True(Game.isWrecked);
        Assert.True(Get("YouLosePopup").activeSelf);
        Assert.False(ScoreManager.IsLevelUnlocked(4));
        output += More("wait=1.1");
        Assert.Contains("[load] LevelEnd_Android", output);

        Run("Level_03", AfterGo, "send=Main Camera:Parked", "send=Main Camera:GhostCarParked");
        Assert.False(Game.isWrecked);
    }

    [Fact]
    public void PauseMenuPausesResumesAndLeaves()
    {
        // Pausing shows the menu, enables its input blocker, stops time and freezes the ghost.
        Run("Level_03", AfterGo, "press=btnPause", "wait=0.4");
        GameObject menu = Get("PauseMenu");
        Assert.True(menu.renderer.enabled);
        Assert.True(menu.transform.Find("BlockInput").collider.enabled);
        Assert.Equal(Vector3.zero, menu.transform.Find("IconBase").localPosition);
        Assert.Equal(0f, Time.timeScale);
        Vector3 ghost = At("GhostEngineFront");
        More("wait=0.5");
        Assert.Equal(ghost, At("GhostEngineFront"));

        // Audio mutes the camera and sets the Sound_off sprite; the Audio message also shows Off.
        More("press=Audio");
        Assert.False(Game.soundsEnabled);
        Assert.Equal("Sound_off", Sprite("Audio"));
        Assert.False(Get(Cam).audio.enabled);
        More("send=Main Camera:Audio");
        Assert.True(Get("Off").renderer.enabled);

        // Play restores time and moves IconBase up to (0, 5, 0).
        More("press=Play", "wait=0.4");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.isGamePause);
        Assert.Equal(new Vector3(0, 5, 0), menu.transform.Find("IconBase").localPosition);

        // The first Escape pauses. The second asks for Quit Confirmation and quits on Yes.
        string output = More("key=Escape");
        Assert.True(Game.isGamePause);
        output = More("key=Escape", "answer=Yes");
        Assert.Contains("[alert] Quit Confirmation", output);
        Assert.Contains("[quit]", output);

        // Retry reloads Level_03 with time running and g_isGo321Shown set.
        output = More("press=Retry", "wait=0.02");
        Assert.Contains("[load] Level_03", output);
        Assert.True(Play.g_isGo321Shown);
        Assert.Equal(1f, Time.timeScale);
        output = More("wait=0.1", "press=btnPause", "press=LevelSelect", "wait=0.02");
        Assert.Contains("[load] LevelSelect_Android", output);

        // An app pause silences the camera's audio and pauses the game, and resume restores volume
        // 0.8.
        Run("Level_03", AfterGo, "app=pause");
        Assert.Equal(0f, Get(Cam).audio.volume);
        Assert.True(Game.isGamePause);
        More("app=resume");
        Near(0.8f, Get(Cam).audio.volume);
    }
}
