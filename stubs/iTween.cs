// Stand-in for the iTween plug-in: iTween's path math, iTweenPath (named node lists) and iTweenEvent (tweens
// set up in the inspector). A tween sets its end values after its time, then sends its oncomplete message.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps paths and tweens as plain data. iTweenPath registers itself by name when enabled, and
/// iTweenEvent waits out delay plus time in a coroutine before it applies its end values.
/// </summary>
public static class iTween
{
    // A Catmull-Rom spline through the nodes, its ends extended: 0 is the first node, 1 the last.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int n = path.Length;
        if (n == 1) return path[0];
        Vector3[] p = new Vector3[n + 2];
        System.Array.Copy(path, 0, p, 1, n);
        p[0] = path[0] + (path[0] - path[1]);
        p[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
        int sections = n - 1;
        percent = Mathf.Clamp(percent, 0, 1);
        int i = System.Math.Min((int)(percent * sections), sections - 1);
        float u = percent * sections - i;
        Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    public static float PathLength(Vector3[] path)
    {
        float length = 0;
        int steps = path.Length * 20;
        Vector3 previous = PointOnPath(path, 0);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 point = PointOnPath(path, (float)i / steps);
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        return length;
    }
}

public class iTweenPath : MonoBehaviour
{
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();
    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable() { paths[pathName] = this; }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        return paths.TryGetValue(requestedName, out path) ? path.nodes.ToArray() : null;
    }

    public static void ClearAll() { paths.Clear(); }

    internal override Component Clone()
    {
        iTweenPath copy = (iTweenPath)base.Clone();
        copy.nodes = new List<Vector3>(nodes);
        return copy;
    }
}

public class iTweenEvent : MonoBehaviour
{
    public string tweenName = string.Empty;
    public string type = "MoveTo";
    public bool playAutomatically;
    public Dictionary<string, object> values = new Dictionary<string, object>();
    public int timesPlayed;

    public static iTweenEvent GetEvent(GameObject obj, string tweenName)
    {
        foreach (Component c in obj.components)
        {
            iTweenEvent e = c as iTweenEvent;
            if (e != null && e.tweenName == tweenName) return e;
        }
        throw new System.ArgumentException("No tween named " + tweenName + " on " + obj.name);
    }

    void Start()
    {
        if (playAutomatically) Play();
    }

    public void Play()
    {
        timesPlayed++;
        StartCoroutine(Run());
    }

    T Value<T>(string key, T fallback)
    {
        object v;
        return values.TryGetValue(key, out v) ? (T)v : fallback;
    }

    IEnumerator Run()
    {
        float wait = Value("delay", 0f) + Value("time", 1f), elapsed = 0;
        bool realTime = Value("ignoretimescale", false);
        while (elapsed < wait - 1e-4f)
        {
            yield return null;
            elapsed += realTime ? Engine.FrameTime : Time.deltaTime;
        }
        bool local = Value("islocal", false);
        // Only position, scale and path are applied, and type is never read. A RotateTo or other
        // kind therefore changes nothing but still sends oncomplete, unlike iTween, which picks
        // the tween by its type.
        if (values.ContainsKey("position"))
        {
            if (local) transform.localPosition = (Vector3)values["position"];
            else transform.position = (Vector3)values["position"];
        }
        if (values.ContainsKey("scale")) transform.localScale = (Vector3)values["scale"];
        if (values.ContainsKey("path"))
        {
            Vector3[] path = iTweenPath.GetPath((string)values["path"]);
            if (path != null) transform.position = path[path.Length - 1];
        }
        string message = Value("oncomplete", string.Empty);
        if (message.Length > 0)
        {
            GameObject target = Value<GameObject>("oncompletetarget", null) ?? gameObject;
            if (values.ContainsKey("oncompleteparams")) target.SendMessage(message, values["oncompleteparams"]);
            else target.SendMessage(message);
        }
    }

    internal override Component Clone()
    {
        iTweenEvent copy = (iTweenEvent)base.Clone();
        copy.values = new Dictionary<string, object>(values);
        return copy;
    }
}
