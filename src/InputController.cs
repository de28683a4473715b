/*
 * Wraps Unity input axes and buttons in methods that return neutral values while input is blocked,
 * either globally through the static flag or per object through disabledLocal, which follows pause
 * events.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

	public static bool disabled = false;
	public bool disabledLocal;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnEnable() {

		PauseMenu.Pause += Paused;

	}

	void OnDisable() {

		PauseMenu.Pause -= Paused;

	}

	void Paused(bool p) {

		// An object named PauseMenu is left unaffected, so it keeps reading input while the others
		// are blocked.
		if (transform.name != "PauseMenu") {
			disabledLocal = p;
		}

	}

	public Vector3 Axis1() {
		
		if (disabled || disabledLocal) {
			return Vector3.zero;
		}
		
		Vector3 v = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		// Input shorter than 0.1 is treated as none, and a diagonal such as (1,0,1) is normalized
		// to about (0.71,0,0.71) so it is no longer than a straight push.
		if (v.sqrMagnitude < 0.01f) { v = Vector3.zero; }
		if (v.sqrMagnitude > 1) { v.Normalize(); }
		return v;
		
	}

	/// <summary>
	/// press picks the query: 0 for held, 1 for pressed this frame, 2 for released this frame; any
	/// other value acts as held.
	/// </summary>
	public bool Start(int press = 0) {
		
		if (disabled || disabledLocal) {
			return false;
		}
		
		bool v = Input.GetButton("Start");
		if (press == 1) { v = Input.GetButtonDown("Start"); }
		if (press == 2) { v = Input.GetButtonUp("Start"); }
		return v;
		
	}
	
	/// <summary>
	/// Same press convention as Start.
	/// </summary>
	public bool Attack(int press = 0) {
		if (disabled || disabledLocal) {
			return false;
		}
		bool v = Input.GetButton("Attack");
		if (press == 1) { v = Input.GetButtonDown("Attack"); }
		if (press == 2) { v = Input.GetButtonUp("Attack"); }
		return v;
	}
	
	public bool Jump(int press = 0) {
		
		if (disabled || disabledLocal) {
			return false;
		}
		
		bool v = Input.GetButton("Jump");
		if (press == 1) { v = Input.GetButtonDown("Jump"); }
		if (press == 2) { v = Input.GetButtonUp("Jump"); }
		return v;
		
	}

	public bool Etc(int press = 0) {
		
		if (disabled || disabledLocal) {
			return false;
		}
		
		bool v = Input.GetButton("Etc");
		if (press == 1) { v = Input.GetButtonDown("Etc"); }
		if (press == 2) { v = Input.GetButtonUp("Etc"); }
		return v;
		
	}
	
}
