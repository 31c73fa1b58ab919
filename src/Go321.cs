/*
 * Plays a 3-2-1-Go countdown in which each child is shown while its "show" iTween event plays, and
 * the On3Done, On2Done, On1Done and OnGoDone handlers hide it and start the next. Nothing runs
 * until startAnimation is called, and that needs Start to have cached the events first.
 */
using UnityEngine;

public class Go321 : MonoBehaviour {

	private iTweenEvent event_3;
	private iTweenEvent event_2;
	private iTweenEvent event_1;
	private iTweenEvent event_go;
	
	private CarAI carAi;

	void Start () {
		carAi = GameObject.Find("GhostCar").GetComponent<CarAI>();
		transform.FindChild("3").renderer.enabled = false;
		transform.FindChild("2").renderer.enabled = false;
		transform.FindChild("1").renderer.enabled = false;
		transform.FindChild("Go").renderer.enabled = false;

		event_3 = iTweenEvent.GetEvent(transform.FindChild("3").gameObject, "show");
		event_2 = iTweenEvent.GetEvent(transform.FindChild("2").gameObject, "show");
		event_1 = iTweenEvent.GetEvent(transform.FindChild("1").gameObject, "show");
		event_go = iTweenEvent.GetEvent(transform.FindChild("Go").gameObject, "show");
	}
	
	public void startAnimation(){
		transform.FindChild("3").renderer.enabled = true;
		event_3.Play();
	}

	void On3Done(){
		transform.FindChild("3").renderer.enabled = false;
		transform.FindChild("2").renderer.enabled = true;
		event_2.Play();
	}

	void On2Done(){
		transform.FindChild("2").renderer.enabled = false;
		transform.FindChild("1").renderer.enabled = true;
		event_1.Play();
	}

	void On1Done(){
		transform.FindChild("1").renderer.enabled = false;
		transform.FindChild("Go").renderer.enabled = true;
		event_go.Play();
	}

	public void OnGoDone(){
		transform.FindChild("Go").renderer.enabled = false;
		// Once Go finishes, the countdown is marked done, the click time is recorded, button
		// popups are cleared, the ghost car's engine starts and this object deactivates itself.
		Play.g_Go321Done = true;
	Play.setOkClickTime(Time.timeSinceLevelLoad);
	Game.IsButtonPopup = false;
	carAi.InitGhostEngine();
	gameObject.SetActive(false);
	}
}
