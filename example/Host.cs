// The host: applies the settings, loads the scene and carries out the steps, as the player and the person would.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public static string Ghost = "CarAI";

    /// <summary>
    /// Sets Scenes.Build as the scene builder before anything loads, then takes the arguments in
    /// order: one without '=' loads that scene, and any other is split at its first '=' into a
    /// step, so send=a:b=c gives key send and value a:b=c.
    /// </summary>
    public static void Run(params string[] args)
    {
        Engine.SceneBuilder = Scenes.Build;
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq < 0) { Engine.LoadScene(arg); continue; }
            Step(arg.Substring(0, eq), arg.Substring(eq + 1));
        }
    }

    /// <summary>
    /// Uses the invariant culture, so 0.5 parses the same on any machine locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// An active object from GameObject.Find wins; otherwise the first scene object of that name,
    /// active or not, is used, and with neither it throws.
    /// </summary>
    static GameObject Object(string name)
    {
        GameObject go = GameObject.Find(name);
        foreach (GameObject inactive in Engine.SceneObjects())
        {
            if (go == null && inactive.name == name) go = inactive;
        }
        if (go == null) throw new ArgumentException("no active object named " + name);
        return go;
    }

    public static void Step(string key, string value)
    {
        string[] parts = value.Split(':');
        switch (key)
        {
            case "screen":
                string[] wh = value.Split('x');
                Screen.width = int.Parse(wh[0]);
                Screen.height = int.Parse(wh[1]);
                break;
            case "locale": Intro.Locale = value; break;
            // Only the exact value off means no network; anything else counts as a local network.
            case "network": Application.internetReachability = value == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "ghost": Ghost = value; break;
            case "wait": Engine.Run(F(value)); break;
            case "load": Engine.LoadScene(value); break;
            case "press":
                tk2dButton button = Object(value).GetComponent<tk2dButton>();
                // A refused press is printed, saying disabled when the button still shows and not
                // shown otherwise; one frame runs in both cases.
                if (!button.Press()) Engine.Print("[press] " + value + (button.Shown ? " is disabled" : " is not shown"));
                Engine.Frame();
                break;
            case "key":
                // The value must be a KeyCode name, e.g. key=Escape, and the key is held for one
                // frame.
                Input.HoldForOneFrame((KeyCode)Enum.Parse(typeof(KeyCode), value));
                Engine.Frame();
                break;
            case "place":
                string[] xyz = parts[1].Split(',');
                Transform t = Object(parts[0]).transform;
                // place=Car:1,2 keeps the current z; place=Car:1,2,3 sets it to 3.
                t.localPosition = new Vector3(F(xyz[0]), F(xyz[1]), xyz.Length > 2 ? F(xyz[2]) : t.localPosition.z);
                break;
            case "send":
                GameObject target = Object(parts[0]);
                // send=Car:OnHit:Wall passes Wall through Argument; with two parts the message
                // goes without an argument, and a refused one is only printed.
                if (Refused(target, parts[1])) Engine.Print("[send] " + value + " refused");
                else if (parts.Length > 2) target.SendMessage(parts[1], Argument(target, parts[1], parts[2]));
                else target.SendMessage(parts[1]);
                break;
            case "answer": EtceteraAndroidManager.Answer(value); break;
            case "app": Engine.ApplicationPause(value == "pause"); break;
            case "show": Engine.Print(Describe(Object(value))); break;
            default: throw new ArgumentException("unknown step " + key);
        }
    }

    // A button's message is pressed, so that its gate holds; the store's receipt comes from the store alone.
    static bool Refused(GameObject target, string message)
    {
        // ReceiptValidatedFor is always refused; any other message is refused only when some scene
        // button, active or not, sends that message to that target.
        if (message == "ReceiptValidatedFor") return true;
        foreach (GameObject go in Engine.SceneObjects())
        {
            tk2dButton button = go.GetComponent<tk2dButton>();
            if (button != null && button.targetObject == target && button.messageName == message) return true;
        }
        return false;
    }

    // The argument as the receiving method takes it: a named object becomes the Collision or Collider.
    static object Argument(GameObject target, string method, string arg)
    {
        // The first method with this name and one parameter, public or not, on any behaviour of
        // the target decides the conversion; when none matches, the string goes as it is.
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != method || m.GetParameters().Length != 1) continue;
                Type type = m.GetParameters()[0].ParameterType;
                // Here the argument names another scene object, and that object's collider is what
                // is passed.
                if (type == typeof(Collision)) return new Collision(Object(arg).collider);
                if (type == typeof(Collider)) return Object(arg).collider;
                if (type == typeof(string)) return arg;
                // Other types use Convert.ChangeType, e.g. "2.5" into a float; text that doesn't
                // convert throws.
                return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
        }
        return arg;
    }

    /// <summary>
    /// Builds one [show] line: name, activity and transform first, then only the parts the object
    /// has, each appended in a fixed order.
    /// </summary>
    public static string Describe(GameObject go)
    {
        Transform t = go.transform;
        string s = string.Format("[show] {0}: active={1} local={2} world={3} euler={4} scale={5}", go.name, go.activeInHierarchy, t.localPosition, t.position, t.localEulerAngles, t.localScale);
        if (go.renderer != null) s += " renderer=" + go.renderer.enabled;
        tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
        if (text != null) s += " text=\"" + text.committedText + "\"";
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        if (sprite != null) s += " sprite=" + sprite.CurrentSpriteName + " color=" + sprite.color;
        tk2dAnimatedSprite anim = sprite as tk2dAnimatedSprite;
        if (anim != null) s += " clip=" + anim.clipName + (anim.isPlaying ? " playing" : " stopped");
        tk2dButton button = go.GetComponent<tk2dButton>();
        if (button != null) s += " button=" + (button.enabled ? "enabled" : "disabled");
        // Volume is printed with two decimals, e.g. 0.50; the clip name only when a clip is set.
        if (go.audio != null) s += " audio=" + go.audio.enabled + " volume=" + go.audio.volume.ToString("F2", CultureInfo.InvariantCulture) + (go.audio.clip ? " clip=" + go.audio.clip.name : string.Empty);
        if (go.rigidbody != null) s += " velocity=" + go.rigidbody.velocity;
        return s;
    }
}
