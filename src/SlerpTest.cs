/*
 * Orbits this object around target at a fixed distance. Each frame, horizontal mouse movement
 * turns both the offset and the facing by the same yaw about world up.
 */
using UnityEngine;

public class SlerpTest : MonoBehaviour {

public Transform target;

private Vector3 offset;
public float distance = 10,sensitivity = 3;

	void Start () {
		offset = (transform.position - target.position).normalized * distance;
		transform.position = target.position + offset;
	}
	
	void Update () {
		
		float mouseDist = Input.GetAxis("Mouse X") * sensitivity;
		
		Quaternion rot = Quaternion.AngleAxis(mouseDist, Vector3.up);

		offset = rot * offset; 

		transform.rotation = rot * transform.rotation;
		
		transform.position = target.position + offset;
	
	}
}
