/*
 * Pans the main camera from the parking slot to the car at level start while Play is disabled,
 * clamping each position to Play's camera bounds. Init sets up the pan and a one-second hold, or,
 * when the pan is switched off, just resumes the ghost car AI. Update interpolates toward the car,
 * and once a frame's step is near zero, wrapThings re-enables Play, shows YouPopup and removes
 * this component.
 */
using UnityEngine;
using System.Collections;

public class InitialPanCam : MonoBehaviour {

	private GameObject parking_slot;
	private GameObject car;
	private GameObject camera;
	private Vector3 toMove;
	private Rect CamBounds;
	private Transform myTransform;
	private Transform carTransform;
	private Play play;
	private GameObject you;

	private bool m_Paused;
	private float timeSinceStart;
	public float timeToTake = 0.25f;
	private Vector3 old_pos;
	private Vector3 pos;
	private Vector2 vel = new Vector2(0, 0);
	private bool first = true;
	
	public void Init () {
		you = GameObject.Find("YouPopup");
		you.transform.localScale = new Vector3(0f,0f,0f);
		if (!Game.INITIAL_PANCAM_ON){
			m_Paused = true;
			GameObject.Find("GhostCar").GetComponent<CarAI>().resumeAI();
			Destroy(this);
			return;
		}

		// Level 9 starts the pan from the animated slot object instead.
		if (Play.LevelNum == 9){
			parking_slot = GameObject.Find("ParkingSlotAnim");
		}else{
			parking_slot = GameObject.Find("ParkingSlot");
		}
		car = GameObject.Find("Car");
		carTransform = car.transform;
		toMove = car.transform.position-parking_slot.transform.position;
		camera = Camera.main != null ? Camera.main.gameObject : null;
		if (camera == null){
			camera = GameObject.Find("Main Camera");
		}
		play = camera.GetComponent<Play>();

		play.enabled = false;
		CamBounds = play.CamBounds;
		myTransform = camera.transform;
		myTransform.position = parking_slot.transform.position;
		LimitCam();
		m_Paused = false;
		// Calling Update here runs its first-frame branch at once, placing the camera on the slot
		// before the delay pauses it.
		Update();
		Delay(1);
	}

	private void Delay(float t){
		StartCoroutine("DelayProc", t);
	}
	IEnumerator DelayProc(float _time) {
		m_Paused = true;
		yield return new WaitForSeconds (_time);
		m_Paused = false;
	}

	void Update () {
		if (m_Paused)
			return;

		timeSinceStart += Time.deltaTime;
		if(first){
			pos = parking_slot.transform.position;
			old_pos = pos;
			myTransform.position = new Vector3(pos.x, pos.y, -10f);
			first = false;
			LimitCam();
			return;
		}
		old_pos  = pos;

		// Time spent paused is not counted, since Update returns before adding deltaTime; with the
		// default timeToTake of 0.25, the ratio reaches 1 after 0.25 s of unpaused time, and Lerp
		// clamps it, so the camera settles on the car.
		pos = Vector3.Lerp( parking_slot.transform.position, car.transform.position, timeSinceStart/timeToTake);
		myTransform.position = new Vector3(pos.x,pos.y,-10f);
		LimitCam();
		// After Lerp reaches the car the step drops below 0.0001 and the pan ends; a car standing
		// on the slot ends it on the first moving frame.
		if(Mathf.Abs(Vector2.Distance(new Vector2(old_pos.x, old_pos.y), new Vector2(pos.x,pos.y))) <=  0.0001f){
			wrapThings();
		}
	}

	/// <summary>
	/// CamBounds is read as minimum x and y plus maximum x in width and maximum y in height, not as
	/// a size.
	/// </summary>
	private void LimitCam(){
		if (myTransform.position.x < CamBounds.x){
			myTransform.position = new Vector3(CamBounds.x, myTransform.position.y, myTransform.position.z);
		}else if(myTransform.position.x > CamBounds.width){
			myTransform.position = new Vector3(CamBounds.width, myTransform.position.y, myTransform.position.z);
		}
		
		if (myTransform.position.y> CamBounds.height){
			myTransform.position = new Vector3(myTransform.position.x, CamBounds.height, myTransform.position.z);
		}else if(myTransform.position.y < CamBounds.y){
			myTransform.position = new Vector3(myTransform.position.x, CamBounds.y, myTransform.position.z);
		}
	}

	private void wrapThings(){
		iTweenEvent.GetEvent(you,"Show").Play();
		play.enabled = true;
		// Level 2 shows the arrow popup only while Game.ArrowPopupShown is unset; levels 1 and
		// above 25 do not resume the AI here.
		if (Play.LevelNum == 2){
			if (!Game.ArrowPopupShown){
				Game.ArrowPopupShown = true;
				play.ShowArrowPopUp();
			}
			GameObject.Find("GhostCar").GetComponent<CarAI>().resumeAI();
		}else if (Play.LevelNum>2 && Play.LevelNum <= 25){
			GameObject.Find("GhostCar").GetComponent<CarAI>().resumeAI();
		}
		Destroy(this);
		
	}
}
