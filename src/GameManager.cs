/*
 * Keeps one persistent instance that reads global keyboard shortcuts for quitting, quality level
 * and window size, and sets audio mixer volumes.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour {
	
    public static GameManager Instance { get; private set; }

    public AudioMixer mixer;
	public static float volBgm = 1.0f, volSfx = 1.0f, volVox = 1.0f;


	void Awake () {

		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

	}


	void Update () {

        // quit
        if (Input.GetKey (KeyCode.Escape)) {
			Application.Quit();
		}

        // Shortcuts other than quitting are read only while time is running, so a timeScale of
        // zero blocks them.
        if (Time.timeScale > 0) {
		
			//resolution
			if (Input.GetKeyDown(KeyCode.Alpha1)) { QualitySettings.SetQualityLevel(2); }
			if (Input.GetKeyDown(KeyCode.Alpha2)) { QualitySettings.SetQualityLevel(1); }
			if (Input.GetKeyDown(KeyCode.Alpha3)) { QualitySettings.SetQualityLevel(0); }

			// change window size
			if (Input.GetKeyDown(KeyCode.F1)) { CameraRez.SetResolution(0); }
			if (Input.GetKeyDown(KeyCode.F2)) { CameraRez.SetResolution(2); }
			if (Input.GetKeyDown(KeyCode.F3)) { CameraRez.SetResolution(4); }
			// Only the flag flips here; CameraRez's OnPreCull sees that it differs from
			// Screen.fullScreen and reapplies the resolution.
			if (Input.GetKeyDown(KeyCode.F4)) {
				CameraRez.FullScreen = !CameraRez.FullScreen;
			}

		}
		
	}

	public void SetMixerVolume(string mix, float vol) { 
		// Linear volume becomes decibels as 40·log10(vol): 0.5 gives about -12, 1 gives 0, and
		// zero or below is floored at 0.001, giving -120.
		mixer.SetFloat(mix, Mathf.Log10(vol <= 0 ? 0.001f : vol) * 40f);
		// Only these three parameter names update the cached statics, and pauseVol feeds volSfx.
		switch (mix) { case "bgmVol": volBgm = vol; break; case "pauseVol": volSfx = vol; break; case "voxVol": volVox = vol; break; }
	}

	public void SetMixerVolumeDirect(string mix, float vol) { mixer.SetFloat(mix, vol); }

	/// <summary>
	/// Returns 0 when the mixer has no exposed parameter by that name.
	/// </summary>
	public float GetMixerVolumeDirect(string mix) { float v; return mixer.GetFloat(mix, out v) ? v : 0; }
	
}
