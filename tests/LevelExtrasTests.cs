// Tutorials, driving tests, squished men, the ghost's sensor, the quit key and the other ghost drivers.
using UnityEngine;
using Xunit;
using static World;

public class LevelExtrasTests
{
    [Fact]
    public void TutorialsShowTheirPopupsAndLeadIntoLevelTwo()
    {
        // After 1.1 s, Level_01 is a tutorial showing SlideToMoveForward. Holding SliderButton up
        // for 1 s swaps that popup for LetGoToStopCar.
        Run("Level_01", "wait=1.1");
        Assert.True(Play.m_IsTutorial);
        Assert.True(Get("SlideToMoveForward").activeSelf);
        Assert.Equal(100f, At("Slider").x);
        Near(100.777f, Local("timer").y);
        More("place=SliderButton:0,0.375", "wait=1");
        Assert.True(Get("LetGoToStopCar").activeSelf);
        Assert.False(Get("SlideToMoveForward").activeSelf);
        // Audio disables the Music object's source, and Parked then shows WellDonePopup.
        More("press=Audio");
        Assert.False(Get("Music").audio.enabled);
        More("send=Main Camera:Parked");
        Assert.True(Get("WellDonePopup").activeSelf);
        Assert.False(Get("LetGoToStopCar").activeSelf);
        // Play after each tutorial park loads the next step of the chain: Level_33, then Level_44,
        // then Level_02.
        string output = More("wait=1", "press=Play", "wait=0.1");
        Assert.Contains("[load] Level_33", output);
        Assert.True(Get("RememberToLetGoTo").activeSelf);
        output = More("send=Main Camera:Parked", "wait=1", "press=Play", "wait=1.1");
        Assert.Contains("[load] Level_44", output);
        Assert.True(Get("TurnRightAndAccelerate").activeSelf);
        Assert.Equal(100f, At("SteeringWheel").x);
        output = More("send=Main Camera:Parked", "wait=1", "press=Play", "wait=0.02");
        Assert.Contains("[load] Level_02", output);

        // Parking Level_44 unlocks level 2 and counts one win.
        Run("Level_44", "wait=0.1", "send=Main Camera:Parked", "wait=0.8");
        Assert.True(ScoreManager.IsLevelUnlocked(2));
        Assert.Equal(1, LE.winCount);

        // Leaving a tutorial through the pause menu removes the Music object.
        Run("Level_33", "wait=0.1", "press=btnPause", "press=LevelSelect", "wait=0.02");
        Assert.Null(Get("Music"));

        // Level_55 is not flagged as a tutorial, yet it still shows TurnLeftAndAccelerate.
        Run("Level_55", "wait=0.1");
        Assert.False(Play.m_IsTutorial);
        Assert.True(Get("TurnLeftAndAccelerate").activeSelf);
    }

    [Fact]
    public void DrivingTestsWaitForStartAndCountTheirParks()
    {
        // A driving test holds timeScale at 0 and btnPause at local x 100 until btnStart, which
        // also removes StartPopup.
        Run("Level_502", "wait=1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(100f, Local("btnPause").x);
        // The first Parked does not finish 502: isCarParked stays false and PR_1 rises to y 5
        // after 0.4. Only the second Parked loads the end and unlocks the next level.
        More("press=btnStart", "send=Main Camera:Parked");
        Assert.Equal(1f, Time.timeScale);
        Near(1.17f, Local("btnPause").x);
        Assert.Null(Get("StartPopup"));
        Near(1.78f, Local("ParkingSlotAnim").x);
        Assert.False(Game.isCarParked);
        More("wait=0.4");
        Assert.Equal(5f, Local("PR_1").y);
        Assert.Contains("[load] LevelEnd_Android", More("send=Main Camera:Parked", "wait=0.8"));
        Assert.True(Game.isCarParked);
        Assert.True(ScoreManager.isNextLevelUnlocked(502));

        // Level_507 needs three parks: two raise PR_2 but leave the next level locked.
        Run("Level_507", "wait=0.1", "press=btnStart", "send=Main Camera:Parked", "send=Main Camera:Parked", "wait=0.4");
        Assert.Equal(5f, Local("PR_2").y);
        Assert.False(ScoreManager.isNextLevelUnlocked(507));
        More("send=Main Camera:Parked", "wait=0.8");
        Assert.True(ScoreManager.isNextLevelUnlocked(507));

        // 15 of Level_510's PS spaces are taken by ParkedCar_ objects. For each of three parks,
        // the space 0.01 behind ParkingSlotAnim on z must be a free one, and lblCarsParked counts
        // 01 to 03.
        Run("Level_510", "wait=0.1", "press=btnStart", "wait=0.1");
        Assert.Equal(15, System.Array.FindAll(Engine.SceneObjects(), o => o.name.StartsWith("ParkedCar_")).Length);
        GameObject[] spaces = GameObject.FindGameObjectsWithTag("PS");
        Assert.Equal(15, System.Array.FindAll(spaces, s => s.GetComponent<ParkingSpace>().isPC).Length);
        for (int park = 1; park <= 3; park++)
        {
            GameObject under = System.Array.Find(spaces, s => Vector3.Distance(s.transform.position + new Vector3(0, 0, -0.01f), At("ParkingSlotAnim")) < 0.001f);
            Assert.False(under.GetComponent<ParkingSpace>().isPC);
            More("send=Main Camera:Parked");
            Assert.Equal("0" + park, Text("lblCarsParked"));
        }
    }

    [Fact]
    public void SquishedMenAreCountedAndHeard()
    {
        // Each ManSquished adds one to the ManKilled pref; over two events both Squish_1 and
        // Squish_2 are heard. With sounds off the count still rises, but no sound line is written.
        string output = Run("Level_03", "wait=0.1", "send=Main Camera:ManSquished", "send=Main Camera:ManSquished");
        Assert.Equal(2, PlayerPrefs.GetInt("ManKilled"));
        Assert.Contains("[sound] Squish_2", output);
        Assert.Contains("[sound] Squish_1", output);
        Game.soundsEnabled = false;
        output = More("send=Main Camera:ManSquished");
        Assert.Equal(3, PlayerPrefs.GetInt("ManKilled"));
        Assert.DoesNotContain("[sound]", output);
    }

    [Fact]
    public void SensorPassesHitsAndTriggersToTheGhost()
    {
        // A Bound hit leaves the ghost unchanged, while a Wall hit switches its sprite to Opp_2
        // and spawns Smoke(Clone). Leaving trigger Level_1 puts the ghost at z -0.55, and leaving
        // Level_2 puts it at z -0.05.
        Run("Level_03", AfterGo, "send=AICar:OnCollisionEnter:Bound");
        Assert.NotEqual("Opp_2", Sprite("AICar"));
        Assert.Null(Get("Smoke(Clone)"));
        More("send=AICar:OnCollisionEnter:Wall");
        Assert.Equal("Opp_2", Sprite("AICar"));
        Assert.NotNull(Get("Smoke(Clone)"));
        More("send=AICar:OnTriggerExit:Level_1");
        Near(-0.55f, At("GhostCar").z);
        More("send=AICar:OnTriggerExit:Level_2");
        Near(-0.05f, At("GhostCar").z);
    }

    [Fact]
    public void InterruptHandlerOutlivesLoadsAndQuitsOnEscape()
    {
        // After Level_04 loads over Level_03, exactly one InterruptHandler exists, and Escape
        // writes a quit.
        Run("Level_03", "wait=0.1", "load=Level_04", "wait=0.1");
        Assert.Single(System.Array.FindAll(Engine.SceneObjects(), o => o.name == "InterruptHandler"));
        Assert.Equal(4, Play.LevelNum);
        Assert.Contains("[quit]", More("key=Escape"));
    }

    [Theory]
    [InlineData("CarAIInterpol", "Level_03")]
    [InlineData("CarAINew", "Level_03")]
    [InlineData("CarAIItween", "Level_02")]
    [InlineData("CarAI___", "Level_05")]
    public void OtherGhostDriversSteerTheirWheelsToThePath(string driver, string level)
    {
        // Only on Level_03 does the ghost start at CarStart; elsewhere it starts more than 0.5 to
        // the left. Within 6 s it reaches CarStart with its wheel moving.
        Run("ghost=" + driver, level, "wait=0.1");
        Transform wheel = Get("AI_LeftWheel").transform;
        Vector3 first = At("GhostCar");
        More("wait=6");
        if (level == "Level_03") Near(Scenes.CarStart.x, first.x);
        else Assert.True(first.x < Scenes.CarStart.x - 0.5f);
        Near(Scenes.CarStart.x, At("GhostCar").x);
        Assert.NotEqual(Vector3.zero, wheel.rigidbody.velocity);

        // A Wall hit zeroes the wheel's angle and velocity; Pause keeps it still, and Resume lets
        // it move again.
        More("send=GhostCar:OnCollisionEnter:Wall");
        Assert.Equal(0f, wheel.localEulerAngles.z);
        Assert.Equal(Vector3.zero, wheel.rigidbody.velocity);
        More("send=GhostCar:Pause", "wait=0.5");
        Assert.Equal(Vector3.zero, wheel.rigidbody.velocity);
        More("send=GhostCar:Resume", "wait=1.5");
        Assert.NotEqual(Vector3.zero, wheel.rigidbody.velocity);
        // Placed off its path, the ghost turns its wheel, and leaving trigger Level_1 lowers it
        // below z -0.5.
        More("place=GhostCar:0.1,-1.1", "wait=0.5");
        Assert.NotEqual(0f, wheel.localEulerAngles.z);
        More("send=GhostCar:OnTriggerExit:Level_1");
        Assert.True(At("GhostCar").z < -0.5f);

        // After stopAI, the wheel stays still even 1.5 s past a Wall hit.
        More("send=GhostCar:stopAI", "send=GhostCar:OnCollisionEnter:Wall", "wait=1.5");
        Assert.Equal(Vector3.zero, wheel.rigidbody.velocity);
    }
}
