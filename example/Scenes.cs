// The scenes the scripts load, built from the objects and fields the scripts look up by name or are handed in the
// inspector. No scene files and no art: sprites, clips, tweens and paths are blank placeholders.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Picks the builder by scene name: Level_12 calls Level(12), and a name not matched here adds
    /// nothing to the loaded scene.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene.StartsWith("Level_")) Level(int.Parse(scene.Substring(6)));
        else if (scene == "LevelEnd_Android") LevelEndAndroid();
        else if (scene == "Options_Android") OptionsAndroid();
        else if (scene == "LevelEnd") LevelEndIos();
        else if (scene == "LE_Old") LevelEndOld();
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Adds a Renderer, so go.renderer is there for scripts to switch and for Describe to read.
    /// </summary>
    static GameObject Shown(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<Renderer>();
        return go;
    }

    static tk2dSprite Sprite(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        return Shown(name, parent, x, y, z).AddComponent<tk2dSprite>();
    }

    static tk2dAnimatedSprite Anim(string name, GameObject parent, bool loop)
    {
        tk2dAnimatedSprite a = Shown(name, parent).AddComponent<tk2dAnimatedSprite>();
        a.loop = loop;
        return a;
    }

    static tk2dTextMesh Text(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        return Shown(name, parent, x, y).AddComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Makes a sprite object with a tk2dButton that sends message to target; Host's send step
    /// refuses any message already sent this way to that target.
    /// </summary>
    static tk2dButton Button(string name, GameObject parent, GameObject target, string message, float x = 0, float y = 0)
    {
        tk2dButton b = Sprite(name, parent, x, y).gameObject.AddComponent<tk2dButton>();
        b.targetObject = target;
        b.messageName = message;
        return b;
    }

    static GameObject Solid(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Shown(name, parent, x, y, z);
        go.AddComponent<BoxCollider>();
        return go;
    }

    // A placeholder tween: "position" or "scale" and the other iTween values, in pairs.
    static iTweenEvent Tween(GameObject go, string name, float time, params object[] pairs)
    {
        iTweenEvent e = go.AddComponent<iTweenEvent>();
        e.tweenName = name;
        e.values["time"] = time;
        // Pairs are read key then value after time is set, so a pair named time replaces the given
        // time.
        for (int i = 0; i < pairs.Length; i += 2) e.values[(string)pairs[i]] = pairs[i + 1];
        return e;
    }

    static void Tweens(GameObject go, float time, params string[] names)
    {
        // Each named tween targets the object's current local position, so it can be started by
        // name but moves nothing.
        foreach (string name in names) Tween(go, name, time, "position", go.transform.localPosition, "islocal", true);
    }

    /// <summary>
    /// Takes the object and its children out of the scene list, so Engine no longer runs them.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        Engine.ToPrefab(go);
        return go;
    }

    /// <summary>
    /// The camera sits at z -10, tagged MainCamera for Camera.main, with the AudioSource that
    /// Game.CheckSounds switches.
    /// </summary>
    static GameObject Camera()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        return cam;
    }

    /// <summary>
    /// One tween per layout name, added by Tweens to the back and right buttons.
    /// </summary>
    static readonly string[] BackButtonTweens = { "ShowBackButton_3_2", "ShowBackButton_4_3", "ShowBackButton_5_3", "ShowBackButton_16_9_427_240", "ShowBackButton_16_10", "ShowBackButton_128_75_80_47", "ShowBackButton_1024_552" };
}
