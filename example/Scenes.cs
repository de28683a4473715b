// The host's part: the scenes of shared/scenes.md, built in code with the stand-in's API. Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register() {
		Engine.AddScene("title", Title);
		Engine.AddScene("demoMain", DemoMain);
		Engine.AddScene("sceneGameOver", GameOver);
	}

	static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), params Type[] components) {
		GameObject go = new GameObject(name, components);
		if (parent != null) { go.transform.parent = parent; }
		go.transform.localPosition = position;
		return go;
	}
	// Assets are loaded once: every scene that names a clip gets the same one.
	static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static AudioClip Clip(string name, float seconds = 0.5f) {
		if (!clips.ContainsKey(name)) { clips[name] = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
		return clips[name];
	}
	static AudioClip[] Clips(params string[] names) { return Array.ConvertAll(names, n => Clip(n)); }

	static void Music(string bgm, float seconds, int loopPoint) {
		MusicInit mi = Make("BGM").AddComponent<MusicInit>();
		mi.bgm = Clip(bgm, seconds);
		mi.loopPoint = loopPoint;
	}
	static void MainCamera(Transform parent = null, Vector3 position = default(Vector3)) {
		Make("Main Camera", parent, position, typeof(Camera)).tag = "MainCamera";
	}

	// Persistent managers: each its own root, kept across loads by DontDestroyOnLoad.
	static void Persistent() {
		Make("GameManager").AddComponent<GameManager>().mixer = new AudioMixer("bgmVol", "sfxVol", "pauseVol", "voxVol");
		Make("Fader").AddComponent<Fader>().fadeTexture = new Texture2D(1, 1);
		Make("SceneHandler").AddComponent<SceneHandler>();
		Make("Music", null, default(Vector3), typeof(AudioSource)).AddComponent<Music>();
		Make("CameraRez").AddComponent<CameraRez>();
		Make("FPS", null, default(Vector3), typeof(GUIText)).AddComponent<FPS>();
	}

	static void Title() {
		Persistent();
		MainCamera();
		Transform canvas = Make("Canvas", null, default(Vector3), typeof(RectTransform)).transform;
		Image controls = Make("Controls", canvas, default(Vector3), typeof(RectTransform)).AddComponent<Image>();
		controls.color = Color.clear;
		GameObject title = Make("Title", null, default(Vector3), typeof(InputController), typeof(AudioSource));
		TitleDemo demo = title.AddComponent<TitleDemo>();
		demo.controls = controls;
		demo.sfx = Clips("title select", "controls show", "controls hide", "title start");
		demo.mat = new[] { new Material() };
		Music("title", 20f, 44100 * 5);
	}

	static void DemoMain() {
		Music("stage", 30f, 44100 * 8);
	}

	static void GameOver() {
		MainCamera();
		Music("gameover", 10f, -1);
	}
}
