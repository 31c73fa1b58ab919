/*
 * Stores each level's best score and stars in PlayerPrefs under per-level keys and derives
 * unlocking from them: a level opens once the level before it has any saved score.
 */
using UnityEngine;

public static class ScoreManager
{
    static string Key(int level)
    {
        return "Score_" + level;
    }

    // keeps the best score of each level
    public static void SetScoreFor(int level, float score, int stars)
    {
        Game.isNewHighScore = !PlayerPrefs.HasKey(Key(level)) || score > PlayerPrefs.GetFloat(Key(level));
        if (Game.isNewHighScore)
        {
            PlayerPrefs.SetFloat(Key(level), score);
            PlayerPrefs.SetInt("Stars_" + level, stars);
            PlayerPrefs.Save();
        }
        Game.Score = score;
    }

    public static bool IsLevelUnlocked(int level)
    {
        // Levels 1 and 501 are always open; level 502, for example, needs a Score_501 key.
        return level == 1 || level == 501 || PlayerPrefs.HasKey(Key(level - 1));
    }

    public static bool isNextLevelUnlocked(int level)
    {
        return PlayerPrefs.HasKey(Key(level));
    }
}
