/*
 * Loads a scene by name through Application.LoadLevel, adding nothing else.
 */
using UnityEngine;

public static class Loader
{
    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }
}
