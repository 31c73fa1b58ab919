/*
 * Forwards non-Bound collisions and all trigger exits to the parent object, switching this sprite
 * to Opp_2 on each such hit.
 */
using UnityEngine;

public class CarSensor : MonoBehaviour {

	void OnCollisionEnter(Collision coll){
		if(coll.gameObject.tag != "Bound"){
			GetComponent<tk2dSprite>().spriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("Opp_2");
			transform.parent.SendMessage("OnCollisionEnter", coll);
		}
	}

	void OnTriggerExit(Collider coll){
		transform.parent.SendMessage("OnTriggerExit", coll);
	}
}
