/*
 * Keeps one persistent audio player that, on each active scene change, looks for a MusicInit
 * object and plays its clip with a loop sample. After playback first passes that sample, a wrap
 * back to the clip start is caught in FixedUpdate and moved to the loop point, so later loops skip
 * the intro.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Music : MonoBehaviour {

	public static Music Instance { get; private set; }
	public static float vol = 1.0f;

	private AudioSource music;

	private int loopPoint;
	private bool canLoop;
	
	void Awake () {

		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		music = GetComponent<AudioSource>();
		music.volume = vol;
		
	}

	void OnEnable() {
		
		SceneManager.activeSceneChanged += OnSceneChanged;

	}

	void OnDisable() {

		SceneManager.activeSceneChanged -= OnSceneChanged;

	}

	void FixedUpdate() {

		// For looping at the right spot. This isn't sample accurate of course.
		if (music.timeSamples > loopPoint && !canLoop) {
			canLoop = true;
		}

		if (music.timeSamples < loopPoint && canLoop) {
			music.timeSamples = loopPoint;
		}
		
	}

    void OnSceneChanged(Scene oldScene, Scene newScene) {

		// Search for music component
		FindMusic();

	}

	void FindMusic() {

		MusicInit mi = FindObjectOfType<MusicInit>();
		if (mi != null) {
			PlayMusic(mi.bgm, mi.loopPoint);
		}

	}
	
	public void PlayMusic(AudioClip mus, int lp) {

		// Asking for the clip already playing does nothing, so music shared by consecutive scenes
		// continues without restarting.
		if (music.clip == mus) {
			return;
		}

		// Reset music
		StopMusic();

		// Set new song
		loopPoint = lp;
		music.clip = mus;
		// A loop point of -1 plays the clip once without looping.
		music.loop = lp != -1;
		music.Play();

	}

	public void StopMusic() {

		music.Stop();
		music.clip = null;
		music.timeSamples = 0;

		loopPoint = 0;
		canLoop = false;

	}

	public void FadeOutMusic(float dur = 1.5f) {

		StartCoroutine(CoFadeOutMusic(dur));

	}

	IEnumerator CoFadeOutMusic(float duration) {

		while (music.volume > 0) {

			// Volume falls by vol every duration seconds; with vol 1 and 1.5 s it reaches zero
			// after about 1.5 seconds, then the source stops and its volume is restored.
			music.volume -= Time.deltaTime * (vol / duration);
			yield return null;

		}

		StopMusic();
		music.volume = vol; // Next song should not be quiet obviously

	}

	public void ChangeVolume(float newVol) {
		vol = newVol;
		music.volume = vol;
	}
}
