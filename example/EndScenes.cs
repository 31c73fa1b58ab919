using UnityEngine;

public static partial class Scenes
{
    static void LevelEndAndroid() { }
    static void OptionsAndroid() { }
    static void LevelEndIos() { }
    static void LevelEndOld() { }
}
