/*
 * Runs one level of a top-down car parking game from the object that follows the player's car.
 * Awake reads the level number from the scene name and marks levels 1, 33 and 44 as tutorials.
 * Start then finds the HUD objects, starts music, builds the localized damage labels and lays out
 * controls for the detected aspect ratio. It also sets up level-specific popups or random parked
 * cars. FixedUpdate turns the slider into the static speed vel and runs the race timer against the
 * AI car, while LateUpdate keeps the camera on the car inside CamBounds. Messages from other
 * objects (Collided, Parked, GhostCarParked and the pause, retry and sound buttons) change the
 * shared static state and end the level through FinishLevel and GotoLevelEnd.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class Play : MonoBehaviour
{
    public GameObject SfxManager;
    private const float MaxSpeed = 1.0f;
    /// <summary>
    /// Damage state shared across scenes because it is static, so Start and RecoverCar set it back
    /// to 3. Elsewhere 3 - HP is used as a damage count: 0 for an intact car up to 3 for a wrecked
    /// one.
    /// </summary>
    private static int HP = 3;    //health points
    /// <summary>
    /// Gives other classes read and write access to HP with no range check, so a caller can store
    /// values outside 0..3.
    /// </summary>
    public static int Health      //Property
    {
        get { return HP; }
        set { HP = value; }
    }
    #region Fade Health Variables
    /// <summary>
    /// The three OFF sprites and three ON animations of the damage meter. damageMeterAnim lights
    /// the pair for the current damage count, and resetDamageMeter hides only the ON animations.
    /// </summary>
    private GameObject health1off;
    private GameObject health2off;
    private GameObject health3off;
    private GameObject health_1_ON_anim;
    private GameObject health_2_ON_anim;
    private GameObject health_3_ON_anim;
    #endregion

    /// <summary>
    /// Holds the SmoothDamp velocity between PanCamNew calls, because SmoothDamp needs the previous
    /// frame's velocity to ease smoothly.
    /// </summary>
    Vector2 panvelocity = Vector2.zero;

    Transform myTransform;
    Transform carTransform;

    /// <summary>
    /// Counts fixed steps modulo 16, so the arrow distance check in FixedUpdate runs only on every
    /// 16th step.
    /// </summary>
    int perfCounter = 0;

    /// <summary>
    /// Not used as a normal rectangle: x is the camera's minimum x, width its maximum x, y its
    /// minimum y and height its maximum y (see PanCam). The values are set per aspect ratio, and
    /// levels 11 and 13 lower y.
    /// </summary>
    public Rect CamBounds;
    public static float MAX_STEER_ANGLE = Mathf.PI / 3;
    tk2dTextMesh lblTimer;
    public static int btnPauseCount = 0;
    GameObject car;
    private float speed = 0;
    static float sliderVal = 0.65f;
    private bool IsHit = false;
    private bool isFocussedDueToPopup = false;
    public Transform[] L10AICARS;
    public Texture2D bg;
    public GameObject m_StartingCameraAnimTarget = null;
    /// <summary>
    /// Seconds since okClickTime for the player and for the AI car, rounded to two decimals.
    /// UpdateTimer shows them and other classes can read them.
    /// </summary>
    public static float g_PlayerCarTime = 0f;
    public static float g_AICarTime = 0f;
    private float remainingTime;
   
    public Transform[] parkedCars;
    public Transform prefabParkSlot;
    public static bool isLeftTouched = false;
    public static bool isRightTouched = false;
    public static bool isUpTouched = false;
    public static bool isDownTouched = false;

    Quaternion oldRotation;
    public static float turn;
    RaycastHit hit;
    bool isTurning = false;
    float stStartTime = 0;
    GameObject upGLow, downGlow, leftGlow, rightGlow;
    /// <summary>
    /// Signed car speed shared with other classes through this static. AccelerateStuff keeps it
    /// between -450 (full reverse) and 700 (full forward), and collisions decay it.
    /// </summary>
    public static float vel;

    public Transform sliderButton;
    private bool isParked = false;
    public Transform ShadesPrefab;
    public Transform PausePrefab;

    private bool isYouVisible = true;

    #region Aspect ratio
    /// <summary>
    /// Each name is a width_height ratio. detectAspectRatio picks one, and both
    /// setCamBoundsAccordingToAspectRatio and RepositionUI switch on it.
    /// </summary>
    private enum Aspect
    {
        _3_2,
        _16_10,
        _16_9,
        _4_3,
        _80_47,
        _5_3,
        _128_75,
        _427_240,
        _1024_552
    }

    #endregion
    /// <summary>
    /// Parsed in Awake from the digits after the first '_' of the scene name, so "Level_33" gives
    /// 33.
    /// </summary>
    private static int levelNum;

    GameObject parkingslot, arrow, arrowContainer;

    String lastDialogEvent = string.Empty;
    Transform BGCubes;

    /// <summary>
    /// Time.timeSinceLevelLoad at the moment the player dismissed the start popup or countdown. The
    /// race timer subtracts it so the time counts from that moment.
    /// </summary>
    private static float okClickTime;
    public AudioClip[] manSquishSounds;
    int manSquishCounter = 0;

    public static int currentLevelStars = 0;

    int carsParked = 0;
    /// <summary>
    /// Filled only for level 510 with every slot that has no parked car. Parked picks the next
    /// target from it.
    /// </summary>
    private List<GameObject> slotsToPark = null;
    public AudioClip _Music_1;
    public AudioClip _Music_2;
    public AudioClip _Music_3;
    
    PopupManager popups;
    public static int g_CurrentCarNumber = 1;

    tk2dSprite stsprite;
    public bool isStationary = true;

    GameObject steeringWheel;
    Vector2 delta = new Vector2(0f, 0f);
    Vector2 steeringStartPoint;
    /// <summary>
    /// Steering wheel angle in degrees, shared statically. SteeringStuff sets isLeftTouched when it
    /// is positive and isRightTouched when it is negative.
    /// </summary>
    public static float zRot = 0;
    float originalAngle = 0;

    GameObject you;

    /// <summary>
    /// Maps a locale code to four status words indexed by damage count 3 - HP. The empty key is the
    /// default language, and a locale missing from the map makes the lookup throw
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<string, IList<string>> states;

    GameObject statusLabel;
    bool isINTLoaded;
    /// <summary>
    /// Local x positions for the damage marker; Start places it at the first entry.
    /// </summary>
    float[] markerPos = new float[] { 0.75f, 1.14f, 1.47f, 1.82f };

    /// <summary>
    /// Cleared once the player or the AI car parks, or when FinishLevel runs, so that FixedUpdate
    /// stops overwriting the final times.
    /// </summary>
    bool m_TimerRunning = true;
    public static float timeTaken = 0f;
    bool isLevelOver = false;
    public static float tempScore = 0f;
    public static Vector3 origPos;
    public static bool m_IsTutorial = false;

    GameObject timer, slider, turning, steering_Wheel, damageMeter,pauseMenu,pause_Button,Arrow,ghostText;

    public Music music;
    public static bool g_Go321Done;
    public static bool g_isGo321Shown;
    public static bool g_IsReversing;
    Vector3 newArrowPos = Vector3.zero;
    /// <summary>
    /// Computed once from the screen size when the component is created, so later resolution
    /// changes do not update it.
    /// </summary>
    Rect sliderPos = new Rect(Screen.width / 2f - Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 6f);
    Rect labelPos = new Rect(Screen.width / 2f - Screen.width / 4f, Screen.height / 4f + Screen.height / 16f, Screen.width / 2f, Screen.height / 6f);

    #region iPhone5 stuff
    Aspect m_CurrentAspectRatio;
    #endregion
    public static int LevelNum
    {
        get { return levelNum; }
    }
    public static float getOkClickTime
    {
        get
        {
            return okClickTime;
        }
    }

    public static void setOkClickTime(float _t)
    {
        okClickTime = _t;
    }
    public float Speed
    {
        get
        {
            return speed;
        }
    }
    /// <summary>
    /// Checks every ratio in turn without stopping, so when two ratios both fall within tolerance
    /// the later check wins. For example, an exact 16:9 screen (1.7778) differs from 427/240
    /// (1.7792) by only 0.0014 and ends up as _427_240. If nothing matches, the field keeps its
    /// default enum value _3_2.
    /// </summary>
    void detectAspectRatio()
    {
        if (isAspectRatio(3, 2))
        {
            m_CurrentAspectRatio = Aspect._3_2;
        }
        if (isAspectRatio(4, 3))
        {
            m_CurrentAspectRatio = Aspect._4_3;
        }
        if (isAspectRatio(16, 9))
        {
            m_CurrentAspectRatio = Aspect._16_9;
        }
        if (isAspectRatio(16, 10))
        {
            m_CurrentAspectRatio = Aspect._16_10;
        }
        if (isAspectRatio(80, 47))
        {
            m_CurrentAspectRatio = Aspect._80_47;
        }
        if (isAspectRatio(5, 3))
        {
            m_CurrentAspectRatio = Aspect._5_3;
        }
        if (isAspectRatio(128, 75))
        {
            m_CurrentAspectRatio = Aspect._128_75;
        }
        if (isAspectRatio(427, 240))
        {
            m_CurrentAspectRatio = Aspect._427_240;
        }
        if (isAspectRatio(1024, 552))
        {
            m_CurrentAspectRatio = Aspect._1024_552;
        }
        Debug.Log("m_CurrentAspectRatio: " + m_CurrentAspectRatio);
    }

    /// <summary>
    /// (W - aspect*H)/H equals W/H - aspect, so this accepts any camera aspect within 0.01 of the
    /// ratio. For example, 3:2 accepts aspects from 1.49 to 1.51.
    /// </summary>
    bool isAspectRatio(int W, int H)
    {
        if (Mathf.Abs((W - (Camera.main.aspect * H)) / H) <= 0.01f)
            return true;
        else return false;
    }

    /// <summary>
    /// Every case uses the same vertical range (-1.29 to 0.09) and changes only the horizontal
    /// travel. Wider screens see more of the level, so they get a narrower x range: 0.1..1.364 for
    /// 16:9 against -0.15..1.61 for 3:2.
    /// </summary>
    void setCamBoundsAccordingToAspectRatio()
    {
        switch (m_CurrentAspectRatio)
        {
            case Aspect._3_2:
                CamBounds.x = -0.15f; CamBounds.y = -1.29f; CamBounds.width = 1.61f; CamBounds.height = 0.09f;
                break;
			
            case Aspect._16_10:
                CamBounds.x = -0.06f; CamBounds.y = -1.29f; CamBounds.width = 1.52f; CamBounds.height = 0.09f;
                break;
            case Aspect._16_9:
                CamBounds.x = 0.1f; CamBounds.y = -1.29f; CamBounds.width = 1.364f; CamBounds.height = 0.09f;
                break; 
            case Aspect._4_3:
                CamBounds.x = -0.15f; CamBounds.y = -1.29f; CamBounds.width = 1.62f; CamBounds.height = 0.09f;
                break;
            case Aspect._80_47:
                CamBounds.x = 0.03f; CamBounds.y = -1.29f; CamBounds.width = 1.43f; CamBounds.height = 0.09f;
                break;
            case Aspect._5_3:
                CamBounds.x = 0f; CamBounds.y = -1.29f; CamBounds.width = 1.46f; CamBounds.height = 0.09f;
                break;
            case Aspect._128_75:
                CamBounds.x = 0.035f; CamBounds.y = -1.29f; CamBounds.width = 1.426f; CamBounds.height = 0.09f;
                break;
            case Aspect._427_240:
                CamBounds.x = 0.1f; CamBounds.y = -1.29f; CamBounds.width = 1.36f; CamBounds.height = 0.09f;
                break;
            case Aspect._1024_552:
                CamBounds.x = 0.17f; CamBounds.y = -1.29f; CamBounds.width = 1.29f; CamBounds.height = 0.09f;
                break;
        }
    }
    /// <summary>
    /// Debug overlay that shows the camera aspect as a button label when Game.showAspectRaio is
    /// set.
    /// </summary>
    void OnGUI() {
		
        if ( Game.showAspectRaio ) {            
            GUI.Button(new Rect(Screen.width/2 - 50, Screen.height/2 - 50, 100, 100),""+ Camera.main.aspect);
        }
    }

    /// <summary>
    /// Awake runs before any Start, so tutorial status, level number and car number are ready
    /// before Start and other scripts read them.
    /// </summary>
    void Awake()
    {        
        showingWellDonePopup = false;

		
        g_AICarTime = 0f;
        g_PlayerCarTime = 0f;
        m_IsTutorial = false;
        // If the scene name has no '_', IndexOf returns -1 and the whole name is parsed, which
        // Convert.ToInt32 rejects with a FormatException.
        levelNum = Convert.ToInt32(Application.loadedLevelName.Substring(Application.loadedLevelName.IndexOf('_') + 1));

        // These three levels form the tutorial chain that NextLevel walks through: 1, then 33,
        // then 44.
        if (levelNum == 1 || levelNum == 33 || levelNum == 44)
        {
            m_IsTutorial = true;
        }

        if (!m_IsTutorial)
        {
            Instantiate(SfxManager);
        }

        // The checks run in order, so a collection name containing several of the digits 1 to 5
        // ends up with the highest of them. With no such digit, the static keeps its previous
        // value, which starts at 1.
        string collectionName = GameObject.Find("Car").GetComponent<tk2dSprite>().Collection.name;
        if (collectionName.Contains("1")) { g_CurrentCarNumber = 1; }
        if (collectionName.Contains("2")) { g_CurrentCarNumber = 2; }
        if (collectionName.Contains("3")) { g_CurrentCarNumber = 3; }
        if (collectionName.Contains("4")) { g_CurrentCarNumber = 4; }
        if (collectionName.Contains("5")) { g_CurrentCarNumber = 5; }
    }

    void BlinkAccelerator()
	{
        // Started by name so that AccelerateStuff and SteeringStuff can stop it with
        // StopCoroutine("BlinkObject") once the player uses the control.
        StartCoroutine("BlinkObject", "Slider");
    }

	/// <summary>
	/// Hides the object three times for 0.5 s each, 1 s apart, by moving it to world (100,100,100).
	/// It then restores the local position saved in the static origPos.
	/// </summary>
	IEnumerator BlinkObject(string objName = null)
	{
        GameObject obj = GameObject.Find(objName);
        origPos = obj.transform.localPosition;
		yield return new WaitForSeconds(1f);
        obj.transform.position = new Vector3(100, 100, 100);
		yield return new WaitForSeconds(0.5f);
        obj.transform.localPosition = origPos;
		yield return new WaitForSeconds(1f);
        obj.transform.position = new Vector3(100, 100, 100);
		yield return new WaitForSeconds(0.5f);
        obj.transform.localPosition = origPos;
		yield return new WaitForSeconds(1f);
        obj.transform.position = new Vector3(100, 100, 100);
		yield return new WaitForSeconds(0.5f);
        obj.transform.localPosition = origPos;
		yield return new WaitForSeconds(0f);
	}

	void BlinkSteering()
	{
        StartCoroutine("BlinkObject", "SteeringWheel");
    }

    /// <summary>
    /// The order of steps matters here: detectAspectRatio must run before RepositionUI, car,
    /// carTransform and myTransform must be set before PanCam, and popups must be created before
    /// the level switch uses it.
    /// </summary>
    void Start()
    {
        Game.isGamePause = false;
        Game.g_FromOptions = false;

        timer = GameObject.Find("timer");
        slider = GameObject.Find("Slider");
        turning = GameObject.Find("Turning");
        damageMeter = GameObject.Find("DamageMeter");
        pauseMenu = GameObject.Find("pauseMenu");
        pause_Button = GameObject.Find("btnPause");
        Arrow = GameObject.Find("ArrowContainer");
        ghostText = GameObject.Find("GhostText");
        health1off = GameObject.Find("health_1_OFF");
        health2off = GameObject.Find("health_2_OFF");
        health3off = GameObject.Find("health_3_OFF");
        health_1_ON_anim = GameObject.Find("health_1_ON_Anim");
        health_2_ON_anim = GameObject.Find("health_2_ON_Anim");
        health_3_ON_anim = GameObject.Find("health_3_ON_Anim");
		
        // Hides all damage OFF sprites for a fresh car; damageMeterAnim turns them on one at a
        // time.
        health1off.renderer.enabled = false;
        health2off.renderer.enabled = false;
        health3off.renderer.enabled = false;

        detectAspectRatio();

        MoPubAndroid.hideBanner(true);
        Debug.Log("#BELROFEN_Android :: Fetching n Showing Ads");

        okClickTime = 0f;

        // All tutorial levels report as level 1. Other levels use a two-digit number, so level 7
        // reports "Start Level 07".
        if (m_IsTutorial) {
            FlurryAndroid.logEvent("Start Level 1");
        } else {
            FlurryAndroid.logEvent(string.Format("Start Level {0:00}", LevelNum));
        }

        if (m_IsTutorial)
        {
            music = GameObject.Find("Music").GetComponent<Music>();
        }
        else
        {

            // Picks the track by level number modulo 3; for example, level 7 gives remainder 1 and
            // plays _Music_2. It starts quietly at volume 0.2, and FadeInVolume raises it.
            if(levelNum%3==0)
            audio.clip = _Music_1;
			if(levelNum%3==1)
				audio.clip = _Music_2;
			if(levelNum%3==2)
				audio.clip = _Music_3;
            audio.Play();
            audio.volume = 0.2f;
            StartCoroutine(FadeInVolume());
        }
        Game.LastLevelPlayed = LevelNum;

        // Tutorials deactivate the "You" marker and the ghost text, so FixedUpdate's null checks
        // on them matter there.
        if (m_IsTutorial)
        {
            GameObject refObj = GameObject.Find("You");
            if(refObj) { refObj.SetActive( false); }
            GameObject refObj2 = GameObject.Find("GhostText");
            if(refObj2) { refObj2.SetActive( false ); }
        }


        Debug.Log("Level is: " + levelNum);
        isFocussedDueToPopup = false;
        // HP is static and survives scene reloads, so it must be reset here before building the
        // status text from 3 - HP.
        HP = 3;
        states = new Dictionary<string, IList<string>> 
        {
            {
                string.Empty, new List<string>(){"PERFECT", "DENTED", "DAMAGED", "WRECKED"}
            },
            {
                "de", new List<string>(){"PERFEKT", "EINGEDELLT", "VERBEULT", "KAPUTT"}
            },
            {
                "es", new List<string>(){"AS AL VOLANTE", "ROZADO", "ABOLLADO", "SINIESTRO TOTAL"}
            },
            {
                "fr", new List<string>(){"PARFAITE", "CABOSSÉE", "ABÎMÉE", "DÉTRUITE"}
            },
            {
                "it", new List<string>(){"PERFETTA", "AMMACCATA", "DANNEGGIATA", "DISTRUTTA"}
            },
            {
                "ja", new List<string>(){"新車同然", "ヘコミ傷", "故障発生", "オンボロ"}
            },
            {
                "zh-hans", new List<string>(){"完美", "凹损", "损坏", "损毁"}
            }
        };

        currentLevelStars = 0;

        MoPubBinding.showBanner(false);
        arrowContainer = GameObject.Find("ArrowContainer");

        you = GameObject.Find("You");
        vel = 0f;
        parkingslot = GameObject.Find("ParkingSlotAnim");

        GameObject.Find("Marker").transform.localPosition = new Vector3(markerPos[0], 0f, -0.001f);

        #region Status Label Stuff
        // The default label is hidden. Japanese and Simplified Chinese switch to their own label
        // object, scaled by 2.
        statusLabel = GameObject.Find("lblStatus");
        statusLabel.renderer.enabled = false;
        if (Intro.Locale == "ja")
        {
            statusLabel = GameObject.Find("lblStatus_ja");
            statusLabel.transform.localScale = new Vector3(1f, 1f, 1f) * 2f;
        }
        if (Intro.Locale == "zh-hans")
        {
            statusLabel = GameObject.Find("lblStatus_zh-hans");
            statusLabel.transform.localScale = new Vector3(1f, 1f, 1f) * 2f;
        }

        // Outside tutorials the default lblStatus is chosen again, replacing any locale-specific
        // label picked above, and reparented under the damage marker so it moves with it.
        if (!m_IsTutorial)
        {
            GameObject.Find("Marker").transform.localPosition = new Vector3(markerPos[0], 0f, -0.001f);

            statusLabel = GameObject.Find("lblStatus");
            statusLabel.renderer.enabled = false;
            statusLabel.transform.parent = GameObject.Find("Marker").transform;
            statusLabel.transform.localScale = new Vector3(0.5f, 0.3f, 1f);
            statusLabel.transform.localPosition = new Vector3(0f, 0.08f, -0.01f);

            tk2dTextMesh textMesh = statusLabel.GetComponent<tk2dTextMesh>();
            textMesh.scale = new Vector3(1f, 1f, 1f) * (Intro.Locale == "zh-hans" || Intro.Locale == "ja" ? 2 : 1);
            textMesh.anchor = TextAnchor.MiddleCenter;
            textMesh.Commit();

            tk2dTextMesh tm = statusLabel.GetComponent<tk2dTextMesh>();
            // With full health HP is 3, so index 0 gives the first word of the locale's list.
            tm.text = states[Intro.Locale][3 - HP];
            tm.Commit();

            StartCoroutine("LoadBG_2");
        }
        else
        {
            // Tutorials push the timer and damage meter 100 units up, out of view, instead of
            // hiding them.
            GameObject refObj = GameObject.Find("timer");
            refObj.transform.Translate(0f, 100f, 0f);

            refObj = GameObject.Find("DamageMeter");
            refObj.transform.Translate(0f, 100f, 0f);
        }
        #endregion

        Transform shades = (Transform)Instantiate(ShadesPrefab, Vector3.zero, Quaternion.identity);
        shades.parent = Camera.mainCamera.transform;
        shades.localPosition = new Vector3(0, 0, 7);

        // The pause menu's four buttons are aimed at the main camera's object, so their clicks
        // reach handlers there.
        Transform t = (Transform)Instantiate(PausePrefab, new Vector3(0, 0, -7), Quaternion.identity);
        t.name = "PauseMenu";
        t.parent = GameObject.Find("HUD").transform;
        t.localPosition = new Vector3(0, 0, 4.5f);

        t.Find("IconBase").transform.FindChild("LevelSelect").GetComponent<tk2dButton>().targetObject = Camera.mainCamera.gameObject;
        t.Find("IconBase").transform.FindChild("Play").GetComponent<tk2dButton>().targetObject = Camera.mainCamera.gameObject;
        t.Find("IconBase").transform.FindChild("Retry").GetComponent<tk2dButton>().targetObject = Camera.mainCamera.gameObject;
        t.Find("IconBase").transform.FindChild("Audio").GetComponent<tk2dButton>().targetObject = Camera.mainCamera.gameObject;

        // The sprite name becomes "Sound_on" or "Sound_off" to match the current sound setting.
        audio.enabled = Game.soundsEnabled;
        tk2dSprite sprite = GameObject.Find("Audio").GetComponent<tk2dSprite>();
        sprite.spriteId = sprite.GetSpriteIdByName("Sound_" + (Game.soundsEnabled ? "on" : "off"));

        Game.isWrecked = false;
        isParked = false;

        if (!m_IsTutorial)
        {
            // lblTimer exists only outside tutorials, so UpdateTimer is reached only on levels 2
            // to 25.
            lblTimer = GameObject.Find("lblTimer").GetComponent<tk2dTextMesh>();
        }

        car = GameObject.Find("Car");
        car.transform.Find("Wheels").transform.Find("LeftWheel").localPosition = new Vector3(0.062f, -0.075f, 0f);
        car.transform.Find("Wheels").transform.Find("RightWheel").localPosition = new Vector3(-0.062f, -0.075f, 0f);

        carTransform = car.transform;

        myTransform = transform;

        PanCam();
        PanCam();

        GetComponent<HUDFPS>().startRect = new Rect(10, Screen.height / 2 - 25, 75, 50);

        #region
        // Refreshes the text on whichever label statusLabel now refers to, which in tutorials may
        // be a locale-specific one.
        tk2dTextMesh tmS = statusLabel.GetComponent<tk2dTextMesh>();
        tmS.text = states[Intro.Locale][3 - HP];
        tmS.Commit();
        #endregion

        Game.isCarParked = false;
        Game.parkedPoints = new List<string>();
        // Hides the Level_Part_1 and Level_Part_2 renderers on every level; non-tutorial levels
        // already started this once above.
        StartCoroutine("LoadBG_2");

        arrow = GameObject.Find("DirectionArrow");
        // Levels 1 and above 30 push the direction arrow back to z 10 for good. On levels 2 to 29,
        // FixedUpdate keeps switching it between z 0 and z 10 depending on distance.
        if (levelNum <= 1 || levelNum > 30)
        {
            arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, arrow.transform.localPosition.y, 10);
        }
        else
        {
            arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, arrow.transform.localPosition.y, 0);
        }

        popups = new PopupManager();

        AdjustParkingPoints();

        #region Popups Stuff

        // Tutorials open their first hint, using the "_ipad" variant on iPad. Level 2 sets
        // IsButtonPopup, which holds the race timer until DamageMeterOK or CounDownComplete clears
        // it. Levels 11 and 13 let the camera travel further down.
        switch (levelNum)
        {
            case 1: popups.Show("SlideToMoveForward" + (Game.isIpad ? "_ipad" : string.Empty)); break;
            case 33: popups.Show("RememberToLetGoTo" + (Game.isIpad ? "_ipad" : string.Empty)); break;
            case 44: popups.Show("TurnRightAndAccelerate" + (Game.isIpad ? "_ipad" : string.Empty)); break;
            case 55: popups.Show("TurnLeftAndAccelerate" + (Game.isIpad ? "_ipad" : string.Empty)); break;
            case 2: { Game.IsButtonPopup = true; } break;
            case 6: { } break;
            case 7: { } break;
            case 8: { } break;
            case 9: { } break;
            case 10: { } break;
            case 11: { CamBounds.y = -1.418f; } break;
            case 12: { } break;
            case 13: { CamBounds.y = -1.418f; } break;
            case 14: { } break;
            case 15: { } break;
            case 16: { } break;
            case 17: { } break;
            case 18: { } break;
            case 19: { } break;
            case 20: { } break;
            case 21: { } break;
            case 22: { } break;
            case 23: { } break;
            case 24: { } break;
            case 25: { } break;
            case 26: { } break;
            case 27: { } break;
            case 28: { } break;
            case 29: { } break;
            case 30: { } break;
            case 510:
                // Level 510 fills 15 random eligible slots with random parked cars, passing over
                // the slots repeatedly. Each eligible slot is taken with chance 49/99, since
                // Range(1,100) returns 51..99 for 49 of its 99 values. At least 15 slots must have
                // isPS and isPC false, or the while loop cannot finish.
                GameObject[] parkingSlots = GameObject.FindGameObjectsWithTag("PS");

                int count = 0;

                slotsToPark = new List<GameObject>();

                while (count < 15)
                {
                    foreach (GameObject point in parkingSlots)
                    {
                        bool isParkable = (UnityEngine.Random.Range(1, 100) > 50);
                        if (isParkable == true && point.GetComponent<ParkingSpace>().isPS == false && point.GetComponent<ParkingSpace>().isPC == false)
                        {
                            point.GetComponent<ParkingSpace>().isPC = true;

                            Transform carPrefab = parkedCars[UnityEngine.Random.Range(0, parkedCars.Length)];
                            Instantiate(carPrefab, point.transform.position, carPrefab.rotation);

                            count++;

                            if (count == 15)
                                break;
                        }
                    }
                }

                // Every slot still without a parked car, including isPS slots, becomes a possible
                // parking target.
                foreach (GameObject point in parkingSlots)
                {
                    if (point.GetComponent<ParkingSpace>().isPC == false)
                    {
                        slotsToPark.Add(point);
                    }
                }

                // The target marker goes to a random free slot, moved 0.01 toward the camera so it
                // draws above the slot. remainingTime is set to 90.
                parkingslot.transform.position = slotsToPark[UnityEngine.Random.Range(0, slotsToPark.Count)].transform.position + new Vector3(0, 0, -0.01f);
                remainingTime = 90f;
                break;
        }
        #endregion

        // Removes any Failed or WellDone object found in the scene.
        GameObject failed = GameObject.Find("Failed");
        GameObject wellDone = GameObject.Find("WellDone");

        if (failed != null)
        {
            Destroy(failed);
        }
        if (wellDone != null)
        {
            Destroy(wellDone);
        }

        if (string.IsNullOrEmpty(Game.SELECTED_CAR))
        {
            Game.SELECTED_CAR = "Player_";
        }

        RepositionUI();

        // Levels above 500 start frozen, with time scale 0 and the pause button moved to x 100.
        // StartTest undoes both.
        if (LevelNum > 500)
        {
            Time.timeScale = 0;
            GameObject refObj = GameObject.Find("btnPause");
            refObj.transform.localPosition = new Vector3(100f, refObj.transform.localPosition.y, refObj.transform.localPosition.z);
        }

        // levels 1, 33 ko blinking 
        if (LevelNum == 1 || LevelNum == 33)
        {
            BlinkAccelerator();
        }
        else if (LevelNum == 44)
        {
            BlinkSteering();
        }

        // Level 9 gives every cone a fixed collider size; the numbers are in thousandths of a
        // unit.
        if (levelNum == 9)
        {
            GameObject[] cones = GameObject.FindGameObjectsWithTag("Cone");

            foreach (GameObject cone in cones)
            {
                cone.GetComponent<BoxCollider>().size = new Vector3(75f / 1000, 70.83334f / 1000, 1f);
            }
        }

        // Outside tutorials, InitialPanCam on ForCamera starts its opening pan.
        if (!m_IsTutorial)
        {
            GameObject.Find("ForCamera").GetComponent<InitialPanCam>().Init();
        }
    }

    /// <summary>
    /// Sets isArrowPopupVisible, which HideArrowPopUp does not clear.
    /// </summary>
    public void ShowArrowPopUp()
    {
        popups.Show("ArrowPopup");
        isArrowPopupVisible = true;
    }

    public void HideArrowPopUp()
    {
        popups.Hide();
    }


    /// <summary>
    /// Moves only the x of the slider and the steering control, keeping their y and z. Left-handed
    /// layouts pass mirrored signs.
    /// </summary>
    public void UpdateControls(float sliderPosX, float turningPosX)
    {
        Vector3 pos = slider.transform.localPosition;
        pos.x = sliderPosX;
        slider.transform.localPosition = pos;

        pos = turning.transform.localPosition;
        pos.x = turningPosX;
        turning.transform.localPosition = pos;
    }

    /// <summary>
    /// Skipped in tutorials, where Start has already moved the timer out of view.
    /// </summary>
    void setResetTimerUI(float _x, float _y, float _z = 5f)
    {
        if (!m_IsTutorial)
        {
            timer.transform.localPosition = new Vector3(_x, _y, _z);
        }
    }

    void setResetDamageMeter(float _x, float _y, float _z = 0f)
    {
        if (!m_IsTutorial)
        {
            damageMeter.transform.localPosition = new Vector3(_x, _y, _z);
        }
    }

    void setResetPauseButton(float _x, float _y, float _z = 0f)
    {
        pause_Button.transform.localPosition = new Vector3(_x, _y, _z);
    }

    /// <summary>
    /// Puts the arrow halfway between the damage meter and the timer. For example, x 0.95 and -1.23
    /// give -0.14.
    /// </summary>
    void setResetArrow()
    {
        if (!m_IsTutorial)
        {
            float _x = damageMeter.transform.localPosition.x / 2 + timer.transform.localPosition.x / 2;
            Arrow.transform.localPosition = new Vector3(_x, Arrow.transform.localPosition.y, Arrow.transform.localPosition.z);
        }
    }
    
    /// <summary>
    /// Resets zoom and camera bounds, then places the controls and HUD for the aspect ratio.
    /// Right-handed players get the slider on the left (negative x) and steering on the right. The
    /// 3:2 case leaves the timer where it is. Resume calls this again.
    /// </summary>
    void RepositionUI()
    {
		
		Camera.mainCamera.orthographicSize = 0.9f;
		setCamBoundsAccordingToAspectRatio();
        switch (m_CurrentAspectRatio)
        {
            case Aspect._3_2:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.14f, 0.84f);
                }
                else
                {
                    UpdateControls(1.08f, -0.84f);
                }
                setResetPauseButton(1.25f, 0.777f , 5f);
                setResetDamageMeter(0.75f, 0.777f , 5f);

                break;

            case Aspect._16_10:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.25f, 0.97f);
                }
                else
                {
                    UpdateControls(1.25f, -0.97f);
                }
                setResetTimerUI(-1.05f, 0.777f , 5f);
                setResetDamageMeter(0.75f, 0.777f , 5f);
                setResetPauseButton(1.25f, 0.777f, 5f);
                break;
            case Aspect._16_9:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.36f, 1.13f);
                }
                else
                {
                    UpdateControls(1.36f, -1.13f);
                }

                setResetTimerUI(-1.23f, 0.777f , 5f);
                setResetDamageMeter(0.95f, 0.777f, 5f);
                setResetPauseButton(1.42f, 0.777f, 5f);
                break;
            case Aspect._4_3:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.05f, 0.75f);
                }
                else
                {
                    UpdateControls(1.05f, -0.75f);
                }

                setResetTimerUI(-0.85f, 0.777f,5f);
                setResetDamageMeter(0.57f, 0.777f , 5f);
                setResetPauseButton(1.04f, 0.777f, 5f);
                break;
            case Aspect._80_47:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.31f, 1.06f);
                }
                else
                {
                    UpdateControls(1.31f, -1.06f);
                }

                setResetTimerUI(-1.16f, 0.777f, 5f);
                setResetDamageMeter(0.88f, 0.777f, 5f);
                setResetPauseButton(1.35f, 0.777f, 5f);
                break;
            case Aspect._5_3:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.26f, 1.04f);
                }
                else
                {
                    UpdateControls(1.26f, -1.04f);
                }
                
                setResetTimerUI(-1.13f, 0.777f, 5f);
                setResetDamageMeter(0.85f, 0.777f, 5f);
				setResetPauseButton(1.33f, 0.777f, 5f);
                break;
            case Aspect._128_75:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.31f, 1.06f);
                }
                else
                {
                    UpdateControls(1.31f, -1.06f);
                }
                setResetTimerUI(-1.16f, 0.777f, 5f);
                setResetDamageMeter(0.88f, 0.777f, 5f);
                setResetPauseButton(1.35f, 0.777f, 5f);
                break;
			case Aspect._427_240:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.36f, 1.13f);
                }
                else
                {
                    UpdateControls(1.36f, -1.13f);
                }
                setResetTimerUI(-1.23f, 0.777f, 5f);
                setResetDamageMeter(0.95f, 0.777f, 5f);
                setResetPauseButton(1.42f, 0.777f, 5f);
                break;
            case Aspect._1024_552:
                if (Game.RightHanded)
                {
                    UpdateControls(-1.438f, 1.2f);
                }
                else
                {
                    UpdateControls(1.438f, -1.2f);
                }
                setResetTimerUI(-1.29f, 0.777f, 5f);
                setResetDamageMeter(1.015f, 0.777f, 5f);
                setResetPauseButton(1.48f, 0.777f, 5f);
                break;
        }
    }

    /// <summary>
    /// Fixed-layout variant of RepositionUI. The arrow goes to the midpoint of the damage meter and
    /// timer x, except on level 510, which uses x 0.69 and also shows ParkedCarsPanel.
    /// </summary>
    void ZoomIn()
    {
        Camera.mainCamera.orthographicSize = 0.9f;
        setCamBoundsAccordingToAspectRatio();

        GameObject refObj = GameObject.Find("timer");
        GameObject timerObj = refObj;
        if (!m_IsTutorial)
        {
            refObj.transform.localPosition = new Vector3(-0.99f, 0.777f, 0f);
        }

        GameObject tObj = GameObject.Find("Popups");
        if (tObj != null)
        {
            tObj.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        }

        refObj = GameObject.Find("Slider");
        refObj.transform.localPosition = new Vector3(-1.15f, -0.45f, 8);
        if (LevelNum == 1 || LevelNum == 33 || LevelNum == 44 || LevelNum > 500)
        {
            refObj.transform.localScale = new Vector3(2.2f, 1.8f, 1);
        }
        else
        {
            refObj.transform.localScale = new Vector3(2.2f, 1.8f, 1);
        }

        refObj = GameObject.Find("Turning");
        refObj.transform.localPosition = new Vector3(0.78f, -0.5747f, 8);
        refObj.transform.localScale = new Vector3(1f, 1f, 1f);
        steeringWheel.transform.localScale = new Vector3(1f, 1f, 1f);
        steeringWheel.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);

        if (LevelNum != 1 && LevelNum != 33 && LevelNum != 44)
        {
            refObj = GameObject.Find("DamageMeter");
            refObj.transform.localPosition = new Vector3(0.68f, 0.777f, 8);

            if (LevelNum > 500)
            {
                refObj.transform.localPosition = new Vector3(-1.3f, -0.75f, 8);
            }

            
            // newArrowPos keeps its previous x on tutorial levels, since this block is skipped
            // there.
            newArrowPos.x = refObj.transform.localPosition.x / 2f + timerObj.transform.localPosition.x / 2f;
        }

        refObj = GameObject.Find("PauseMenu");
        refObj.transform.localScale = new Vector3(0.9f, 0.9f, 1);

        refObj = GameObject.Find("ArrowContainer");
        refObj.transform.localPosition = new Vector3(newArrowPos.x, 0.78f, -0.02f);

        if (LevelNum == 510)
        {
            refObj.transform.localPosition = new Vector3(0.69f, 0.78f, -0.02f);

            GameObject.Find("ParkedCarsPanel").transform.localPosition = new Vector3(0f, 0.91f, 0.00f);
        }
    }

    /// <summary>
    /// Undoes the frozen start of levels above 500: it removes the start popup, brings the pause
    /// button back on screen and restores time scale 1.
    /// </summary>
    private void StartTest()
    {
        Destroy(GameObject.Find("StartPopup"));

        GameObject refObj = GameObject.Find("btnPause");
        refObj.transform.localPosition = new Vector3(Game.isIpad ? 1.18f : 1.17f, refObj.transform.localPosition.y, refObj.transform.localPosition.z);

        Time.timeScale = 1;
    }

    /// <summary>
    /// Runs once a second and keeps the AI cars in a queue: cars 1 and 2 each pause when the car
    /// ahead sits 0.7 or less along their own forward (z) axis, and resume otherwise. That includes
    /// a car that is behind them. Each run starts a new copy of itself, and L10AICARS needs at
    /// least three entries.
    /// </summary>
    IEnumerator ControlAICars()
    {
        yield return new WaitForSeconds(1);

        if (L10AICARS[1].InverseTransformPoint(L10AICARS[0].transform.position).z <= 0.7f)
        {
            L10AICARS[1].gameObject.SendMessage("Pause", string.Empty);
        }
        else
        {
            L10AICARS[1].gameObject.SendMessage("Resume");
        }

        if (L10AICARS[2].InverseTransformPoint(L10AICARS[1].transform.position).z <= 0.7f)
        {
            L10AICARS[2].gameObject.SendMessage("Pause", string.Empty);
        }
        else
        {
            L10AICARS[2].gameObject.SendMessage("Resume");
        }

        StartCoroutine(ControlAICars());
    }

    void OnInterLoaded()
    {
        isINTLoaded = true;
    }

    /// <summary>
    /// iPad layout: moves the HUD pieces through Game.CorrectPosition, widens the camera's x range
    /// on levels below 501 and shrinks the steering wheel to 0.8.
    /// </summary>
    private void CheckIfIPad()
    {
        if (Game.isIpad)
        {
            Game.CorrectPosition(GameObject.Find("Slider"), -1.1f);
            Game.CorrectPosition(GameObject.Find("timer"), -1.1f);
            Game.CorrectPosition(GameObject.Find("DamageMeter"), -1.32f);
            Game.CorrectPosition(GameObject.Find("btnPause"), 1.18f);

            Game.CorrectPosition(GameObject.Find("SteeringWheel"), 0, -0.23f);
            if (LevelNum < 501)
            {
                CamBounds.x = -0.16f;
                CamBounds.width = 1.63f;
            }
            steeringWheel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            steeringWheel.transform.localPosition = new Vector3(0.07f, 0.05f, 0f);
        }
    }

    /// <summary>
    /// Places the four parking points at the car's front and rear corners in the car's local space.
    /// </summary>
    private void AdjustParkingPoints()
    {
        Transform t = car.transform.Find("ParkingPoints");
        t.transform.Find("Point_FL").transform.localPosition = new Vector3(0.057f, -0.124f, 0f);
        t.transform.Find("Point_FR").transform.localPosition = new Vector3(-0.05f, -0.125f, 0f);
        t.transform.Find("Point_RL").transform.localPosition = new Vector3(0.053f, 0.14f, 0f);
        t.transform.Find("Point_RR").transform.localPosition = new Vector3(-0.043f, 0.14f, 0f);   
    }

    IEnumerator LoadBG_2()
    {
        GameObject levelPart1 = GameObject.Find("Level_Part_1");
        GameObject levelPart2 = GameObject.Find("Level_Part_2");

        if (levelPart1 != null)
        {
            levelPart1.renderer.enabled = false;
        }

        if (levelPart2 != null)
        {
            levelPart2.renderer.enabled = false;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Escape (the Android back key) opens a quit confirmation while paused, whose answer arrives
    /// in alertButtonClickedEvent. Otherwise it pauses.
    /// </summary>
    void Update()
    {
	    if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Game.isGamePause) {
                Debug.Log("Confirmation");
                EtceteraAndroid.showAlert("Quit Confirmation","Do you want to quit the game?","Yes","Not Now");
            } else {
                Debug.Log("Normal pause");
                Pause();
            }
        }
    }

    void FixedUpdate()
    {
        // On levels 2 to 29, every 16th step the arrow goes to z 0 when the car is farther than
        // 1.25 from the target slot and to z 10 when it is nearer.
        perfCounter = (perfCounter + 1) % 16;
        if (perfCounter == 0 && levelNum > 1 && levelNum < 30)
        {
            if (Vector3.Distance(car.transform.position, parkingslot.transform.position) > 1.25f)
                arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, arrow.transform.localPosition.y, 0);
            else
                arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, arrow.transform.localPosition.y, 10);
        }
        

        // For 0.75 s after a collision (see WaitAfterHit) the slider is ignored and the speed only
        // decays, losing 5% per fixed step.
        if (IsHit == false)
        {
            bool isReverseTouched = false;
            // Levels 2 to 29 read the slider only after the countdown flag g_Go321Done is set.
            // Level 1 and levels above 30 read it at once.
            if (g_Go321Done && levelNum > 1 && levelNum < 30)
            {
                AccelerateStuff(out isReverseTouched);
            }
            else if (levelNum == 1 || levelNum > 30)
            {
                AccelerateStuff(out isReverseTouched);
            }

            // The race timer runs only on levels 2 to 25, and not while a button popup holds the
            // start.
            if (!Game.IsButtonPopup && levelNum > 1 && levelNum <= 25)
            {
                if (g_Go321Done && m_TimerRunning)
                {
                    // While running, both times are elapsed seconds since okClickTime. Once either
                    // car parks, the AI time is replaced by its table value, where row LevelNum -
                    // 2 means level 2 uses row 0, and the timer stops.
                    g_PlayerCarTime = g_AICarTime = Time.timeSinceLevelLoad - okClickTime;

                    if (CarAI.g_CarParked || isParked)
                    {
                        Debug.Log("-------------AICar parked: time taken = " + g_AICarTime);
                        g_AICarTime = CarAI.ACTUAL_TIME_TAKEN[LevelNum - 2][CarAI.m_CurrentPathNumber];
                        m_TimerRunning = false;
                    }

                    g_PlayerCarTime = (float)System.Math.Round(g_PlayerCarTime, 2);
                    g_AICarTime = (float)System.Math.Round(g_AICarTime, 2);
                    UpdateTimer();
                }
            }
        }
        else
        {
            vel *= 0.95f;
        }

        // The first fixed step with any speed moves the "You" marker and ghost text off to x 100,
        // once per level.
        if (isYouVisible && Mathf.Abs(vel) > 0)
        {
            isYouVisible = false;

            if (you != null)
            {
                you.transform.position = new Vector3(100, 0, 0);
            }

            if (ghostText != null)
            {
                ghostText.transform.position = new Vector3(100, 0, 0);
            }
        }

        SetDirectionArrow();

        if (stStartTime != 0f)
        {
            if ((Time.time - stStartTime) > 1f)
            {
                isStationary = true;
            }
        }
    }

    /// <summary>
    /// Runs after all Update and FixedUpdate moves for the frame, so the camera uses the car's
    /// final position for that frame.
    /// </summary>
    void LateUpdate()
    {

        PanCam();

    }

    /// <summary>
    /// Smoothed follow with a 0.3 s SmoothDamp, clamped to CamBounds. LateUpdate calls PanCam, not
    /// this method.
    /// </summary>
    void PanCamNew()
    {
        float xVelocity = panvelocity.x;
        float yVelocity = panvelocity.y;
        float posX = Mathf.SmoothDamp(myTransform.position.x, carTransform.position.x, ref xVelocity, 0.3f);
        float posY = Mathf.SmoothDamp(myTransform.position.y, carTransform.position.y, ref yVelocity, 0.3f);
        panvelocity = new Vector2(xVelocity, yVelocity); 
         
        if(posX < CamBounds.x)
            myTransform.position = new Vector3(CamBounds.x, carTransform.position.y, myTransform.position.z);
        else if(posX > CamBounds.width)
            myTransform.position = new Vector3(CamBounds.width, carTransform.position.y, myTransform.position.z);
        else        
            myTransform.position = new Vector3(posX, posY, myTransform.position.z);

        if(posY > CamBounds.height)        
            myTransform.position = new Vector3(myTransform.position.x, CamBounds.height, myTransform.position.z);
        else if(posY < CamBounds.y)        
            myTransform.position = new Vector3(myTransform.position.x, CamBounds.y, myTransform.position.z);
        else
            myTransform.position = new Vector3(posX, posY, myTransform.position.z);
    }

    /// <summary>
    /// Rotates the object so that its customForward and customUp axes line up with
    /// destinationVector and destinationNormal: rotationA times the inverse of rotationB.
    /// </summary>
    void lookRotationExtended(ref GameObject gameObjectInOut, Vector3 destinationVector, Vector3 destinationNormal, Vector3 customForward, Vector3 customUp)
    {
        Quaternion rotationA = Quaternion.LookRotation(destinationVector, destinationNormal);
        Quaternion rotationB = Quaternion.LookRotation(customForward, customUp);
        gameObjectInOut.transform.rotation = rotationA * Quaternion.Inverse(rotationB);
    }

    /// <summary>
    /// Turns the arrow toward the target slot using only x and y. The 2D difference becomes a
    /// Vector3 with z 0, and the arrow's current up keeps the roll stable.
    /// </summary>
    void SetDirectionArrow()
    {
        Vector2 targetDir = (parkingslot.transform.position.ToVector2() - car.transform.position.ToVector2());
        arrowContainer.transform.rotation = Quaternion.LookRotation(targetDir, arrowContainer.transform.up);
    }

    /// <summary>
    /// Snaps the camera to the car's x and y, keeping its own z, then clamps x to [CamBounds.x,
    /// CamBounds.width] and y to [CamBounds.y, CamBounds.height]. For example, with the 16:9 bounds
    /// a car at x 2.0 leaves the camera at x 1.364.
    /// </summary>
    void PanCam()
    {

        myTransform.position = new Vector3(carTransform.position.x, carTransform.position.y, myTransform.position.z);
        if(myTransform.position.x < CamBounds.x)
            myTransform.position = new Vector3(CamBounds.x, carTransform.position.y, myTransform.position.z);
        else if(myTransform.position.x > CamBounds.width)
            myTransform.position = new Vector3(CamBounds.width, carTransform.position.y, myTransform.position.z);

        if(myTransform.position.y > CamBounds.height)
            myTransform.position = new Vector3(myTransform.position.x, CamBounds.height, myTransform.position.z);
        else if(myTransform.position.y < CamBounds.y)
            myTransform.position = new Vector3(myTransform.position.x, CamBounds.y, myTransform.position.z);
    }
    IEnumerator myTimer()
    {
        float val = 0;
        bool done = false;
        while (!done)
        {
            val = val + 0.02f;
            lblTimer.text = string.Format("{0:00}:{1:00}", val * 1000 / 1000, val * 100 % 100);
            lblTimer.Commit();
            yield return new WaitForSeconds(0f);
        }
    }

    /// <summary>
    /// Shows the player's time after the player has parked and the AI time otherwise; both match
    /// until someone parks. The label is whole seconds, then hundredths: 12.34 becomes "12:34", and
    /// 75.5 becomes "75:50".
    /// </summary>
    void UpdateTimer()
    {
        float timeValue = isParked ? g_PlayerCarTime : g_AICarTime;

        if (timeValue == 0)
        {
            lblTimer.text = "00:00";
        }
        else
        {
            lblTimer.text = string.Format("{0:00}:{1:00}", ((int)(timeValue * 1000)) / 1000, (int)(Math.Round((timeValue * 100 % 100))));
        }

        lblTimer.Commit();
    }

    /// <summary>
    /// Set while the tutorial's well-done popup is shown, so that Pause does nothing.
    /// </summary>
    bool showingWellDonePopup;

    /// <summary>
    /// Shows the pause menu and turns on its BlockInput collider to stop touches reaching the
    /// level. Time scale 0 halts FixedUpdate and every WaitForSeconds coroutine until Resume sets
    /// it back to 1.
    /// </summary>
    void Pause()
    {
        if(showingWellDonePopup)
            return;

        GameObject mObj = GameObject.Find("PauseMenu");
        mObj.renderer.enabled = true;
        mObj.transform.FindChild("BlockInput").GetComponent<BoxCollider>().enabled = true;
        iTweenEvent.GetEvent(mObj.transform.FindChild("IconBase").gameObject, "ShowIconBase_3_2").Play();
        iTweenEvent.GetEvent(mObj.transform.FindChild("textGamePause").gameObject, "ShowTxtGamePause_3_2").Play();

        Game.isGamePause = true;
        Time.timeScale = 0f;        
    }

    public bool isArrowPopupVisible;

    /// <summary>
    /// Lights the arrow glows from touches. The flags are then overwritten from the Horizontal
    /// axis, so isLeftTouched and isRightTouched end up following the axis. A stationary car gets
    /// DontRotate while an arrow is held and Rotate otherwise.
    /// </summary>
    void LeftRightArrowsStuff(bool isReverseTouched)
    {
        Touch touchInfo;
        bool isLeftArrowTouched = isGameObjectTouched("LeftArrow", out touchInfo);
        bool isRightArrowTouched = isGameObjectTouched("RightArrow", out touchInfo);

        leftGlow.renderer.enabled = isLeftArrowTouched;
        rightGlow.renderer.enabled = isRightArrowTouched;

        isLeftTouched = isLeftArrowTouched;
        isRightTouched = isRightArrowTouched;

        isLeftTouched = Input.GetAxis("Horizontal") < 0;
        isRightTouched = Input.GetAxis("Horizontal") > 0;

        #region Stop actions
        if (isStationary)
        {
            if (isLeftArrowTouched || isRightArrowTouched)
            {
                car.SendMessage("DontRotate");
            }
            else
            {
                car.SendMessage("Rotate");
            }
        }
        else
        {
            car.SendMessage("Rotate");
        }
        #endregion
    }

    /// <summary>
    /// Returns the first touch whose raycast hits a collider with exactly this name. It also stores
    /// the hit in the hit field, which SteeringStuff reads. With no match it returns false and a
    /// default Touch.
    /// </summary>
    bool isGameObjectTouched(string objName, out Touch touchInfo)
    {
        int touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; i++)
        {
            Touch touchInfoT = Input.GetTouch(i);
            Vector2 touchPos = touchInfoT.position;
            Ray touchRay = Camera.mainCamera.ScreenPointToRay(touchPos);
            RaycastHit hitInfo;

            if (Physics.Raycast(touchRay, out hitInfo))
            {
                if (hitInfo.collider.gameObject.name == objName)
                {
                    touchInfo = touchInfoT;
                    hit = hitInfo;
                    return true;
                }
            }
        }

        touchInfo = new Touch();
        return false;
    }

    /// <summary>
    /// The slider knob's local y drives vel: negative means reverse. Reverse adds 450 * y / 0.1125
    /// per second, so y = -0.1125 gives -450 per second. Forward adds 400 * y / 0.375 per second,
    /// so y = 0.375 gives +8 in a 0.02 s step. The results are capped at -450 and 700. The out
    /// value is false once the car is parked or wrecked.
    /// </summary>
    void AccelerateStuff(out bool isReverseTouched)
    {
        float res = 0;

        if (!Game.isCarParked && !Game.isWrecked)
        {
            isReverseTouched = sliderButton.transform.localPosition.y < 0;

            // On tutorials 1 and 33, the first movement of the slider stops the blinking hint.
            if (sliderButton.transform.localPosition.y != 0)
            {
                if (LevelNum == 1 || LevelNum == 33)
				{
					StopCoroutine("BlinkObject");
				}
            }

            if (isReverseTouched)
            {
                #region Reversing
                vel += Time.deltaTime * 450 * sliderButton.transform.localPosition.y / 0.1125f;

                if (vel < -450)
                    vel = -450;
                #endregion
            }
            else
            {
                #region Accelerating
                vel += Time.deltaTime * 400 * sliderButton.transform.localPosition.y / 0.375f;

                if (vel > 700)
                    vel = 700;
                #endregion
            }

            // In the dead zone |y| < 0.1, in either direction, vel loses 15% per step, so
            // releasing the knob slows the car.
            if (Mathf.Abs(sliderButton.transform.localPosition.y) < 0.1)
            {
                vel *= 0.85f;
            }

            if (Mathf.Abs(speed) > 0.0f)
            {
                GameObject refObj = GameObject.Find("You");
                if (refObj != null)
                {
                    refObj.transform.position = new Vector3(100, 0, 0);
                }
            }

            // The first tutorial hint changes to the "let go to stop" hint once speed passes 100,
            // but only after the first 2 s of the level.
            if (vel > 100 && popups.CurrentPopupName.Contains("SlideToMoveForward") && Time.timeSinceLevelLoad > 2f)
            {
                popups.Show("LetGoToStopCar" + (Game.isIpad ? "_ipad" : string.Empty));
            }
        }
        else
        {
            isReverseTouched = false;
        }
    }

    /// <summary>
    /// Steering only applies while a touch raycast hits SteeringWheel. Began records the start
    /// point and the touch's angle from straight down. Moved turns the wheel by 180 degrees per
    /// second per axis, with a sign that depends on the quadrant. Ended zeroes the wheel's
    /// rigidbody motion. Stationary or Canceled touches recentre the wheel to 0.
    /// </summary>
    void SteeringStuff(bool isReversing)
    {
        Touch touchInfo;
        bool isSteeringTouched = isGameObjectTouched("SteeringWheel", out touchInfo);

        if (isSteeringTouched)
        {
			if (LevelNum == 44)
			{
				StopCoroutine("BlinkObject");				
			}		
			GameObject.Find("Looker").transform.LookAt(new Vector3( hit.point.x, hit.point.y, steeringWheel.transform.position.z));
			
            if (touchInfo.phase == TouchPhase.Began)
			{
				delta = new Vector2(0f, 0f);
				steeringStartPoint = touchInfo.position;
				Vector3 worldPos = GameObject.Find("SteeringWheel").transform.position.ToVector2().ToVector3() - Camera.mainCamera.ScreenToWorldPoint(new Vector3(touchInfo.position.x, touchInfo.position.y));
				Vector3 localPos = steeringWheel.transform.InverseTransformPoint( Camera.mainCamera.ScreenToWorldPoint(new Vector3(touchInfo.position.x, touchInfo.position.y) ));
				float temp = (localPos.x < 0 ? 1 : -1) * Vector3.Angle( new Vector3(worldPos.x, worldPos.y), Vector3.down);
				Debug.Log(string.Format("_The Angle is: {0} and zROt is: {1}", temp, zRot));
				originalAngle = temp;
			}

            if (touchInfo.phase == TouchPhase.Moved)
            {
                
                delta = touchInfo.position - steeringStartPoint;

                Debug.Log(string.Format("Hit - {0}, Steering - {1}", hit.point, steeringWheel.transform.position));
                int sensitivity = 180;
                // Left half of the wheel. For example, above centre with the finger moving right
                // and up, both checks subtract, so zRot drops by 360 * deltaTime. Below centre the
                // x direction flips.
                if(hit.point.x < steeringWheel.transform.position.x)
                {
					if(hit.point.y > steeringWheel.transform.position.y)
					{						
	                    if(touchInfo.deltaPosition.x > 0)
						    zRot -= sensitivity*Time.deltaTime;
	                    else
						    zRot += sensitivity*Time.deltaTime;

		                if(touchInfo.deltaPosition.y > 0)
							zRot -= sensitivity*Time.deltaTime;
						else
						    zRot += sensitivity*Time.deltaTime;						
					} else {
	                    if(touchInfo.deltaPosition.x > 0)
						    zRot += sensitivity*Time.deltaTime;
	                    else
						    zRot -= sensitivity*Time.deltaTime;

		                if(touchInfo.deltaPosition.y > 0)
							zRot -= sensitivity*Time.deltaTime;
						else
						    zRot += sensitivity*Time.deltaTime;						
					}
                }

                // Right half: x movement uses the same sign as on the left, but y movement is
                // reversed. A hit exactly on the centre x changes nothing.
                if(hit.point.x > steeringWheel.transform.position.x)
                {
					if(hit.point.y > steeringWheel.transform.position.y)
					{
	                    if(touchInfo.deltaPosition.x > 0)
							zRot -= sensitivity*Time.deltaTime;
						else
						    zRot += sensitivity*Time.deltaTime;
						
						if(touchInfo.deltaPosition.y > 0)
							zRot += sensitivity*Time.deltaTime;
						else
						    zRot -= sensitivity*Time.deltaTime;					
					} else {
	                    if(touchInfo.deltaPosition.x > 0)
							zRot += sensitivity*Time.deltaTime;
						else
						    zRot -= sensitivity*Time.deltaTime;
						
						if(touchInfo.deltaPosition.y > 0)
							zRot += sensitivity*Time.deltaTime;
						else
						    zRot -= sensitivity*Time.deltaTime;
					}
                }
                
                steeringWheel.transform.localEulerAngles = new Vector3(0, 0, zRot);
                
                // A zRot of exactly 0 leaves both turn flags as they were.
                if(zRot > 0)
                {
                    isLeftTouched = true;
                    isRightTouched = false;
                }
                else if(zRot < 0)
                {
                    isRightTouched = true;
                    isLeftTouched = false;
                }
            }

            if (touchInfo.phase == TouchPhase.Ended)
            {
                
                steeringWheel.transform.rigidbody.velocity = new Vector3(0,0,0);
                steeringWheel.transform.rigidbody.angularVelocity = new Vector3(0,0,0);
            }
            
			// Holding the finger still snaps the wheel back to centre, so steering lasts only
			// while the finger moves.
			if(touchInfo.phase == TouchPhase.Stationary || touchInfo.phase == TouchPhase.Canceled)
			{
				delta = new Vector2(0f, 0f);
                zRot = 0;
                steeringWheel.transform.localEulerAngles = new Vector3(0, 0, zRot);
			}
        }
    }

    /// <summary>
    /// Ignored during the 0.75 s window after a hit or when |vel| is 2 or less. Damage is counted
    /// only after level 1 and not for boundary hits. The sprite becomes Player_{1 + damage}: HP 2
    /// shows Player_2 and HP 1 shows Player_3, and at HP 0 the sprite is left unchanged. Reaching
    /// HP 0 wrecks the car unless auto-repair is active.
    /// </summary>
    void Collided(bool isHitToBound)
    {
        if (IsHit == false && vel != 0 && Mathf.Abs(vel) > 2)
        {
            speed = 0f;
            IsHit = true;
            StartCoroutine(WaitAfterHit());

            if (levelNum > 1 && !isHitToBound)
            {
                HP--;

                Debug.Log(string.Format("Player_{0}", 3 - HP));
                if (HP > 0)
                {
                    car.GetComponent<tk2dSprite>().spriteId = car.GetComponent<tk2dSprite>().GetSpriteIdByName(string.Format("Player_{0}", (1 + (3 - HP))));
                }
                if (!m_IsTutorial)
                {
                           damageMeterAnim(3 - HP);
                }
            }

            if (HP <= 0 && !Game.AutoRepairActive)
            {
                Game.isWrecked = true;
                Debug.Log("Wrecked");
                StartCoroutine(FinishLevel());
            }
        }
    }
    #region recoverCar
    /// <summary>
    /// Restores full health, and on levels 2 to 32 hides the damage meter's ON animations.
    /// </summary>
    void RecoverCar()
    {
		HP = 3;
		if (levelNum > 1 && levelNum < 33)
		{
			resetDamageMeter();
		}
    }
    #endregion

    /// <summary>
    /// Ends the post-collision window started in Collided; it runs on scaled time, so a pause
    /// stretches it.
    /// </summary>
    IEnumerator WaitAfterHit()
    {
        yield return new WaitForSeconds(0.75f);
        IsHit = false;
    }

    /// <summary>
    /// If the AI car parks before the player, the level counts as wrecked and is lost, and the car
    /// stops.
    /// </summary>
    void GhostCarParked()
    {
        if (Game.isCarParked == true)
            return;

        Game.isWrecked = true;
        vel = 0f;
        StartCoroutine(FinishLevel());
    }

    /// <summary>
    /// The isParked guard ignores repeated parking triggers. Levels 502 and 507 need 2 and 3
    /// parkings: after each one but the last, the slot moves, the flags are cleared so parking can
    /// trigger again, and a PR_n marker hides. Level 510 moves the target to another random free
    /// slot until 99 cars are parked.
    /// </summary>
    void Parked()
    {
        if(isParked == false)
        {
            isParked = true;
            Game.isCarParked = true;

            // Records the final times the same way FixedUpdate does, so they are correct even if
            // no fixed step runs between parking and the level ending.
            if(!m_IsTutorial && levelNum <= 25)
            {
                g_PlayerCarTime = g_AICarTime = Time.timeSinceLevelLoad - okClickTime;
                g_AICarTime = CarAI.ACTUAL_TIME_TAKEN[LevelNum - 2][CarAI.m_CurrentPathNumber];
                m_TimerRunning = false;
                g_PlayerCarTime = (float)System.Math.Round(g_PlayerCarTime, 2);
                g_AICarTime = (float)System.Math.Round(g_AICarTime, 2);
                UpdateTimer();
            }

            parkingslot.GetComponent<tk2dAnimatedSprite>().Stop();
            vel = 0f;
            Debug.Log("Parked");
            if (m_IsTutorial)
            {
                showingWellDonePopup = true;
                wellDonePopup.SetActive(true);
                popups.Hide();
            }
            if (levelNum != 510)
            {
                if (levelNum == 502)
                {
                    carsParked++;
                    if (carsParked == 1)
                    {
                        parkingslot.transform.localPosition = new Vector3(1.78f,-2.735f, -0.01f);
                    parkingslot.transform.localRotation = Quaternion.Euler(0,0,90);
                   
                        isParked = false;
                        Game.isCarParked = false;
                        parkingslot.GetComponent<tk2dAnimatedSprite>().Play();
                        iTweenEvent.GetEvent(GameObject.Find("PR_1"), "Hide").Play(); 
                    }
                    else
                    {                        
                        StartCoroutine(FinishLevel());
                    }
                }
                else if (levelNum == 507)
                {
                    carsParked++;

                    if (carsParked == 2)
                    {
                        parkingslot.transform.localPosition = new Vector3(1.78f, -2.735f, -0.01f);
                        parkingslot.transform.localRotation = Quaternion.Euler(0, 0, 90);

                        isParked = false;
                        Game.isCarParked = false;
                        parkingslot.GetComponent<tk2dAnimatedSprite>().Play();

                        iTweenEvent.GetEvent(GameObject.Find("PR_2"), "Hide").Play();
                    }
                    else if(carsParked == 1)
                    {
                        parkingslot.transform.localPosition = new Vector3(2.8f, -2f, -0.01f);
                        parkingslot.transform.localRotation = Quaternion.Euler(0, 0, 0);

                        isParked = false;
                        Game.isCarParked = false;
                        parkingslot.GetComponent<tk2dAnimatedSprite>().Play();

                        iTweenEvent.GetEvent(GameObject.Find("PR_1"), "Hide").Play(); 
                    }
                    else
                    {                        
                        StartCoroutine(FinishLevel());
                    }
                }
                else
                {
                    StartCoroutine(FinishLevel());
                }
            }
            else
            {
                carsParked++;
                tk2dTextMesh tm = GameObject.Find("lblCarsParked").GetComponent<tk2dTextMesh>();
                tm.text = string.Format("{0:00}", carsParked);
                tm.Commit();

                if(carsParked == 99)
                {
                    StartCoroutine(FinishLevel());
                }
                else
                {
                    Vector3 parkedIn = parkingslot.transform.position;
                    // Keeps picking until the new slot differs from the one just used. With a
                    // single free slot it accepts the same one, so the loop still ends.
                    do
                        parkingslot.transform.position = slotsToPark[UnityEngine.Random.Range(0, slotsToPark.Count)].transform.position + new Vector3(0,0, -0.01f);
                    while (parkingslot.transform.position == parkedIn && slotsToPark.Count > 1);
                    isParked = false;
                    Game.isCarParked = false;
                    parkingslot.GetComponent<tk2dAnimatedSprite>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Clamps the rounded time to 0..600 s and scores 10 points per second under 600, minus 500 per
    /// hit. For example, 45.678 s with 1 hit gives 45.68, then 5543.2 - 500 = 5043.2.
    /// </summary>
    float GetScore(float timeTaken, int carHitCount)
    {
        float tTaken = Mathf.Clamp((float)Math.Round(timeTaken, 2), 0, 600);
        int carHitPenalty = carHitCount;
        float score = (600 - tTaken) * 10 - carHitPenalty * 500;
        return score;
    }

    #region analytics

    /// <summary>
    /// The local levelNum hides the field but is parsed the same way. Tutorial 44 records 3 stars
    /// for level 1. A level finished neither wrecked nor beaten by the AI records a result for
    /// itself. After a 0.7 s scaled wait, a wreck shows youLose, whose completion calls
    /// GotoLevelEnd; otherwise GotoLevelEnd runs at once.
    /// </summary>
    IEnumerator FinishLevel()
    {
        m_TimerRunning = false;
        int levelNum = Convert.ToInt32(Application.loadedLevelName.Substring(Application.loadedLevelName.IndexOf('_') + 1));
        bool isNewHighScore = false;
        int stars = 0;
        if ( m_IsTutorial && levelNum == 44 )
        {
            ScoreManager.SetScoreFor(1, 0f, 3);
        }
        if (!Game.isWrecked && !CarAI.g_CarParked)
        {
            ScoreManager.SetScoreFor(levelNum, 0f, 0);
        }
        
           
              yield return new WaitForSeconds(0.7f);
       
        if (Game.isWrecked)
        {
          
                youLose.SetActive(true);
            
        }
        else
        {
            

            GotoLevelEnd();
        }

        if (levelNum == 44)
        {
            LE.winCount ++;
           
        }

    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this passes for levels 2 to 29 and for any level
    /// above 500. Other levels stay in the scene. Outside tutorials it notifies Game of the
    /// interstitial event before loading the level-end scene.
    /// </summary>
    public void GotoLevelEnd()
    {
        iTweenPath.ClearAll();

        if (LevelNum > 1 && levelNum < 30 || levelNum > 500)
        {
			if (!m_IsTutorial)
			{
				bool isInterGonnaShow = Game.isInterstitialGonnaShow();
				if (isInterGonnaShow)
					new WaitForSeconds(0.7f);

				Game.InterstitialEventOccurred(string.Empty);
				
			}
			Loader.LoadLevel("LevelEnd_Android");
        }
    }

    void OnYouLostComplete()
    {

        GotoLevelEnd();
    }

    void OnInterClosed()
    {

    }

    #endregion

    /// <summary>
    /// Ignored while paused. Otherwise it releases the level 2 button hold, shows the next tutorial
    /// hint and starts the race timer at this moment.
    /// </summary>
    void DamageMeterOK()
    {
        if (Time.timeScale != 0f)
        {
            Game.IsButtonPopup = false;

            popups.Show("WreckTheCar" + (Game.isIpad ? "_ipad" : string.Empty));

            okClickTime = Time.timeSinceLevelLoad;
        }
    }

    void ArrowOK()
    {
        if (Time.timeScale != 0f)
        {
            okClickTime = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// Called when the countdown finishes: outside pause, it releases any button hold and starts
    /// the race timer from now.
    /// </summary>
    void CounDownComplete()
    {
        Debug.Log("######### from CounDownComplete");
        if (Time.timeScale != 0f)
        {
            Game.IsButtonPopup = false;
            okClickTime = Time.timeSinceLevelLoad;
        }
    }

    #region GAME PAUSE COMMANDS
    /// <summary>
    /// Reverses Pause, then reruns RepositionUI so the controls return to their layout.
    /// </summary>
    void Resume()
    {
        GameObject mObj = GameObject.Find("PauseMenu");
        mObj.renderer.enabled = false;
        mObj.transform.FindChild("BlockInput").GetComponent<BoxCollider>().enabled = false; 

        Game.isGamePause = false;
        iTweenEvent.GetEvent(mObj.transform.FindChild("IconBase").gameObject, "HideIconBase_3_2").Play();
        iTweenEvent.GetEvent(mObj.transform.FindChild("textGamePause").gameObject, "HideTxtGamePause_3_2").Play();

        btnPauseCount = 0;

        Time.timeScale = 1;
        RepositionUI();
    }

    /// <summary>
    /// Time.timeScale is global and survives a scene load, so it is set back to 1 before reloading;
    /// otherwise a retry from the pause menu would start frozen.
    /// </summary>
    void Retry()
    {
		g_isGo321Shown = true;
		
		Time.timeScale = 1;
		iTweenPath.ClearAll();

		Loader.LoadLevel(Application.loadedLevelName);
    }
    
	/// <summary>
	/// Reloads the current level only when the alert's button text is exactly "Yes".
	/// </summary>
	void RetryalertButtonClicked(string obj)
	{
		if (obj == "Yes") {
		    Time.timeScale = 1;
		    iTweenPath.ClearAll();

		    Loader.LoadLevel(Application.loadedLevelName);
		}
	}

    /// <summary>
    /// music is found only on tutorial levels in Start, so this destroys that music object before
    /// leaving.
    /// </summary>
    void LevelSelect()
    {
        Time.timeScale = 1;
        iTweenPath.ClearAll();
        if (music)
        {
            Destroy(music.gameObject);
        }

        Loader.LoadLevel("LevelSelect_Android");
    }

    void LSalertButtonClicked(string obj)
    {
        if (obj == "Yes")
        {
            Time.timeScale = 1;
            iTweenPath.ClearAll();
            Loader.LoadLevel("06_LevelSelect");
        }
    }
    #endregion

    #region I <3 OPTIONS
    /// <summary>
    /// Flips the Off overlay of the Audio button and toggles the game-wide sound setting.
    /// </summary>
    void Audio()
    {
        Transform child = GameObject.Find("Audio").transform.Find("Off");
        child.renderer.enabled = !child.renderer.enabled;
        Game.ToggleSounds();
    }

    /// <summary>
    /// Keeps this component's audio, the tutorial music and the button sprite in step with the
    /// toggled setting.
    /// </summary>
    void Sound()
    {
        Game.ToggleSounds();
        audio.enabled = Game.soundsEnabled;

        if (m_IsTutorial)
        {
            music.SoundToggled();
        }

        tk2dSprite sprite = GameObject.Find("Audio").GetComponent<tk2dSprite>();
        sprite.spriteId = sprite.GetSpriteIdByName("Sound_" + (Game.soundsEnabled ? "on" : "off"));
    }

    void OurGames()
    {
    }

    /// <summary>
    /// Opens the rating page only when a network is reachable, and shows Game's no-network notice
    /// otherwise.
    /// </summary>
    void RateThisApp()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL("https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=YOUR_APP_ID");
        }
        else
        {
            Game.NoNetworkAvailable();
        }
    }
    #endregion
    /// <summary>
    /// Level 0 is skipped. When the app goes to the background, music is muted, and the game pauses
    /// unless the car is already wrecked. On return the volume is raised by 0.8 rather than
    /// restored to a saved value.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (levelNum != 0)
        {
            if (paused)
            {
                audio.volume = 0;

                if (!Game.isWrecked)
                {
                    Pause();
                }
            }
        }

        if (!paused && !m_IsTutorial)
        {
            if (isFocussedDueToPopup)
            {
                isFocussedDueToPopup = false;
            }
        }

        if (!paused)
        {
            Debug.Log("Volume");
            audio.volume += 0.8f;
        }
    }

    public GameObject wellDonePopup;

    public GameObject youLose;

    /// <summary>
    /// Starts from the 0.2 set in Start and waits 0.75 s, then 0.2 s, before each 0.1 step. It
    /// restarts itself until the volume reaches 0.8, so each step takes about 0.95 s of scaled
    /// time.
    /// </summary>
    IEnumerator FadeInVolume()
    {
        yield return new WaitForSeconds(0.75f);

        if (audio.volume < 0.8f)
        {
            yield return new WaitForSeconds(0.2f);
            audio.volume += 0.1f;
            StartCoroutine(FadeInVolume());
        }
    }

    /// <summary>
    /// Keeps a lifetime count under the PlayerPrefs key "ManKilled". The pre-increment makes the
    /// first sound index 1, then 0, then 1, so manSquishSounds needs at least two clips.
    /// </summary>
    void ManSquished()
    {
        PlayerPrefs.SetInt("ManKilled", PlayerPrefs.GetInt("ManKilled") + 1);
        PlayerPrefs.Save();

        if (Game.soundsEnabled)
        {
            audio.PlayOneShot(manSquishSounds[(++manSquishCounter) % 2]);
        }
    }

    void NextClicked()
    {
        iTweenEvent.GetEvent(wellDonePopup.transform.FindChild("Play").gameObject, "Hide").Play();
        iTweenEvent.GetEvent(wellDonePopup.transform.FindChild("txtSprite").gameObject, "Hide").Play();
    }

    /// <summary>
    /// Tutorial chain 1, 33, 44, then regular level 2. Other levels do nothing here.
    /// </summary>
    void NextLevel()
    {
        switch (levelNum)
        {
            case 1: Application.LoadLevel("Level_33"); break;
            case 33: Application.LoadLevel("Level_44"); break;
            case 44: Application.LoadLevel("Level_02"); break;
        }
    }

    public void StartCarAI()
    {
        GameObject.Find("GhostCar").GetComponent<CarAI>().resumeAI();
    }

	void resetDamageMeter()
	{
		health_1_ON_anim.renderer.enabled = false;
	    health_2_ON_anim.renderer.enabled = false;
	    health_3_ON_anim.renderer.enabled = false;
	}
	/// <summary>
	/// hp is the damage count 1 to 3, and each value lights its own OFF sprite and plays its ON
	/// animation. Any other value is ignored.
	/// </summary>
	void damageMeterAnim(int hp)
	{
        Debug.Log("#######################hp : " + hp );
		switch(hp)
		{
			case 1:
			    health1off.renderer.enabled = true;
				tk2dAnimatedSprite a = health_1_ON_anim.GetComponent<tk2dAnimatedSprite>();
				health_1_ON_anim.renderer.enabled = true;
				a.Play();
			break;
			case 2:
			    health2off.renderer.enabled = true;
				tk2dAnimatedSprite b = health_2_ON_anim.GetComponent<tk2dAnimatedSprite>();
				health_2_ON_anim.renderer.enabled = true;
				b.Play();
			break;
			case 3:
			    health3off.renderer.enabled = true;
				tk2dAnimatedSprite c = health_3_ON_anim.GetComponent<tk2dAnimatedSprite>();
				health_3_ON_anim.renderer.enabled = true;
				c.Play();
			break;
		}
	}
    #region EtceteraAndroidManager Events
    /// <summary>
    /// The handlers are attached while the component is enabled and removed in OnDisable, so the
    /// static events never call into a disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;
        EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;
        EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
    }
    void OnDisable()
    {
        // Remove all event handlers
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
        EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
        EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
    }
    /// <summary>
    /// Any alert button whose text contains "Yes" quits the app; this is the answer to the Escape
    /// quit confirmation.
    /// </summary>
    void alertButtonClickedEvent(string positiveButton)
    {
        Debug.Log("alertButtonClickedEvent: " + positiveButton);
        if(positiveButton.Contains("Yes"))
            Application.Quit();
    }
    void alertCancelledEvent()
    {
        Debug.Log("alertCancelledEvent");
        lastDialogEvent = "Not Now alert Cancelled ";
    }
    void askForReviewDontAskAgainEvent()
    {
        Debug.Log("askForReviewDontAskAgainEvent");
         lastDialogEvent = "Dont Ask Again ";
    }
    /// <summary>
    /// Choosing remind-me-later immediately opens another rating prompt.
    /// </summary>
    void askForReviewRemindMeLaterEvent()
    {
        Debug.Log("askForReviewRemindMeLaterEvent");
        lastDialogEvent = "Remind Me Later";
        EtceteraAndroid.askForReview(0, 0, 1, "Please Rate Us!", "It will really make us happy if you do...", false);
    }
    void askForReviewWillOpenMarketEvent()
    {
        Debug.Log("askForReviewWillOpenMarketEvent");
        lastDialogEvent = "Open Market n  Revievw it";
        Application.OpenURL("askforre"); 
              
    }
    
	#endregion
}
