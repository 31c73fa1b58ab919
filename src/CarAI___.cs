/*
 * Drives a ghost car along one of several iTweenPath node lists by steering and pushing its
 * front-wheel rigidbodies on each physics step. Start places it on the player car's position and z
 * rotation, halves the sprite alphas, and stops it from colliding with the player car. On every
 * level except 5 it then picks a path and starts at once; on level 5, FixedUpdate first slides the
 * ghost in until its x matches the car's, and only then picks a path and starts. selectPath must
 * run before startAI, because startAI reads m_pathToTravel through GetNextPoint. A collision makes
 * the car reverse for 50 steps before it retries the same node, and the static fields share
 * parking state and elapsed time with other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarAI___ : MonoBehaviour {

	/// <summary>
	/// Candidate routes. selectPath picks one by taking the current wall-clock second modulo the
	/// list count.
	/// </summary>
	public List <iTweenPath> m_paths;
	private iTweenPath m_currentPath;

	private float m_fPercentage = 0.0f;
	private float m_fSpeed = 0.0f;

	private Vector3[] m_pathToTravel;
	private Vector3 m_currentPoint;
	private Vector3 m_nextPoint;

	private bool m_bIsPaused;
	private bool m_bHasReachedDestination;
	private bool m_bIsStopped;

	/// <summary>
	/// m_CurrentVelocity is drawn uniformly between these two bounds in Start; for example,
	/// Random.value 0.5 gives 300 + 0.5 * 300 = 450.
	/// </summary>
	private float m_MinVelocity = 300f;
	private float m_MaxVelocity = 600f;
	private float time_to_reach = 3f;
	private float angle = 10f;

	private GameObject FrontLeftWheel;
	private GameObject FrontRightWheel;

	private GameObject RearLeftWheel;
	private GameObject RearRightWheel;

	private GameObject wheelContainer;

	public static bool m_startGhostAi;

	private float initialRot;
	public float m_CurrentVelocity;
	private float m_Velocity;

	/// <summary>
	/// Static, so they are shared by all instances; Start resets them. Once g_CarParked is true,
	/// FixedUpdate ends the run and records g_TimeTaken.
	/// </summary>
	public static List <string> g_ParkedPoints;
	public static bool g_CarParked;
	public static float g_TimeTaken = 0f;

	private GameObject boundaries;

	private Transform start_;
	private Transform end_;

	private bool m_bGhostCarReached;

	private float time;
	private int nextPointIndex;
	private int i;
	private int attempts;
	private bool collisionWork;
	private bool turning;
	
	void Start () {
		if (Play.LevelNum == 5){
			boundaries = GameObject.Find("Boundaries");
			boundaries.SetActive(false);
		}
		g_ParkedPoints = new List<string>();
		g_CarParked = false;
		g_ParkedPoints.Clear();
		scaleAlpha(GetComponent<tk2dSprite>(), 0.5f);
		// Seeds Unity's random generator from level time in milliseconds before the velocity is
		// drawn.
		Random.seed = (int)(Time.time * 1000f); 
		m_CurrentVelocity = m_MinVelocity + (Random.value) * (m_MaxVelocity - m_MinVelocity);
		g_TimeTaken = 0f;

		transform.position = GameObject.Find("Car").transform.position;
		transform.rotation = Quaternion.identity;
		// Only the player car's z rotation is copied, applied on top of an identity rotation.
		transform.Rotate(new Vector3(0, 0, 1), GameObject.Find("Car").transform.rotation.eulerAngles.z);

		if (Play.LevelNum == 5){
			transform.Translate(-1f, 0f, 0f);
		}
		initialRot = transform.rotation.eulerAngles.z;
		m_bIsPaused = false;
		m_bHasReachedDestination = false;
		// Stays true until startAI clears it, so the car cannot drive before a path has been
		// chosen.
		m_bIsStopped = true;
		m_fSpeed = 1f;

		FrontLeftWheel = GameObject.Find("AI_LeftWheel");
		FrontRightWheel = GameObject.Find("AI_RightWheel");

		RearLeftWheel = GameObject.Find("AI_Rear_Left"); 
		RearRightWheel = GameObject.Find("AI_Rear_Right");

		wheelContainer = GameObject.Find("WheelContainer");

		scaleAlpha(FrontLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(FrontRightWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
		scaleAlpha(RearRightWheel.GetComponent<tk2dSprite>(), 0.5f);

		// Level 5 defers selectPath and startAI to GhostComingIn.
		if (Play.LevelNum != 5){
			selectPath();	
			startAI();
		}
		IgnoreCollision();
	}

	private void scaleAlpha(tk2dSprite _sprite, float _val){
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,_sprite.color.a*_val);
	}
	
	/// <summary>
	/// Calls Physics.IgnoreCollision for every pairing of the five ghost colliders with the five
	/// player car colliders, 25 pairs in all, so the two cars pass through each other.
	/// </summary>
	private void IgnoreCollision(){
		Collider[] aiCollider = new Collider[5];
		Collider[] carCollider = new Collider[5];
		
		aiCollider[0] = this.gameObject.collider;
		aiCollider[1] = FrontLeftWheel.collider;
		aiCollider[2] = FrontRightWheel.collider;
		aiCollider[3] = RearLeftWheel.collider;
		aiCollider[4] = RearRightWheel.collider;

		GameObject car = GameObject.Find("Car");
		carCollider[0] = car.collider;
		carCollider[1] = GameObject.Find("LeftWheel").collider;
		carCollider[2] = GameObject.Find("Rear_Left").collider;
		carCollider[3] = GameObject.Find("Rear_Right").collider;
		carCollider[4] = GameObject.Find("RightWheel").collider;

		for(int i=0;i<5;i++){
			for(int j=0;j<5;j++){
				Physics.IgnoreCollision(aiCollider[i], carCollider[j]);
			}
		}
	}

	/// <summary>
	/// Collects colliders under every object tagged AICAR and ignores collisions between each ghost
	/// collider and the first two colliders found on each traffic car.
	/// </summary>
	private void IgnoreCollisionWithtrafficCars(){
		Collider[] aiCollider = new Collider[5];
		Collider[][] trafficCarColliders = null;
		aiCollider[0] = this.gameObject.collider;
		aiCollider[1] = FrontLeftWheel.collider;
		aiCollider[2] = FrontRightWheel.collider;
		aiCollider[3] = RearLeftWheel.collider;
		aiCollider[4] = RearRightWheel.collider;
		GameObject[] trafficCars = GameObject.FindGameObjectsWithTag("AICAR");
		int i = 0;
		int j = 0;
		trafficCarColliders = new Collider[trafficCars.Length][];
		foreach(GameObject car in trafficCars){
			trafficCarColliders[i++] = car.GetComponentsInChildren<Collider>();
		}

		for(int k=0;k<5;k++){
			for(int n=0;n<trafficCars.Length;n++){
				Physics.IgnoreCollision(aiCollider[k], trafficCarColliders[n][0]);
				Physics.IgnoreCollision(aiCollider[k], trafficCarColliders[n][1]);
			}
		}
	}
	
	public void selectPath(){
		Random.seed = (int)Time.time;
		// For example, with 3 paths at second 47, 47 % 3 = 2, so the third path is chosen.
		int i = System.DateTime.Now.Second%m_paths.Count;
		m_currentPath = m_paths [i];
		Debug.Log("-------------------------------- I : "+i+"Time.time:: "+System.DateTime.Now.Second);
		// Copies the nodes and resets the node index, so GetNextPoint starts from the first node.
		m_pathToTravel = m_currentPath.nodes.ToArray ();
		m_fPercentage = 0.0f;
		nextPointIndex = 0;
	}
	
	public void startAI(){
		nextPointIndex=0;
		m_bIsPaused = false;
		m_bHasReachedDestination = false;
		m_bIsStopped = false;
		// The walk starts from the current position toward the first node; ReSetCar straightens
		// and stops the wheels, and the Delay coroutine holds the car for one second.
		m_currentPoint = transform.position;
		m_nextPoint = GetNextPoint();
		ReSetCar();
		move_back_count = 0;
		if (Play.LevelNum == 5){
			StartCoroutine("Delay", 1f);
		}else{
			StartCoroutine("Delay", 1f);
		}
	}
	
	/// <summary>
	/// Past the last node this returns Vector3.zero and still increments the index, so from then on
	/// the target is the world origin.
	/// </summary>
	private Vector3 GetNextPoint(){
		if (nextPointIndex < m_pathToTravel.Length) 	{
			return m_pathToTravel [nextPointIndex++];
		}
		else{ 
			nextPointIndex++;
			return Vector3.zero;
		}
	}

	private Vector3 GetPointOnPath(float perc_){
		return iTween.PointOnPath (m_pathToTravel, perc_);
	}

	/// <summary>
	/// Sets the pause flag for the given seconds. A shorter Delay started earlier can clear the
	/// flag while a later one is still running.
	/// </summary>
	IEnumerator Delay (float time) {
		m_bIsPaused = true;
		yield return new WaitForSeconds (time);
		m_bIsPaused = false;
	}

	void GhostComingIn(){
		// During a fixed step Time.deltaTime is the fixed step length, so a 0.02 s step moves the
		// car 0.004 units along local x.
		transform.Translate(Time.deltaTime/5f, 0f, 0f);
		if (Mathf.Abs(transform.position.x - GameObject.Find("Car").transform.position.x) <= 0.01f){
			m_bGhostCarReached = true;
			boundaries.SetActive(true);
			selectPath();	
			startAI();
		}
	}
	
	void FixedUpdate () {
		if (Play.LevelNum == 5 && !m_bGhostCarReached){
			GhostComingIn();
			return;
		}

		if(m_bIsPaused || m_bHasReachedDestination || m_bIsStopped)
			return;

		m_nextPoint.z = transform.position.z;
		m_currentPoint.z = transform.position.z;

		// Turning by -270 degrees, measuring m_nextPoint in local space and turning back gives the
		// target's offset in a frame rotated from the car's own. relative.x drives steering and
		// relative.y decides reversing.
		transform.Rotate (new Vector3 (0, 0, 1), -270.0f);
		Vector3 relative = transform.InverseTransformPoint (m_nextPoint);
		transform.Rotate (new Vector3 (0, 0, 1), +270.0f);
		// Set to 50 by a collision. The car reverses until the count runs out, then retries with a
		// 0.5 s pause; after three retries it gives up on that node and targets the next one.
		if (move_back_count > 0) {
			move_back_count--;
			if (move_back_count <= 0) {
				collisionWork = true;
				attempts++;
				if (attempts >= 3){
					m_nextPoint = GetNextPoint();
					attempts=0;
				}
				StartCoroutine ("Delay", 0.5f);
			}
			moveBack();
			return;
		}
		// Level 2 measures the angle with both vectors reversed, because on that level the car
		// always drives backwards.
		if (Play.LevelNum == 2) {
			angle = Vector3.Angle (-transform.right, m_currentPoint - m_nextPoint);
		} else {
			angle = Vector3.Angle (transform.right, m_nextPoint - m_currentPoint);
		}
		// With a Lerp factor of 1 the result is simply angle.
		turnAngle = Mathf.Lerp (FrontLeftWheel.transform.rotation.z, angle, 1f);
		// On sharp turns the speed eases toward 40% of the cruise velocity (450 becomes 180), and
		// angle is capped at 45 degrees for the reversing turns below.
		if (angle >= 45f) {
			m_Velocity = Mathf.Lerp(m_Velocity, m_CurrentVelocity*0.4f, Time.deltaTime*10);
			angle = 45f;
		} else {
			m_Velocity = Mathf.Lerp(m_Velocity, m_CurrentVelocity, Time.deltaTime);
		}
		if (Play.LevelNum == 2) {
			// Level 2 uses a fixed 1.5 times the cruise velocity and always reverses, steering by
			// the lateral offset.
			m_Velocity = m_CurrentVelocity*1.5f;
			if (relative.x > 0.05f) {	
				turnLeft (turnAngle);
			}
			
			if (relative.x < -0.05f) {		
				turnRight (turnAngle);
			}
			moveBack ();		
		} else {
			if (relative.x > 0.05f) {	
				turnLeft (turnAngle);
			}
			
			if (relative.x < -0.05f) {		
				turnRight (turnAngle);
			}
			moveFront ();
			
			// When the target lies more than 0.05 along relative.y, the car steers the opposite
			// way and backs up at half speed.
			if (relative.y > 0.05f) {
				if (relative.x > 0) {			
					turnRight (angle);
				} 
				if (relative.x < 0) {
					turnLeft (angle);
				} 
				moveBack ();
			}
		}

		// A target counts as reached inside a 0.05 box on both axes; the car then moves on to the
		// next node and clears the retry count.
		if (Mathf.Abs(relative.y) <= 0.05f && Mathf.Abs(relative.x) <= 0.05f){
			collisionWork = false;
			m_currentPoint = m_nextPoint;
			m_nextPoint = GetNextPoint();
			attempts = 0;
		}

		if (g_CarParked){
			m_bHasReachedDestination = true;
			g_TimeTaken = Time.timeSinceLevelLoad - Play.getOkClickTime;
		}
		// Resetting this to the current position makes the next step's angle measure from where
		// the car actually is.
		m_currentPoint = transform.position;

	}
	
	public void pauseAI(){
		m_bIsPaused = true;
	}
	
	public void resumeAI(){
		m_bIsPaused = false;
	}
	
	public void stopAI(){
		Debug.Log(" CarAI m_bIsStopped...........");
		m_bIsStopped = true;
	}
	
	/// <summary>
	/// Velocity points along the negative up axis of the left front wheel, scaled by deltaTime; for
	/// example, 450 * 0.02 gives 9 units per second. Both front wheels use that same axis.
	/// </summary>
	void moveFront(){
		FrontLeftWheel.rigidbody.velocity = - FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity;
		FrontRightWheel.rigidbody.velocity = - FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity;
	}
	/// <summary>
	/// Same axis as moveFront but reversed, at half the magnitude.
	/// </summary>
	void moveBack(){
		FrontLeftWheel.rigidbody.velocity = FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity/2f;
		FrontRightWheel.rigidbody.velocity = FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity/2f;
	}

	float turnAngle;
	/// <summary>
	/// Positive local z angles turn the wheels left and turnRight uses negatives; turning left also
	/// eases the speed 10% toward the cruise velocity.
	/// </summary>
	void turnLeft(float val){
		m_Velocity = Mathf.Lerp(m_Velocity, m_CurrentVelocity, 0.1f);
		FrontLeftWheel.transform.localEulerAngles = new Vector3 (0f, 0f, val);
		FrontRightWheel.transform.localEulerAngles = new Vector3 (0f, 0f, val);
	}

	void turnRight(float val){
		FrontLeftWheel.transform.localEulerAngles = new Vector3 (0f, 0f, -val);
		FrontRightWheel.transform.localEulerAngles = new Vector3 (0f, 0f, -val);
	}
	
	void ReSetCar(){
		FrontLeftWheel.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		FrontRightWheel.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		FrontLeftWheel.rigidbody.velocity = Vector3.zero;
		FrontRightWheel.rigidbody.velocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
	}
	
	/// <summary>
	/// Colliders whose name contains "Car" never pause the ghost.
	/// </summary>
	public void Pause(string collName = ""){
		if (!collName.Contains("Car"))
			m_bIsPaused = true;
	}

	public void Resume(){
		m_bIsPaused = false;
	}

	/// <summary>
	/// On leaving either level trigger, sets the car's z depth by which side of the trigger's x
	/// position it is on.
	/// </summary>
	void OnTriggerExit(Collider coll){
		if (coll.name == "Level_1"){
			if (transform.position.x < coll.transform.position.x)
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
			else
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.8f);
		}
		else if (coll.name == "Level_2"){
			if (transform.position.x > coll.transform.position.x)
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.05f);
			else
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
		}
	}

	int move_back_count = 0;
	/// <summary>
	/// A hit pauses for 0.5 s, straightens and stops the wheels, and starts the 50-step reverse
	/// countdown handled in FixedUpdate.
	/// </summary>
	void OnCollisionEnter(Collision coll){ 
		Debug.Log("////////////////////////////// collided with:: "+coll.collider.name);
		StartCoroutine("Delay", 0.5f);
		ReSetCar();
		move_back_count = 50;
	}

	void OnCollisionStay(Collision coll){
	}

	void OnCollisionExit(Collision coll){
	}

}
