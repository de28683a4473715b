/*
 * Drives an orbiting third-person camera rig. Update turns gamepad stick input, or a cursor
 * resting near a screen edge, into pitch and yaw held in rotMove, clamps the pitch, and moves the
 * child camera nearer or farther as it tilts; it then hides walls between the camera and two side
 * probe points. LateUpdate keeps the rig 7 units above the player. Interact and EndInteract start
 * snap coroutines that share the snapping and canFreeRotate flags, so only one snap runs at a time
 * and free rotation stays off until it ends.
 */
using System.Collections;
using UnityEngine;

public class PlayerCamera:MonoBehaviour{
	public TextBox[] textBox;

	public static bool MOUSE=true,
		INVERSE_H=false,
		INVERSE_V=true;

	private GameObject playerModel;
	private Transform player,
		myCamera,
		playerDir,
		focusPoint,
		camPosFocus;
	private bool canFreeRotate=true,
		snapping;

	private InputController input;
	/// <summary>
	/// clampRotX keeps the minimum pitch in x and the maximum in z; clampCamZ keeps the camera z
	/// offset change at minimum pitch in x, the base z in y, and the change at maximum pitch in z.
	/// </summary>
	private Vector3 clampRotX=new Vector3(-40,0,60),
		clampCamZ=new Vector3(6,-13,-7),
		rotMove;
	private Vector2 rotSpeedMouse=new Vector2(600,400),
		rotSpeedGamepad=new Vector2(200,150);
	private float rotSpeedSlow=0.25f;
	private float snapSpeed=0.002f;
	private Vector3 camPosDefault=new Vector3(0,0,-13);
	private Quaternion camRotDefault=Quaternion.Euler(5,0,0);

	private Talkable myInteraction;

	private LayerMask wallLayer;
	public static WallCast[] hitWall=new WallCast[2];
	private Transform[] wallCast=new Transform[2];

	void Start(){
		player=GameObject.Find("Player").transform;
		playerModel=player.Find("Model").gameObject;
		myCamera=Camera.main.transform;
		playerDir=transform.Find("Player Direction");
		input=GetComponent<InputController>();

		transform.rotation=player.rotation;
		transform.rotation=Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,0);
		rotMove=transform.eulerAngles;

		// Bit mask that selects only the WallCast layer for the linecasts.
		wallLayer=1<<LayerMask.NameToLayer("WallCast");
		wallCast[0]=transform.Find("WallCastL");
		wallCast[1]=transform.Find("WallCastR");
	}

	void Update(){
		// Toggle Mouse
		if (Input.GetKeyDown(KeyCode.F5))
		  MOUSE=!MOUSE;


		if (canFreeRotate && !InputController.disabled){
			float x=Input.GetAxis("Horizontal2")*rotSpeedGamepad.x,
				y=Input.GetAxis("Vertical2")*rotSpeedGamepad.y;

			Vector3 mp=CameraRez.MousePosition;
			int w=CameraRez.ScreenWidth,h=CameraRez.ScreenHeight;
			// Maps the cursor to -1..1 from the screen centre, takes its absolute value and
			// subtracts 0.5, so the result is positive only in the outer quarter on each side. For
			// example, w=1000 and x=950 gives (0.9-0.5)*600=240.
			float rmx=(Mathf.Abs(mp.x/w*2-1)-0.5f)*rotSpeedMouse.x,
				rmy=(Mathf.Abs(mp.y/h*2-1)-0.5f)*rotSpeedMouse.y;
			// Contains includes the minimum and excludes the maximum, so the cursor counts only
			// from 1 to just under the width and height; off-window positions do not turn the
			// camera.
			Rect m=new Rect(1,1,w-1,h-1);
			if (MOUSE && m.Contains(mp)){
				if (rmx>0 || rmy>0){
					if (mp.x<w/4)
						x=-rmx;
					if (mp.x>w-w/4)
						x=rmx;
					if (mp.y<h/4)
						y=rmy;
					if (mp.y>h-h/4)
						y=-rmy;
				}
			}

			if (INVERSE_H)
				x=-x;
			// INVERSE_V defaults to true, which leaves y as read.
			if (!INVERSE_V)
				y=-y;

			// Quarter speed while Etc() is held.
			if (input.Etc()){
				x*=rotSpeedSlow;
				y*=rotSpeedSlow;
			}

			// Distance comes from last frame's pitch. At pitch 30 it is -7/60*30-13=-16.5. At -40
			// it is 6-13=-7, closer.
			Vector3 localPos=myCamera.localPosition;
			if (rotMove.x>0)
				localPos.z=clampCamZ.z/clampRotX.z*rotMove.x+clampCamZ.y;
			if (rotMove.x<0)
				localPos.z=clampCamZ.x/clampRotX.x*rotMove.x+clampCamZ.y;
			myCamera.localPosition=localPos;

			rotMove+=new Vector3(y*Time.deltaTime,x*Time.deltaTime,0);
			// Only pitch is clamped; yaw accumulates freely.
			rotMove.x=Mathf.Clamp(rotMove.x,clampRotX.x,clampRotX.z);
			transform.eulerAngles=rotMove;

			if (Input.GetButtonDown("Camera Snap"))
				StartCoroutine(SnapToDefault());
		}

		// Wall hiding runs even while rotation is locked.
		WallClip(0);
		WallClip(1);
	}

	void LateUpdate(){
		transform.position=new Vector3(player.position.x,player.position.y+7,player.position.z);
		playerDir.eulerAngles=new Vector3(0,transform.eulerAngles.y,0);
	}

	public void Interact(Talkable tk){
		myInteraction=tk;
		if (canFreeRotate)
		  StartCoroutine(SnapToInteract(myInteraction.focusPoint));
	}

	public void EndInteract(){
		StartCoroutine(SnapToDefault());
	}

	/// <summary>
	/// Returns the camera to its default local pose. The 0.1 s wait keeps free rotation off briefly
	/// after arrival.
	/// </summary>
	IEnumerator SnapToDefault(){
		if (snapping)
		  yield break;
		snapping=true;

		canFreeRotate=false;
		yield return StartCoroutine(Snap(camPosDefault,camRotDefault,snapSpeed,true));
		yield return new WaitForSeconds(0.1f);
		canFreeRotate=true;

		snapping=false;
	}

	/// <summary>
	/// Runs the default snap first, then moves the camera in world space to the player's LookPoint,
	/// facing the focus point.
	/// </summary>
	IEnumerator SnapToInteract(Transform fPoint){
		if (snapping)
		  yield break;
		snapping=true;

		camPosFocus=player.Find("LookPoint");
		focusPoint=fPoint;
		canFreeRotate=false;

		yield return StartCoroutine(Snap(camPosDefault,camRotDefault,snapSpeed,true));
		Quaternion camRotFocus=Quaternion.LookRotation(focusPoint.position-camPosFocus.position);
		yield return StartCoroutine(Snap(camPosFocus.position,camRotFocus,snapSpeed,false));

		snapping=false;
	}

	IEnumerator Snap(Vector3 camEndPos,Quaternion camEndRot,float sp,bool isLocal){
		float elapsedTime=0;
		Quaternion rotStart=transform.rotation,
			rotEnd=player.rotation;
		Vector3 camStartPos=isLocal?myCamera.localPosition:myCamera.position;
		Quaternion camStartRot=isLocal?myCamera.localRotation:myCamera.rotation;

		// Duration is sp times the angle in degrees between rig and player. At 90° this is
		// 0.002*90=0.18 s. If the angle is 0, it uses ten times the camera distance instead:
		// distance 5 gives 0.1 s. If both are 0, the loop is skipped.
		sp*=Quaternion.Angle(rotStart,rotEnd)>0?Quaternion.Angle(rotStart,rotEnd):Vector3.Distance(camStartPos,camEndPos)*10;
		while (elapsedTime<sp){
			elapsedTime+=Time.deltaTime;

			transform.rotation=Quaternion.Slerp(rotStart,rotEnd,elapsedTime/sp);
			// Strips roll left by the slerp.
			transform.rotation=Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,0);

			if (isLocal){
				myCamera.localPosition=Vector3.Lerp(camStartPos,camEndPos,elapsedTime/sp);
				myCamera.localRotation=Quaternion.Slerp(camStartRot,camEndRot,elapsedTime/sp);

				if (elapsedTime/sp>0.2f)
				  playerModel.SetActive(true);
			} else {
				myCamera.position=Vector3.Lerp(camStartPos,camEndPos,elapsedTime/sp);
				myCamera.rotation=Quaternion.Slerp(camStartRot,camEndRot,elapsedTime/sp);

				if (elapsedTime/sp>0.8f)
				  playerModel.SetActive(false);
			}

			yield return null;
		}
		// Resyncs free rotation with the rig so the next Update does not jump.
		rotMove=transform.eulerAngles;

		// The model is hidden only after a world-space snap, so the dialogue shows only for
		// interactions. It needs myInteraction set.
		if (!playerModel.activeSelf)
		  textBox[0].Talk(myInteraction.dialogue.text);
	}

	void WallClip(int i){
		Debug.DrawLine(myCamera.position,wallCast[i].position,Color.green);

		RaycastHit hit;
		if (Physics.Linecast(myCamera.position,wallCast[i].position,out hit,wallLayer)){
			// On a new hit, the previous wall is shown again unless the other probe still holds
			// it, and the new wall is hidden.
			if (hitWall[i]!=WallCast.Cache[hit.transform]){
				if (hitWall[i]!=null && hitWall[0]!=hitWall[1])
				  hitWall[i].SetRenderer(true);
				hitWall[i]=WallCast.Cache[hit.transform];
				hitWall[i].SetRenderer(false);
			}
		} else if (hitWall[i]!=null){
			if (hitWall[0]!=hitWall[1])
			  hitWall[i].SetRenderer(true);
			hitWall[i]=null;
		}
	}
}
