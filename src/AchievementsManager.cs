/*
 * Records each achievement as a PlayerPrefs flag set to 1, which is saved at once and logged; both
 * public methods go through Record.
 */
using UnityEngine;

public static class AchievementsManager
{
    public static bool IsNoAchShowing = true;

    public static void WeLIKE()
    {
        Record("WeLIKE");
    }

    public static void ChirpChirp()
    {
        Record("ChirpChirp");
    }

    static void Record(string achievement)
    {
        PlayerPrefs.SetInt("Achievement_" + achievement, 1);
        PlayerPrefs.Save();
        Debug.Log("Achievement: " + achievement);
    }
}
