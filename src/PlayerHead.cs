/*
 * While the head trigger overlaps terrain or a PushPlayerOff object, it calls BackOff(true) on
 * every physics step.
 */
using UnityEngine;

public class PlayerHead:MonoBehaviour{
	private Player p;

	void Awake(){
		p=GameObject.Find("Player").GetComponent<Player>();
	}

	void OnTriggerStay(Collider other){
		TerrainType terrain=other.gameObject.GetComponent<TerrainType>();
		PushPlayerOff push=other.gameObject.GetComponent<PushPlayerOff>();
		if (terrain!=null || push!=null)
		  p.BackOff(true);
	}
}
