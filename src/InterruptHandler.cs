/*
 * Survives scene loads and quits the application while Escape is held.
 */
using UnityEngine;

public class InterruptHandler : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
		if(Input.GetKey(KeyCode.Escape)) 
		{	
			Debug.Log("****Quit****");
			Application.Quit();
		}
	}
}
