// The Level_NN scene: camera with Play, HUD, popups, the player's car, the ghost car and its paths, the slot.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static readonly Vector3 CarStart = new Vector3(0.2f, -1.0f, -0.1f);
    public static readonly Vector3 SlotPosition = new Vector3(1.3f, 0f, 0f);

    /// <summary>
    /// Builds the whole scene for one level number. Levels 1, 33 and 44 count as tutorials: they
    /// get a Music object and skip the InitialPanCam opening pan.
    /// </summary>
    static void Level(int level)
    {
        bool tutorial = level == 1 || level == 33 || level == 44;
        // Cycles the player's car through 1..5. Level 1 gives 1, level 5 gives 5, level 6 gives 1
        // and level 7 gives 1 + 6 % 5 = 2.
        int carNumber = 1 + (level - 1) % 5;

        GameObject cam = Camera();
        cam.AddComponent<HUDFPS>();
        Play play = cam.AddComponent<Play>();

        GameObject go321 = Obj("321Go", cam, 0, 0, 1);
        go321.AddComponent<Go321>();
        string[] counts = { "3", "2", "1", "Go" };
        string[] done = { "On3Done", "On2Done", "On1Done", "OnGoDone" };
        // counts and done are paired by index. Each digit's "show" tween scales it up in 0.5 s and
        // then calls the matching On…Done on go321.
        for (int i = 0; i < 4; i++) Tween(Shown(counts[i], go321), "show", 0.5f, "scale", Vector3.one, "oncomplete", done[i], "oncompletetarget", go321);

        GameObject hud = Obj("HUD", cam, 0, 0, 2);
        Text("lblTimer", Obj("timer", hud, -1f, 0.777f));
        GameObject slider = Obj("Slider", hud, -1.1f, -0.45f);
        play.sliderButton = Obj("SliderButton", slider).transform;
        Sprite("SteeringWheel", Obj("Turning", hud, 0.8f, -0.5f));
        GameObject meter = Obj("DamageMeter", hud, 0.75f, 0.777f);
        for (int i = 1; i <= 3; i++)
        {
            Shown("health_" + i + "_OFF", meter);
            // Each of the three damage pips has an OFF sprite that is always shown and an ON
            // animation whose renderer starts hidden.
            Anim("health_" + i + "_ON_Anim", meter, true).renderer.enabled = false;
        }
        Obj("Marker", meter);
        Text("lblStatus", hud);
        Text("lblStatus_ja", hud);
        Text("lblStatus_zh-hans", hud);
        Button("btnPause", hud, cam, "Pause", 1.25f, 0.777f);
        Shown("DirectionArrow", Obj("ArrowContainer", hud, 0, 0.78f));
        Text("lblCarsParked", Obj("ParkedCarsPanel", hud, 0, 0.91f));

        GameObject popups = Obj("Popups", cam, 0, 0, 1);
        foreach (string name in new[] { "SlideToMoveForward", "LetGoToStopCar", "RememberToLetGoTo", "TurnRightAndAccelerate", "TurnLeftAndAccelerate", "WreckTheCar", "ArrowPopup" })
        {
            // Every popup starts inactive. ArrowPopup must stay in this list, because the Find
            // below returns null without it and .gameObject then throws.
            Shown(name, popups).SetActive(false);
        }
        Button("btnArrowOK", popups.transform.Find("ArrowPopup").gameObject, cam, "ArrowOK");
        GameObject you = Shown("YouPopup", cam, -0.3f, 0.3f);
        Tween(you, "Show", 0.3f, "scale", Vector3.one);
        Tween(you, "Hide", 0.3f, "scale", Vector3.zero);
        // The ghost popup follows the player's car number, so the level shows one of
        // GhostPopup_1..5.
        GameObject ghostPopup = Shown("GhostPopup_" + carNumber, cam, 0.3f, 0.3f);
        Tween(ghostPopup, "Hide", 0.3f, "scale", Vector3.zero);

        GameObject wellDone = Shown("WellDonePopup", cam, 0, 0, 1);
        Tween(Button("Play", wellDone, cam, "NextLevel").gameObject, "Hide", 0.3f, "scale", Vector3.zero);
        Tween(Shown("txtSprite", wellDone), "Hide", 0.3f, "scale", Vector3.zero);
        // The popup is built while active so its children and tweens exist, then it is hidden.
        // Play keeps the reference.
        wellDone.SetActive(false);
        play.wellDonePopup = wellDone;
        GameObject lose = Shown("YouLosePopup", cam, 0, 0, 1);
        // Marked to play automatically. When the 1 s scale-up ends, OnYouLostComplete is called on
        // the camera.
        Tween(lose, "Show", 1f, "scale", Vector3.one, "oncomplete", "OnYouLostComplete", "oncompletetarget", cam).playAutomatically = true;
        lose.SetActive(false);
        play.youLose = lose;

        // Levels above 500 get a start popup wired to StartTest and two PR labels whose Hide tween
        // slides them up to local y = 5.
        if (level > 500)
        {
            Button("btnStart", Shown("StartPopup", cam, 0, 0, 1), cam, "StartTest");
            Tween(Shown("PR_1", hud, -0.5f, 0.6f), "Hide", 0.3f, "position", new Vector3(-0.5f, 5f, 0), "islocal", true);
            Tween(Shown("PR_2", hud, -0.3f, 0.6f), "Hide", 0.3f, "position", new Vector3(-0.3f, 5f, 0), "islocal", true);
        }

        play.PausePrefab = PauseMenu(cam).transform;
        play.ShadesPrefab = Prefab(Shown("Shades")).transform;
        play.SfxManager = Prefab(Obj("SfxManager"));
        play._Music_1 = new AudioClip("Music_1");
        play._Music_2 = new AudioClip("Music_2");
        play._Music_3 = new AudioClip("Music_3");
        play.manSquishSounds = new[] { new AudioClip("Squish_1"), new AudioClip("Squish_2") };
        play.parkedCars = new[] { Prefab(Solid("ParkedCar_A")).transform, Prefab(Solid("ParkedCar_B")).transform };

        // Both labels sit 0.2 above their car. GhostText uses the same 0.8 left offset as the
        // ghost car.
        Shown("You", null, CarStart.x, CarStart.y + 0.2f);
        Shown("GhostText", null, CarStart.x - 0.8f, CarStart.y + 0.2f);
        PlayerCar(carNumber);
        GhostCar(level);

        Obj("Boundaries").AddComponent<BoxCollider>();
        Shown("ParkingSlot", null, SlotPosition.x, SlotPosition.y, SlotPosition.z);
        tk2dAnimatedSprite slot = Anim("ParkingSlotAnim", null, true);
        // Sits 0.01 lower in z than the ParkingSlot sprite, so the two never share a depth.
        slot.transform.localPosition = SlotPosition + new Vector3(0, 0, -0.01f);
        slot.Play();
        if (!tutorial) Obj("ForCamera").AddComponent<InitialPanCam>();
        Shown("Level_Part_1");
        Shown("Level_Part_2");
        Solid("Level_1", null, 0.5f, -0.5f);
        Solid("Level_2", null, 1.0f, -0.5f);
        Solid("Wall", null, 0.6f, 0.4f);
        Solid("Bound", null, -0.5f, 0.5f).tag = "Bound";
        if (tutorial)
        {
            Obj("Music").AddComponent<AudioSource>().gameObject.AddComponent<Music>();
        }
        if (level == 9)
        {
            for (int i = 0; i < 3; i++) Solid("Cone_" + i, null, 0.4f + 0.2f * i, -0.7f).tag = "Cone";
        }
        if (level == 510)
        {
            // Two rows of 12 spaces, with x running from -0.2 to 2.0 in steps of 0.2. i = 13 gives
            // x = 0.0, y = 0.2.
            for (int i = 0; i < 24; i++) Solid("Space_" + i, null, -0.2f + 0.2f * (i % 12), i < 12 ? -0.2f : 0.2f).AddComponent<ParkingSpace>().tag = "PS";
        }
        // Adds a handler only when the scene has none, so at most one exists.
        if (GameObject.Find("InterruptHandler") == null)
        {
            Obj("InterruptHandler").AddComponent<InterruptHandler>();
        }
    }

    /// <summary>
    /// The pause menu's tweens ignore the time scale, so they still run while the game is paused.
    /// The icons and title wait at local y = 5 until shown.
    /// </summary>
    static GameObject PauseMenu(GameObject cam)
    {
        GameObject menu = Shown("PauseMenuPrefab");
        menu.renderer.enabled = false;
        GameObject icons = Obj("IconBase", menu, 0, 5);
        Tween(icons, "ShowIconBase_3_2", 0.3f, "position", Vector3.zero, "islocal", true, "ignoretimescale", true);
        Tween(icons, "HideIconBase_3_2", 0.3f, "position", new Vector3(0, 5, 0), "islocal", true, "ignoretimescale", true);
        Button("LevelSelect", icons, null, "LevelSelect", -0.6f);
        Button("Play", icons, null, "Resume", -0.2f);
        Button("Retry", icons, null, "Retry", 0.2f);
        Shown("Off", Button("Audio", icons, null, "Sound", 0.6f).gameObject).renderer.enabled = false;
        Obj("BlockInput", menu).AddComponent<BoxCollider>().enabled = false;
        GameObject text = Shown("textGamePause", menu, 0, 5);
        Tween(text, "ShowTxtGamePause_3_2", 0.3f, "position", new Vector3(0, 0.5f, 0), "islocal", true, "ignoretimescale", true);
        Tween(text, "HideTxtGamePause_3_2", 0.3f, "position", new Vector3(0, 5, 0), "islocal", true, "ignoretimescale", true);
        return Prefab(menu);
    }

    static void PlayerCar(int carNumber)
    {
        GameObject car = Solid("Car", null, CarStart.x, CarStart.y, CarStart.z);
        car.AddComponent<tk2dSprite>().Collection = new tk2dSpriteCollectionData("PlayerCar_" + carNumber);
        car.AddComponent<Rigidbody>();
        GameObject wheels = Obj("Wheels", car);
        Solid("LeftWheel", wheels);
        Solid("RightWheel", wheels);
        Solid("Rear_Left", wheels, -0.1f, 0.06f);
        Solid("Rear_Right", wheels, -0.1f, -0.06f);
        GameObject points = Obj("ParkingPoints", car);
        foreach (string p in new[] { "Point_FL", "Point_FR", "Point_RL", "Point_RR" }) Obj(p, points);
    }

    // The ghost's two test paths, each in parts named by their order (made out of order) and kind.
    static readonly Vector3[][][] GhostPaths =
    {
        new[] { new[] { new Vector3(0.2f, -1f), new Vector3(0.6f, -0.9f), new Vector3(1.0f, -0.6f) },
                new[] { new Vector3(1.0f, -0.6f), new Vector3(0.8f, -0.35f), new Vector3(0.9f, -0.1f) },
                new[] { new Vector3(0.9f, -0.1f), new Vector3(1.1f, 0f), new Vector3(1.3f, 0f) } },
        new[] { new[] { new Vector3(0.2f, -1f), new Vector3(0.9f, -1f), new Vector3(1.3f, -0.5f) },
                new[] { new Vector3(1.3f, -0.5f), new Vector3(1.3f, -0.2f), new Vector3(1.3f, 0f) } },
    };
    /// <summary>
    /// GhostPartKinds[p][i] names part i of path p. Its lengths (3 and 2) must match GhostPaths[p],
    /// or the loop below goes out of range.
    /// </summary>
    static readonly string[][] GhostPartKinds = { new[] { "Forward", "Reverse", "ForwardCrash" }, new[] { "Forward", "ReverseCrash" } };

    static void GhostCar(int level)
    {
        // Starts 0.8 left of the player's car and 0.05 lower in z.
        GameObject ghost = Solid("GhostCar", null, CarStart.x - 0.8f, CarStart.y, CarStart.z - 0.05f);
        ghost.AddComponent<Rigidbody>();
        ghost.AddComponent<tk2dSprite>();
        CarAI ai = ghost.AddComponent<CarAI>();
        // CarAI runs only when Host.Ghost names it. Any other name gets its driver added by
        // reflection at the end.
        ai.enabled = Host.Ghost == "CarAI";
        ai.m_AICar = Solid("AICar", ghost);
        ai.m_AICar.AddComponent<tk2dSprite>();
        ai.m_AICar.AddComponent<CarSensor>();
        ai.m_GhostEngineFront = EngineObject(ghost, "GhostEngineFront", 0.1f);
        ai.m_GhostEngineBack = EngineObject(ghost, "GhostEngineBack", -0.1f);
        GameObject wheels = Obj("WheelContainer", ghost);
        foreach (string w in new[] { "AI_LeftWheel", "AI_RightWheel", "AI_Rear_Left", "AI_Rear_Right" })
        {
            // Same wheel layout as the player's car: Rear gives x -0.1, Left gives y 0.06.
            GameObject wheel = Solid(w, wheels, w.Contains("Rear") ? -0.1f : 0.1f, w.Contains("Left") ? 0.06f : -0.06f);
            wheel.AddComponent<Rigidbody>();
            wheel.AddComponent<tk2dSprite>();
        }
        Obj("Direction", ghost, 0.06f);
        ai.m_SmokePrefab = Prefab(Shown("Smoke"));
        ai.m_paths = new List<GameObject>();
        List<iTweenPath> whole = new List<iTweenPath>();
        for (int p = 0; p < GhostPaths.Length; p++)
        {
            GameObject path = Obj("Path_" + p);
            ai.m_paths.Add(path);
            // Parts are added last to first, so the child order runs opposite to the index in each
            // name.
            for (int i = GhostPaths[p].Length - 1; i >= 0; i--)
            {
                iTweenPath part = Obj("Part" + i, path).AddComponent<iTweenPath>();
                part.pathName = GhostPartKinds[p][i];
                part.nodes = new List<Vector3>(GhostPaths[p][i]);
            }
            // The CarAI driver uses only the per-part paths, so the joined paths are built only
            // for other drivers.
            if (Host.Ghost == "CarAI") continue;
            iTweenPath all = Obj("GhostPath_" + p).AddComponent<iTweenPath>();
            all.pathName = "Ghost " + p;
            // Each part begins at the previous part's end, so the joined path repeats every join.
            // Path 0 has 9 nodes, with (1.0, -0.6) and (0.9, -0.1) each appearing twice.
            foreach (Vector3[] part in GhostPaths[p]) all.nodes.AddRange(part);
            whole.Add(all);
        }
        if (Host.Ghost != "CarAI")
        {
            // Host.Ghost must name a Component type in the ParkingBattles assembly. Otherwise
            // Type.GetType gives null and MakeGenericMethod throws.
            Component driver = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(System.Type.GetType(Host.Ghost + ", ParkingBattles")).Invoke(ghost, null);
            // The driver needs a public field m_paths that can hold a List<iTweenPath>. If it
            // lacks one, GetField gives null and this line throws.
            driver.GetType().GetField("m_paths").SetValue(driver, whole);
        }
    }

    static GameObject EngineObject(GameObject ghost, string name, float x)
    {
        GameObject engine = Solid(name, ghost, x);
        // Each engine steers by a child transform named after it plus "Look".
        engine.AddComponent<GhostEngine>()._direction = Obj(name + "Look", engine).transform;
        return engine;
    }
}
