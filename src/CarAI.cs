/*
 * Drives a half-transparent ghost car along a chosen route. Start halves the alpha of the ghost
 * sprites, stops the ghost's colliders from hitting the player car, and places the ghost behind
 * the player. FixedUpdate then slides it forward until it reaches the player and starts the
 * countdown. Choosing a route splits it into numbered iTweenPath parts and gives each part a share
 * of the route time by length. Each part is handed in order to the front or back GhostEngine, and
 * a finished part or a collision moves on to the next. Static fields hold route timing and parked
 * state where other scripts can read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarAI : MonoBehaviour 
{
	public GameObject m_AICar;
	public GameObject m_GhostEngineFront;
	public GameObject m_GhostEngineBack;
	public GameObject m_SmokePrefab;
	
	/// <summary>
	/// Candidate routes for selectPath. Each must hold child iTweenPath objects whose names contain
	/// their order index.
	/// </summary>
	public List<GameObject> m_paths;

	private GameObject m_currentPath;
	/// <summary>
	/// Parts of the current route, in index order. partCount starts at -1, so the first selectPart
	/// lands on part 0.
	/// </summary>
	private iTweenPath[] m_parts;
	private iTweenPath m_currentPart;

	/// <summary>
	/// Seconds from ACTUAL_TIME_TAKEN for the current level and route, truncated by the int cast,
	/// e.g. 16.82 becomes 16.
	/// </summary>
	public static int currentPathTime;

	private float	pathTotalLength;
	/// <summary>
	/// Filled in parallel with partTimes by selectPath, one entry per part.
	/// </summary>
	private float[]	partLengths;
	private float[]	partTimes;

	private Vector3[] m_pathToTravel;
	
	public float 	MAX_SPEED		= 0.08f;
	public float 	NORMAL_SPEED 	= 0.04f;
	public float 	REVERSE_SPEED	= 0.02f;
	public float	LOOK_AT_OFFSET	= 0.02f;
	
	private GameObject 	 m_CurrentEngine;
	private GhostEngine m_CurrentGhostEngine;
	private Transform 	m_carTransform;
	
	private GameObject 	FrontLeftWheel;
	private GameObject 	FrontRightWheel;
	
	private GameObject 	RearLeftWheel;
	private GameObject 	RearRightWheel;
	
	private GameObject	wheelContainer;
	
	public static bool			m_startGhostAi		= false;
	
	private float 		initialRot;

	public static			List<string>			g_ParkedPoints;
	
	private GameObject 	boundaries;
	
	private Transform 	start_;
	private Transform 	end_;

	private int 		partCount = -1;
    public float        m_BackOffset = -0.8f;

	public enum 	PathType {E_FORWARD, E_REVERSE, E_CRASH_FORWARD, E_CRASH_REVERSE, E_NONE};

	/// <summary>
	/// selectPath indexes this with the route number, so only route numbers 0 and 1 have a time
	/// budget here.
	/// </summary>
	public float[]	TIME_TO_TAKE 	= new float[] {10, 10};

	public static float m_AICarCurrentPathTime = 0;

	public 	static	float 		g_TimeTaken 		= 0;
	public	static 	bool		g_CarParked			= false;
	public 	static 	int 		m_CurrentPathNumber	= -1;

	/// <summary>
	/// Rows are picked by Play.LevelNum - 2 and columns by route number, so level 2 reads row 0.
	/// </summary>
	public	static 	float[][] ACTUAL_TIME_TAKEN = new float[][] 
	{
		new float[] {15, 16},
		new float[] {24, 23},
		new float[] {19, 19},
		new float[] {16, 15},
		new float[] {25, 27},
		new float[] {16, 17},
		new float[] {20, 22},
		new float[] {36, 38},
		new float[] {16.82f, 18},
		new float[] {11.62f, 12.45f},
		new float[] {15.68f, 16.82f},
		new float[] {20, 17.5f},
		new float[] {11.5f, 15.5f},
		new float[] {16.77f, 19},
		new float[] {17, 15.96f},
		new float[] {12.88f, 13.89f},
		new float[] {17.47f, 18.84f},
		new float[] {14.2f, 15},
		new float[] {15, 16.2f},
		new float[] {16, 17.28f},
		new float[] {16.17f, 17.49f},
		new float[] {14.09f, 15.24f},
		new float[] {21.4f, 22.62f},
		new float[] {12.5f, 14.2f}
	}; 


	/// <summary>
	/// Static, so the route rotation carries over to later instances; -1 means no route has been
	/// picked yet.
	/// </summary>
	private static  int  	pathNumberGeneratorVal = -1;
	
	private bool 		m_bIsPaused  			= false;
	private bool 		m_bHasReachedDestination= false;
	private bool 		m_bIsStopped			= true;
	
	public bool		m_Debug = false;
	public int m_TestPathNumber 			= 0;

	private GameObject youPopup;
	private GameObject ghostTextPopup;
	
	private void Start() 
	{
		// Every platform other than WP8Player turns m_Debug on, which makes selectPath use
		// m_TestPathNumber instead of rotating routes.
		if(Application.platform == RuntimePlatform.WP8Player)
			m_Debug = false;
		else
			m_Debug = true;

		youPopup 		= GameObject.Find("YouPopup");
		ghostTextPopup 	= GameObject.Find("GhostPopup_"+Play.g_CurrentCarNumber);
		  
		Play.g_Go321Done = false;

		m_GhostEngineFront.GetComponent<GhostEngine>().InitWithValues(this);
		m_GhostEngineBack.GetComponent<GhostEngine>().InitWithValues(this);

		// A fresh list replaces whatever an earlier instance left in this static field.
		g_ParkedPoints = new List<string>();

		g_CarParked = false;
		g_ParkedPoints.Clear();
		
        scaleAlpha(m_AICar.GetComponent<tk2dSprite>(), 0.5f);
		boundaries = GameObject.Find("Boundaries");
		
		g_TimeTaken = 0;
		
		m_carTransform	= GameObject.Find("Car").transform; 
		
		initialRot =  transform.rotation.eulerAngles.z;
		
		m_bIsPaused  			= false;
		m_bHasReachedDestination= false;
		m_bIsStopped			= true;
		
		FrontLeftWheel 	= GameObject.Find("AI_LeftWheel");
		FrontRightWheel = GameObject.Find("AI_RightWheel");
		
		RearLeftWheel	= GameObject.Find("AI_Rear_Left");
		RearRightWheel	= GameObject.Find("AI_Rear_Right");

		wheelContainer  = GameObject.Find("WheelContainer");
		
		scaleAlpha(FrontLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(FrontRightWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearRightWheel.GetComponent<tk2dSprite>(), 0.5f);
		
		
		// Must run after the wheel lookups above, since it reads their colliders.
		IgnoreCollision();
		
		// Places the ghost behind the player; FixedUpdate then drives it in until it reaches the
		// player.
		InitGhostForComingIn();
		
		// While the opening camera pan runs, FixedUpdate returns at once, so the drive-in waits
		// until the AI is resumed.
		if(Game.INITIAL_PANCAM_ON)
			m_bIsPaused	= true;
	}
	
	public void Init() {
	}
	
	#region GhostEngine Sends EventCallBackForComingIn
	/// <summary>
	/// partCount must be reset before selectPath, which ends by calling selectPart; that call
	/// pre-increments partCount to 0 for the first part.
	/// </summary>
	public void InitGhostEngine()
	{
		iTweenEvent.GetEvent(youPopup, "Hide").Play();
		iTweenEvent.GetEvent(ghostTextPopup, "Hide").Play();

		partCount = -1;
		
		selectPath();
		
		m_CurrentGhostEngine.StartEngine();
	}
	#endregion
	
	/// <summary>
	/// Outside debug mode, the first pick is the current wall-clock second modulo the route count,
	/// and later picks go round-robin. For example, with two routes and second 37 the order is 1,
	/// then 0, then 1.
	/// </summary>
	public void selectPath() {
		if(m_Debug)
		{
			m_CurrentPathNumber = m_TestPathNumber;
		}
		else
		{
			if(pathNumberGeneratorVal == -1)
			{
				Random.seed = (int)Time.time;
				pathNumberGeneratorVal = System.DateTime.Now.Second % m_paths.Count;
			}
			else
			{
				pathNumberGeneratorVal ++;
				pathNumberGeneratorVal %=m_paths.Count;
			}

			m_CurrentPathNumber = pathNumberGeneratorVal;
		}

		currentPathTime = (int)ACTUAL_TIME_TAKEN[Play.LevelNum-2][m_CurrentPathNumber];
		
		m_currentPath = m_paths[ m_CurrentPathNumber ];
		
		iTweenPath[] allparts = m_currentPath.GetComponentsInChildren<iTweenPath>();
		m_parts = new iTweenPath[allparts.Length];
		
		// For each index, keeps the first part (in GetComponentsInChildren order) whose name
		// contains that index as text, so part names must carry their order number.
		for( int partIndex=0; partIndex<allparts.Length; ++partIndex )
		{
			foreach( iTweenPath part in allparts )
			{
				if( part.name.Contains( string.Empty + partIndex ) )
				{ 
					m_parts[partIndex] = part;
					break;
				}
			}
		}

		// calc path lengths
		pathTotalLength = 0;
		
		partLengths = new float[m_parts.Length];
		partTimes 	= new float[m_parts.Length];
		
		int i = 0;
		for(i=0; i< m_parts.Length; i++)
		{
			// A part's length is the length of the iTween curve through its node list.
			partLengths[i] = iTween.PathLength(m_parts[i].nodes.ToArray());
			
			pathTotalLength += partLengths[i];
		}
		
		// Each part gets time in proportion to its length. For example, a 10 second budget with
		// parts of length 3 and 1 gives 7.5 and 2.5 seconds.
		for(i=0; i< m_parts.Length; i++)
		{
			partTimes[i] = TIME_TO_TAKE[m_CurrentPathNumber]*partLengths[i]/pathTotalLength;
		}

		selectPart();
		
		// Read from TIME_TO_TAKE after selectPart has already started the first part.
		m_AICarCurrentPathTime = TIME_TO_TAKE[ m_CurrentPathNumber ];
	}

	/// <summary>
	/// Advances to the next part and uses its pathName to pick the front or back engine and the
	/// offset of the Direction marker. It then starts that engine with the part's time. Past the
	/// last part it returns early and leaves the last engine current. A pathName outside the four
	/// cases keeps E_FORWARD and the engine chosen before.
	/// </summary>
	public void selectPart()
	{
		partCount ++ ;

		PathType pathType = PathType.E_FORWARD;
		
		if(partCount >= m_parts.Length)	
		{
			return;
		}

		m_currentPart = m_parts[partCount];

		if(m_currentPart.pathName == "Forward")
		{
			pathType	= PathType.E_FORWARD;
			
			m_CurrentEngine = m_GhostEngineFront;
			
			GameObject.Find("Direction").transform.localPosition = new Vector3(0.06f, 0, 0);
		}
		else if(m_currentPart.pathName == "Reverse")
		{
			pathType	= PathType.E_REVERSE;
			
			// Reverse parts get double their share, e.g. 2.5 seconds becomes 5, and the doubled
			// value stays in partTimes.
			partTimes[partCount]*=2;
			
			m_CurrentEngine = m_GhostEngineBack;
			
			GameObject.Find("Direction").transform.localPosition = new Vector3(-0.1f, 0, 0);
		}
		else if(m_currentPart.pathName == "ForwardCrash")
		{
			pathType	= PathType.E_CRASH_FORWARD;
			
			m_CurrentEngine = m_GhostEngineFront;
			
			GameObject.Find("Direction").transform.localPosition = new Vector3(0.06f, 0, 0);
		}
		else if(m_currentPart.pathName == "ReverseCrash")
		{
			pathType	= PathType.E_CRASH_REVERSE;
			
			m_CurrentEngine = m_GhostEngineBack;
			
			GameObject.Find("Direction").transform.localPosition = new Vector3(-0.1f, 0, 0);
		}

		// m_CurrentEngine is still unset here if the first part matches none of the four names.
		m_CurrentGhostEngine	= m_CurrentEngine.GetComponent<GhostEngine>();
		
		m_CurrentGhostEngine.Init(m_currentPart, partTimes[partCount], pathType);
		
		m_CurrentGhostEngine.StartEngine();
	}
	
	private IEnumerator Delay(float time)
	{
		
		m_bIsPaused		= true;
		
		yield return new WaitForSeconds(time);
		
		m_bIsPaused		= false;
		
	}

	/// <summary>
	/// Multiplies the existing alpha rather than setting it, so each call with 0.5 halves it again.
	/// </summary>
	private void scaleAlpha(tk2dSprite _sprite, float _val)
	{
		_sprite.color	= new Color(_sprite.color.r,
		                           _sprite.color.g,
		                           _sprite.color.b,
		                           _sprite.color.a * _val);
	}
	
	/// <summary>
	/// Hides the boundaries while the ghost slides in. It copies the player's rotation, sits 0.05
	/// behind in z, then moves m_BackOffset along its own x axis, which puts it behind the player
	/// for the default -0.8.
	/// </summary>
	private void InitGhostForComingIn()
	{
		boundaries.SetActive(false);

		transform.rotation = m_carTransform.rotation;
        transform.position = m_carTransform.position - new Vector3(0, 0, 0.05f);
		transform.Translate(new Vector3(m_BackOffset, 0, 0));

		m_bGhostComingIn = true;
		
		m_bShow321Go = false;
	}	
	private bool		m_bGhostComingIn	= false;	
	private bool		m_bGhostCarReached	= false;	
	private bool		m_bShow321Go		= false;
	public static float angle 				= 0;
	/// <summary>
	/// Moves half a unit per second along local x. Arrival is tested in the ghost's own space, once
	/// the player's origin lies no more than 0.001 ahead. Level 2 always replays the 3,2,1,go
	/// animation; otherwise a 0.75 second wait calls OnGoDone directly.
	/// </summary>
	private void GhostComingIn()
	{
		transform.Translate(new Vector3(Time.deltaTime/2, 0, 0));

        if(transform.InverseTransformPoint(m_carTransform.position).x <= 0.001f)
		{
			m_bGhostCarReached = true;

			boundaries.SetActive(true);

			m_bGhostComingIn	= false;

			if(Play.LevelNum == 2)
				Play.g_isGo321Shown = false;

			if(!Play.g_isGo321Shown)
			{
				if(Play.LevelNum == 2 && Camera.mainCamera.GetComponent<Play>().isArrowPopupVisible)
				{
					Camera.mainCamera.GetComponent<Play>().HideArrowPopUp();
				}
				start321GoAnimation();
			}
			else
			{
				StartCoroutine("waitForSec");
			}
			
			// Set on both branches once the ghost has arrived.
			m_bShow321Go = true; // GO
		}
	}

	// show 3,2,1,go
	private void start321GoAnimation()
	{
		Camera.mainCamera.transform.FindChild("321Go").GetComponent<Go321>().startAnimation();
	}

	private IEnumerator waitForSec()
	{
		yield return new WaitForSeconds(0.75f);
		GameObject.Find("321Go").GetComponent<Go321>().OnGoDone();
	}
	
	
	/// <summary>
	/// Turns off physics contacts between each of the seven ghost colliders and each of the five
	/// player-car colliders, 35 pairs in all.
	/// </summary>
	private void IgnoreCollision()
	{
		
		Collider[] causeOfCollision = new Collider[7];
		
		Collider[] naturalSufferere = new Collider[5];
		
		causeOfCollision[0] = m_AICar.collider;
		causeOfCollision[1] = RearLeftWheel.collider;
		causeOfCollision[2] = RearRightWheel.collider;
		causeOfCollision[3] = FrontLeftWheel.collider;
		causeOfCollision[4] = FrontRightWheel.collider;
		causeOfCollision[5] = GameObject.Find("GhostEngineFront").collider;
		causeOfCollision[6] = GameObject.Find("GhostEngineBack").collider;
		
		GameObject car		= GameObject.Find("Car");
		
		naturalSufferere[0] = car.collider;
		naturalSufferere[1] = GameObject.Find("Rear_Left").collider;
		naturalSufferere[2] = GameObject.Find("Rear_Right").collider;
		naturalSufferere[3] = GameObject.Find("LeftWheel").collider;
		naturalSufferere[4] = GameObject.Find("RightWheel").collider;
		
		for (int i=0;i<causeOfCollision.Length;i++)
		{
			for(int j=0;j<naturalSufferere.Length;j++)
			{
				Physics.IgnoreCollision(causeOfCollision[i], naturalSufferere[j]);
			}
		}
		
	}
	
	/// <summary>
	/// Checks run in priority order: pause, drive-in, finished, parked. Parking disables the
	/// current engine once and then marks the run finished, so later steps return early.
	/// </summary>
	private void FixedUpdate() 
	{
		if(m_bIsPaused)	
			return;

		if(m_bGhostComingIn && !m_bGhostCarReached)
		{
			GhostComingIn();
			return;
		}
		
		if(m_bHasReachedDestination)
			return;
		
		if(g_CarParked)
		{
			m_CurrentEngine.SetActive(false);
			
			m_bHasReachedDestination = true;
			
			return;
		}

		if(!m_CurrentGhostEngine)
			return;

		// When the engine reports its part done, it is paused before the next part starts,
		// possibly on the other engine.
		if(m_CurrentGhostEngine.m_Done)
		{
			m_CurrentGhostEngine.Pause();

			selectPart();
		}

		// Both front wheels turn by the negated x angle of the current engine's direction
		// transform.
		FrontLeftWheel.transform.localEulerAngles = new Vector3(0, 0, -m_CurrentGhostEngine._direction.localEulerAngles.x);
		FrontRightWheel.transform.localEulerAngles = new Vector3(0, 0, -m_CurrentGhostEngine._direction.localEulerAngles.x);
	}

	public void pauseAI()
	{
		m_bIsPaused = true;
	}
	
	public void resumeAI()
	{
		m_bIsPaused = false;
	}
	
	public void stopAI()
	{
		m_bIsStopped = true;
	}

	// paused by the user
	public void Pause(string collName = "")
	{
		if(!collName.Contains("Car"))
			m_bIsPaused = true;
	}
	
	public void Resume()
	{
		m_bIsPaused = false;
	}

	private void OnTriggerExit(Collider coll)
	{
		if(coll.name == "Level_1")
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
		}
		
		if(coll.name == "Level_2")
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, -0.05f);
		}
	}
	
	/// <summary>
	/// Any collision ends the current part and starts the next one. Smoke appears at the engine
	/// unless the other object is tagged Bound.
	/// </summary>
	private void OnCollisionEnter(Collision coll)
	{
		if(coll.gameObject.tag != "Bound")
			Instantiate(m_SmokePrefab, m_CurrentEngine.transform.position, Quaternion.identity);
		
		m_CurrentGhostEngine.Pause() ;

		selectPart();
	}
	
	private void OnCollisionStay(Collision coll)
	{
	}
	
	private void OnCollisionExit(Collision coll)
	{
	}
}
