/*
 * Calls BackOff(false) on every physics step that an object named "Player" stays inside this
 * trigger.
 */
using UnityEngine;

public class PushPlayerOff:MonoBehaviour{
	private Player p;

	void Awake(){
		p=GameObject.Find("Player").GetComponent<Player>();
	}

	void OnTriggerStay(Collider c){
		if (c.name=="Player")
		  p.BackOff(false);
	}
}
