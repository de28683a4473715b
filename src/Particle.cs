/*
 * Activates one chosen child particle system per Setup and, in oneShot mode, deactivates the whole
 * object once that system has finished; disabling turns every child system off so the next Setup
 * starts clean.
 */
using UnityEngine;

public class Particle : MonoBehaviour {

	private ParticleSystem[] ps;
	private int par;
	private bool alive;
	public bool oneShot = true;

	void Awake() {
		ps = GetComponentsInChildren<ParticleSystem>();
	}

	void Update () {
		if (alive && oneShot) {
			if (!ps[par].IsAlive()) {
				gameObject.SetActive(false);
			}
		}
	}

	void OnDisable() {
		alive = false;
		for (int i = 0; i < ps.Length; i++) {
			ps[i].gameObject.SetActive(false);
		}
	}

	public void Setup(int n, Vector3 lookAt = default(Vector3)) {

		par = n;
		ps[par].gameObject.SetActive(true);

		if (lookAt != default(Vector3)) {
			transform.rotation = Quaternion.LookRotation(lookAt - transform.position);
		}

		alive = true;

	}
	
}
