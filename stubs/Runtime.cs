// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application, Random, PlayerPrefs, Debug, GUI, WWW.
// The host sets input, screen and network; what the player would see leaves a line on standard output.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every service as settable static state, and held keys last only until Input.EndFrame
    /// clears them.
    /// </summary>
    public enum KeyCode { None, Escape, Space, Return, UpArrow, DownArrow, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RuntimePlatform { Android, IPhonePlayer, WP8Player, WindowsEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeSinceLevelLoad;
        public static float timeScale = 1;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static List<Touch> touches = new List<Touch>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void HoldForOneFrame(KeyCode key) { held.Add(key); }
        internal static void EndFrame() { held.Clear(); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }
        public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void Quit() { Engine.Print("[quit]"); }
        public static void OpenURL(string url) { Engine.Print("[url] " + url); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same sequence unless seed is set, unlike Unity,
        /// which seeds differently on each run.
        /// </summary>
        static System.Random generator = new System.Random(0);
        public static int seed { set { generator = new System.Random(value); } }
        public static float value { get { return (float)generator.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + value * (max - min); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        /// <summary>
        /// Values live only in this dictionary and Save does nothing, unlike Unity, which writes
        /// them to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Print("[error] " + message); }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing and never reports a click, whereas Unity's GUI.Button draws and returns
        /// true when clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }

    // A request with no network behind it: it ends at once, with an error.
    public class WWW
    {
        public string url, text = string.Empty, error = "no network here";
        public WWW(string url) { this.url = url; }
    }
}
