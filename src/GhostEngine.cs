/*
 * Moves an object along an iTweenPath by advancing a path percentage over time, setting its
 * position directly and pointing _direction a little further along the path. Callers run Init,
 * optionally after InitWithValues copies tuning from a CarAI, then StartEngine; FixedUpdate does
 * nothing before that. Each step, GetNextPoint eases the traversal time from its start value
 * toward the target time, changes it near the end for crash and reverse path types, and advances
 * m_fPercentage. m_Done turns true once the percentage reaches 1.
 */
using UnityEngine;
using System.Collections;

public class GhostEngine : MonoBehaviour {
	
	public Transform _direction;
	

	private float m_fPercentage = 0.0f;
	private float m_Speed = 0.0f;
	private float m_timeToTake;
	private Vector3[] m_pathToTravel;
	private Vector3 m_currentPoint;
	private Vector3 m_nextPoint;
	private bool m_bIsPaused;
	private iTweenPath path;
	public bool m_Done; 
	private CarAI.PathType m_PathType;
	private float last_per = 0.0f;
	private bool m_IsReversing = false;
	private bool bStarted = false;
	private bool m_Deaccelarating = false;
	private float _time = 0f;
	private bool m_bMovingBack = false;
	private int moveback_count;
	private float SpeedTemp;

	private float MAX_SPEED = 0.08f;
	private float NORMAL_SPEED = 0.04f;
	private float REVERSE_SPEED = 0.02f;
	private float LOOK_AT_OFFSET = 0.02f;

	private float m_currentTimeToTake = 30f;
	private bool m_Accelarting = true;
	private float time_for_accelaration = 0.2f;
	private float time_for_deaccelaration = 0.5f;

	public void InitWithValues(CarAI car_ai){
		MAX_SPEED = car_ai.MAX_SPEED;
		NORMAL_SPEED = car_ai.NORMAL_SPEED;
		LOOK_AT_OFFSET = car_ai.LOOK_AT_OFFSET;
		REVERSE_SPEED = car_ai.REVERSE_SPEED;
	}

	public void Init (iTweenPath _path, float _time, CarAI.PathType _PathType) {
		Debug.Log("path type: "+ _PathType);
		m_Done = false;
		m_Accelarting = true;
		m_Deaccelarating = false;
		path = _path;
		m_pathToTravel = path.nodes.ToArray ();
		// Replaces the first node with the current position, so the path starts exactly where the
		// object is.
		m_pathToTravel[0] = this.transform.position;
		m_PathType = _PathType;
		// Starting at 50 s makes the first steps slow. For example, with a 0.02 s step and a 0.2 s
		// acceleration time, each step closes 10% of the gap to _time until it is within 0.01.
		m_currentTimeToTake = 50.0f;
		m_fPercentage = 0.0f;
		m_timeToTake = _time;
	}

	public void StartEngine(){
		bStarted = true;
		m_bIsPaused = false;
	}

	IEnumerator Delay (float time) {
		m_bIsPaused = true;
		yield return new WaitForSeconds (time);
		m_bIsPaused = false;
	}

	/// <summary>
	/// Raises m_IsReversing for the given seconds: GoBack uses 1 s and a collision uses 2 s.
	/// </summary>
	IEnumerator Back(float time){
		m_IsReversing = true;
		yield return new WaitForSeconds (time);
		m_IsReversing = false;
	}

	public void GoBack(){
		StartCoroutine ("Back", 1);
	}
	
	public void PauseForTime(float time){
		StartCoroutine ("Delay", time);
	}
	
	private void GetNextPoint(){
		if (m_Accelarting){
			m_currentTimeToTake = Mathf.Lerp(m_currentTimeToTake, m_timeToTake, Time.deltaTime/time_for_accelaration);
			if (Mathf.Abs(m_currentTimeToTake - m_timeToTake) <= 0.01f){
				m_Accelarting = false;
			}
		}
		// Past 80% of a crash path, the time eases toward a tenth of the target time, which speeds
		// the object up.
		if (m_PathType == CarAI.PathType.E_CRASH_FORWARD || m_PathType == CarAI.PathType.E_CRASH_REVERSE){
			if (m_fPercentage >= 0.8f){
				m_currentTimeToTake = Mathf.Lerp(m_currentTimeToTake, m_timeToTake*0.1f, Time.deltaTime);
			}
		}

		// Past 95% of a reverse or untyped path, the time eases back toward 30 s, which slows the
		// object down.
		if (m_PathType == CarAI.PathType.E_REVERSE || m_PathType == CarAI.PathType.E_NONE){
			if (m_fPercentage >= 0.95f){
				m_currentTimeToTake = Mathf.Lerp(m_currentTimeToTake, 30, Time.deltaTime/time_for_deaccelaration);
			}
		}
		// m_fPercentage is advanced inside the call; the next point lies one more step ahead.
		m_currentPoint = iTween.PointOnPath(m_pathToTravel,m_fPercentage += Time.deltaTime/m_currentTimeToTake);   
		m_nextPoint = iTween.PointOnPath(m_pathToTravel,m_fPercentage + Time.deltaTime/m_currentTimeToTake);
	}
	
	private Vector3 GetPointOnPath(float perc_){
		return iTween.PointOnPath(m_pathToTravel, perc_);
	}

	void FixedUpdate () {
		
		if (!bStarted)
			return;
		
		// Checked before the pause test, so m_Done can turn true while the engine is paused.
		if(m_fPercentage>=1.0f){
			m_Done = true;
		}
		
		if(m_bIsPaused)
			return;

		GetNextPoint();

		m_currentPoint.z = transform.position.z;
		m_nextPoint.z= transform.position.z;
		
		updateEngine ();
	}
	
	public void updateEngine(){
		transform.position = m_currentPoint;
		// Aims _direction at the point LOOK_AT_OFFSET (0.02 by default) further along the path.
		_direction.transform.LookAt(GetPointOnPath(m_fPercentage+LOOK_AT_OFFSET));
	}

	public void OnCollisionEnter(Collision coll){
		StartCoroutine ("Back", 2f);	
		Debug.Log("1");
	}
	
	public void Pause(){
		m_bIsPaused = true;
	}

	public void Resume(){
		m_bIsPaused = false;
	}
}
