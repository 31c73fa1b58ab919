// The rules of the game's own classes that the jobs rest on: best scores and unlocking, the network check,
// no ads once they are removed, and no purchase through the start's steps.
using UnityEngine;
using Xunit;
using static World;

public class RuleTests
{
    /// <summary>
    /// After Reset, levels 1 and 501 are open and 6 is locked. A score of 80 on level 5 unlocks 6
    /// and counts as a new high score.
    /// </summary>
    [Fact]
    public void ScoresKeepTheBestAndUnlockTheNextLevel()
    {
        Reset();
        Assert.True(ScoreManager.IsLevelUnlocked(1));
        Assert.True(ScoreManager.IsLevelUnlocked(501));
        Assert.False(ScoreManager.IsLevelUnlocked(6));
        Assert.False(ScoreManager.isNextLevelUnlocked(5));
        ScoreManager.SetScoreFor(5, 80f, 2);
        Assert.True(Game.isNewHighScore);
        Assert.True(ScoreManager.IsLevelUnlocked(6));
        Assert.True(ScoreManager.isNextLevelUnlocked(5));
        // A lower 60 becomes Game.Score, but the Score_5 pref stays 80; a later 90 beats it and is
        // stored.
        ScoreManager.SetScoreFor(5, 60f, 1);
        Assert.False(Game.isNewHighScore);
        Assert.Equal(60f, Game.Score);
        Assert.Equal(80f, PlayerPrefs.GetFloat("Score_5"));
        ScoreManager.SetScoreFor(5, 90f, 3);
        Assert.True(Game.isNewHighScore);
        Assert.Equal(90f, PlayerPrefs.GetFloat("Score_5"));
    }

    [Fact]
    public void NoNetworkAlertsOnlyWhenAsked()
    {
        // CheckForNetwork writes its alert only when passed true. With the network back it returns
        // true and adds no second line.
        Run("network=off");
        Assert.False(Game.CheckForNetwork(false));
        Assert.Empty(Engine.Output);
        Assert.False(Game.CheckForNetwork(true));
        Assert.StartsWith("[alert] No Network Available", Engine.Output[0]);
        More("network=on");
        Assert.True(Game.CheckForNetwork(true));
        Assert.Single(Engine.Output);
    }

    [Fact]
    public void NoAdsOnceTheyAreRemoved()
    {
        // A won level shows an interstitial and a banner. After RemoveAdsIsPurchased neither
        // appears, though the end scene still loads.
        string output = Run("Level_03", AfterGo, "send=Main Camera:Parked", "wait=0.74");
        Assert.Contains("[ad] interstitial", output);
        Assert.Contains("[ad] banner parking_battles_banner", output);
        Assert.False(Game.IsRemoveAdsPurchased);

        Reset();
        Game.RemoveAdsIsPurchased();
        output = More("Level_03", AfterGo, "send=Main Camera:Parked", "wait=0.74");
        Assert.Contains("[load] LevelEnd_Android", output);
        Assert.DoesNotContain("[ad] interstitial", output);
        Assert.DoesNotContain("[ad] banner parking_battles_banner", output);
    }

    [Fact]
    public void StepsPassNoPurchaseGate()
    {
        // The receipt messages, the toggle message and a press on the hidden toggle are all
        // refused or ignored, and every purchase flag stays false.
        string output = Run("Level_23", "wait=0.1", "load=LevelEnd", "wait=0.02", "send=Main Camera:ReceiptValidatedFor:com.ralnovan.parkingfrenzy2.autorepair",
            "send=Main Camera:ReceiptValidatedFor:com.ralnovan.parkingfrenzy2.removeads", "send=Main Camera:ToggleAutoRepair", "press=btnRate", "press=btnCloseLoveUs", "press=btnToggleAutoRepair");
        Assert.Contains("[send] Main Camera:ToggleAutoRepair refused", output);
        Assert.Contains("[press] btnToggleAutoRepair is not shown", output);
        Assert.False(Game.AutoRepairPurchased || Game.AutoRepairActive || Game.IsRemoveAdsPurchased);
    }
}
