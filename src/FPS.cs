/*
 * Keeps one persistent instance that forces the application frame rate to targetFramerate and
 * shows a frame rate readout in its GUIText. Update collects a rate sample each frame and, every
 * half second, publishes their average to the static FR, the text and a red, yellow or green
 * color.
 */
using UnityEngine;

public class FPS : MonoBehaviour {

	public static FPS Instance { get; private set; }

	public int targetFramerate = 60;

	private bool hasSetFPS;
	private float updateInterval = 0.5f;
	
	public static float FR;
	private float accum = 0f;
	private int frames = 0;
	private float timeleft;
	private GUIText guiTxt;

	void Awake() {

		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		guiTxt = GetComponent<GUIText>();
		// Without the text component the script disables itself, so Update never runs.
		if (!guiTxt) { Debug.LogWarning("FPS needs a GUIText component!"); enabled = false; return; }

	}

	void OnDestroy() {

		// If it's destroyed for some reason
		if (Instance == this) { Instance = null; }

	}

	void Start() {

		ChangeFPS();

		timeleft = updateInterval;
		
	}
	
	void Update() {
		
		ChangeFPS();

		timeleft -= Time.deltaTime;
		// At timeScale 1 with 1/60 s frames each sample is 60, so 30 frames give accum 1800 and an
		// average of 60.
		accum += Time.timeScale/Time.unscaledDeltaTime;
		++frames;
		
		if (timeleft <= 0.0) {
		
			float fps = accum / frames;
			FR = fps;
			guiTxt.text = string.Format("{0:F2}",fps);

			if (fps < 10) {
				guiTxt.material.color = Color.red;
			}
			else if (fps < 30) {
				guiTxt.material.color = Color.yellow;
			}
			else {
				guiTxt.material.color = Color.green;
			}

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
			
		}
		
	}

	void ChangeFPS() {
		
		// Don't redundantly assign FPS each frame
		if (Application.targetFrameRate == targetFramerate && hasSetFPS) {
			return;
		}

		// vSync is switched off because Unity ignores targetFrameRate while vSyncCount is above
		// zero.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = targetFramerate;
		hasSetFPS = true;

	}

}
