/*
 * Drives a half-transparent AI car along iTweenPath routes by steering its front wheels and
 * setting their rigidbody velocity toward a target point. Start halves the sprite alpha, blocks
 * collisions with the player car, picks the first route and starts after a one second pause. Each
 * physics step puts the next target point in the car's rotated local space to choose a direction
 * and a steering side. A target that is close enough advances progress along the path. Reaching
 * the end records the time and restarts on the next route in turn.
 */
using UnityEngine;
using System.Collections;

public class CarAIInterpol : MonoBehaviour 
{

	public System.Collections.Generic.List<iTweenPath> m_paths;
	
	private iTweenPath m_currentPath;
	
	/// <summary>
	/// Progress along the current route from 0 to 1, the value passed to iTween.PointOnPath.
	/// </summary>
	private float m_fPercentage;
	private float m_fSpeed;
	
	private Vector3[] m_pathToTravel;
	private Vector3 m_currentPoint;
	private Vector3 m_nextPoint;
	
	private bool m_bIsPaused;
	private bool m_bHasReachedDestination;
	private bool m_bIsStopped;
	
	private GameObject FrontLeftWheel;
	private GameObject FrontRightWheel;
	
	private GameObject RearLeftWheel;
	private GameObject RearRightWheel;
	
	private float initialRot;
	private float m_Velocity;
	/// <summary>
	/// Speed scale picked once in Start, uniformly between the minimum and maximum, e.g.
	/// Random.value 0.5 gives 450.
	/// </summary>
	private float m_MinVelocity = 300f;
	private float m_MaxVelocity = 600f;
	
	private int pathCounter=0;
	
	public Transform temp;
	
	private int move_back_count=0;
	private int attempts=0;
	
	private bool collisionWork;
	
    float       angle = 10;
	
	/// <summary>
	/// Time since level load when the car last finished a route; reset to 0 in Start.
	/// </summary>
	public static float g_TimeTaken = 0;
	
	void Start() {
		
		scaleAlpha(GetComponent<tk2dSprite>(), 0.5f);
		
		m_Velocity = (m_MinVelocity + Random.value*(m_MaxVelocity - m_MinVelocity));
		Debug.Log("************************** m_velocity"+m_Velocity);
		
		g_TimeTaken = 0;
		
		transform.position = GameObject.Find("Car").transform.position;
		
		transform.rotation = Quaternion.identity;
		
		transform.Rotate(new Vector3(0, 0, 1), GameObject.Find("Car").transform.rotation.eulerAngles.z);
		
		initialRot =  transform.rotation.eulerAngles.z;
		
		m_bIsPaused  			= false;
		m_bHasReachedDestination= false;
		m_bIsStopped			= true;
		
		m_fSpeed 				= 0.05f;
		
		
		FrontLeftWheel 	= GameObject.Find("AI_LeftWheel");
		FrontRightWheel = GameObject.Find("AI_RightWheel");
		
		RearLeftWheel	= GameObject.Find("AI_Rear_Left");
		RearRightWheel	= GameObject.Find("AI_Rear_Right");
		
		scaleAlpha(FrontLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(FrontRightWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearRightWheel.GetComponent<tk2dSprite>(), 0.5f);
		
		IgnoreCollision();
		
		selectPath();
		
		startAI();
		
		// Advances progress one more step beyond the one taken in startAI.
		GetNextPoint();
	}
	
	private void scaleAlpha(tk2dSprite _sprite, float _val)
	{
		_sprite.color	= new Color(_sprite.color.r,
		                           _sprite.color.g,
		                           _sprite.color.b,
		                           _sprite.color.a * _val);
	}
	
	
	private void IgnoreCollision()
	{
		
		Collider[] causeOfCollision = new Collider[5];
		
		Collider[] naturalSufferere = new Collider[5];
		
		causeOfCollision[0] = gameObject.collider;
		causeOfCollision[1] = FrontLeftWheel.collider;
		causeOfCollision[2] = FrontRightWheel.collider;
		causeOfCollision[3] = RearLeftWheel.collider;
		causeOfCollision[4] = RearRightWheel.collider;
		
		GameObject car		= GameObject.Find("Car");
		
		naturalSufferere[0] = car.collider;
		naturalSufferere[1] = GameObject.Find("LeftWheel").collider;
		naturalSufferere[2] = GameObject.Find("Rear_Left").collider;
		naturalSufferere[3] = GameObject.Find("Rear_Right").collider;
		naturalSufferere[4] = GameObject.Find("RightWheel").collider;
		
		// Blocks all 25 pairs between the AI car's five colliders and the player car's five.
		for (int i=0;i<5;i++)
		{
			for(int j=0;j<5;j++)
			{
				Physics.IgnoreCollision(causeOfCollision[i], naturalSufferere[j]);
			}
		}
		
	}
	
	public void selectPath()
	{
		Random.seed = (int)Time.time;
		
		// Picks routes round-robin, e.g. pathCounter 0, 1, 2 with two routes gives routes 0, 1, 0.
		m_currentPath = m_paths[pathCounter++%m_paths.Count];
		
		m_pathToTravel = m_currentPath.nodes.ToArray();
		
		m_fPercentage 	= 0;
	}
	
	/// <summary>
	/// Resets the flags, steps to the first target, stops the wheels and moves the car there. The
	/// Delay coroutine then holds FixedUpdate off for one second.
	/// </summary>
	public void startAI()
	{
		m_fPercentage 	= 0;
		m_bIsPaused  			= false;
		m_bHasReachedDestination= false;
		m_bIsStopped			= false;
		
		GetNextPoint();
		
		ReSetCar();
		
		transform.position 		= m_currentPoint;
		
		move_back_count =0;
		
		StartCoroutine("Delay", 1.0f);
	}
	
	
	
	/// <summary>
	/// Steps progress by m_fSpeed * 0.01, which is 0.0005 at the default speed, so about 2000 steps
	/// cover a route. m_nextPoint looks one further step ahead without moving progress.
	/// </summary>
	private void GetNextPoint() 
	{
		
		m_currentPoint 	= iTween.PointOnPath(m_pathToTravel, m_fPercentage += (m_fSpeed * 0.01f));
		
		m_nextPoint 	= iTween.PointOnPath(m_pathToTravel, m_fPercentage + (m_fSpeed * 0.01f));
		
		Debug.Log("---------get next point Ai");
		
	}
	
	private Vector3 GetPointOnPath(float perc_)
	{
		return iTween.PointOnPath(m_pathToTravel, perc_);
	}
	
	private IEnumerator Delay(float time)
	{
		
		m_bIsPaused		= true;
		
		yield return new WaitForSeconds(time);
		
		m_bIsPaused		= false;
		
	}
	
	private void FixedUpdate() 
	{
		
		if(m_bIsPaused || m_bHasReachedDestination || m_bIsStopped)	
			return;
		
		
		// Turning by -270 degrees before InverseTransformPoint and back after gives the target in
		// the car's frame turned about z, while leaving the car's final rotation unchanged.
		transform.Rotate(new Vector3(0, 0, 1), -270);
		Vector3 targetRelPos = transform.InverseTransformPoint(m_nextPoint);
		transform.Rotate(new Vector3(0, 0, 1), +270);
		
		// With t of 1, LerpAngle returns the new value outright: the angle between the car's up
		// axis and the segment to the next point, capped at 25 degrees below.
		angle = Mathf.LerpAngle(angle, Vector3.Angle(transform.up, (m_nextPoint - m_currentPoint)),1);
		
		if(angle>25f)
			angle = 25f;
		
		
		
		// Outside a 0.05 dead zone in y the car drives one way or the other. Steering needs x
		// beyond 0.02 in this branch but any nonzero x in the other.
		if (targetRelPos.y<-0.05f)													// moving front
		{
			Debug.Log("---------back");
			if (targetRelPos.x>0.02f)
			{
				turnLeft(angle);			
			}
			if (targetRelPos.x<-0.02f)
			{
				turnRight(angle);
			}
			moveFront();
		}
		
		if (targetRelPos.y>0.05f)	// moving back
		{
			Debug.Log("---------front");
			if (targetRelPos.x>0f)
			{
				turnRight(angle);
			}
			if (targetRelPos.x<0f)
			{
				turnLeft(angle);
			}
			moveBack();	
			
		}
		
		// Progress advances only once the target is within 0.05 in y and 0.5 in x, so the car
		// keeps chasing a fixed target until it reaches it.
		if ((Mathf.Abs(targetRelPos.y)<=0.05f) && ((Mathf.Abs(targetRelPos.x)<=0.5f) ))
		{
			GetNextPoint();
			
		}
		
		// startAI clears m_bHasReachedDestination again, so the car keeps looping through routes.
		if(m_fPercentage >= 1.0f)
		{
			m_bHasReachedDestination = true;
			
			g_TimeTaken = Time.timeSinceLevelLoad;
			
			selectPath();
			
			startAI();
			
		}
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
	
	private void moveFront()
	{
		Debug.Log("moving front");
		// Forward drive sets velocity against the wheel's up axis, scaled by the step time;
		// moveBack goes the other way at half speed.
		FrontLeftWheel.rigidbody.velocity   = -FrontLeftWheel.transform.up  *Time.deltaTime*(m_Velocity);
		FrontRightWheel.rigidbody.velocity  = -FrontLeftWheel.transform.up  	*Time.deltaTime*(m_Velocity);
	}
	
	private void moveBack()
	{
		Debug.Log("moving back");
		FrontLeftWheel.rigidbody.velocity   = FrontLeftWheel.transform.up  	* Time.deltaTime*(m_Velocity/2);
		FrontRightWheel.rigidbody.velocity  = FrontLeftWheel.transform.up  	* Time.deltaTime*(m_Velocity/2);
	}
	
	private void turnLeft(float val)
	{
		FrontLeftWheel.transform.localEulerAngles	= new Vector3(0, 0, val);
		FrontRightWheel.transform.localEulerAngles	= new Vector3(0, 0, val);
		
	}
	
	private void turnRight(float val)
	{
		FrontLeftWheel.transform.localEulerAngles	= new Vector3(0, 0, -val);
		FrontRightWheel.transform.localEulerAngles	= new Vector3(0, 0, -val);
		
	}
	
	private void rePositionWheels()
	{
		FrontLeftWheel.transform.localEulerAngles	= new Vector3(0, 0, Mathf.Lerp(FrontLeftWheel.transform.localEulerAngles.z, 0, Time.deltaTime));
		
		FrontRightWheel.transform.localEulerAngles	= new Vector3(0, 0, Mathf.Lerp(FrontLeftWheel.transform.localEulerAngles.z, 0, Time.deltaTime));
	}
	
	/// <summary>
	/// Straightens the front wheels and zeroes their velocity and the body's.
	/// </summary>
	private void ReSetCar()
	{
		FrontLeftWheel.transform.localEulerAngles	= new Vector3(0, 0, 0);
		FrontRightWheel.transform.localEulerAngles	= new Vector3(0, 0, 0);
		
		FrontLeftWheel.rigidbody.velocity 	= Vector3.zero;
		FrontRightWheel.rigidbody.velocity 	= Vector3.zero;
		
		rigidbody.velocity 					= Vector3.zero;
		
	}
	
	public void Pause(string collName = "")
	{
		Debug.Log("pause.......");
		m_bIsPaused = true;
	}
	
	public void Resume()
	{
		m_bIsPaused = false;
	}
	
	/// <summary>
	/// Leaving a trigger named Level_1 or Level_2 sets the car's z depth by which side of the
	/// trigger's x position it is on.
	/// </summary>
	private void OnTriggerExit(Collider coll)
	{
		Debug.Log("//////////////////////////////collided");
		
		if(coll.name == "Level_1")
		{
			if(transform.position.x < coll.transform.position.x)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
			}
			else
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.8f);
			}
		}
		
		if(coll.name == "Level_2")
		{
			if(transform.position.x > coll.transform.position.x)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.05f);
			}
			else 
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
			}
		}
	}
	
	/// <summary>
	/// A collision stops the car in place; FixedUpdate sets the wheel velocity again on the next
	/// step.
	/// </summary>
	private void OnCollisionEnter(Collision coll)
	{
		ReSetCar();
		move_back_count = 50;
	}
	
	private void OnCollisionStay(Collision coll)
	{
	}
	
	private void OnCollisionExit(Collision coll)
	{
		Debug.Log("Collision Exit.......");
	}
}
