// Stand-in for Unity's sound, animation, rendering and UI types (UnityEngine): a plain replacement,
// not the engine. Nothing is drawn or heard; the state that scripts read and set is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Sound, animation, rendering and UI types keep the state that scripts read and set in plain
	/// fields, and write a line to Engine.Out for each sound started. Animator and AudioSource move
	/// forward in time only through their internal Advance calls.
	/// </summary>
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop;
		float vol = 1f;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		[NonSerialized] bool playing;
		[NonSerialized] double position;
		public bool isPlaying { get { return playing; } }
		public int timeSamples { get { return (int)position; } set { position = value; } }

		public void Play() {
			if (clip == null) { return; }
			if (!isOn || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true;
			position = 0;
			Engine.Out.WriteLine("♪ " + name + " " + clip.name);
		}
		/// <summary>
		/// volumeScale is ignored and isPlaying stays false, whereas Unity reports isPlaying as
		/// true while a one-shot sounds.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) {
			if (oneShot != null) { Engine.Out.WriteLine("♪ " + name + " " + oneShot.name); }
		}
		public void Stop() { playing = false; }
		internal void Advance(float dt) {
			if (!playing || clip == null) { return; }
			position += dt * clip.frequency;
			if (position >= clip.samples) {
				if (loop) { position %= clip.samples; } else { playing = false; position = 0; }
			}
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		// Unity reads the length off the clip's curves; the stand-in's host sets it.
		public float length { get; set; }
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>
	/// Parameters and layer states. The controller is host data: AddState gives a clip its layer and
	/// what starts it (a parameter taking a value, or nothing: the object being enabled). A clip
	/// started while another plays on its layer begins when that one ends.
	/// </summary>
	public class Animator : Behaviour
	{
		class State { public AnimationClip clip; public int layer; public string parameter; public object value; }
		class Playing { public State state; public float time; }

		public float speed = 1f;
		List<State> states = new List<State>();
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] Dictionary<int, Playing> layers = new Dictionary<int, Playing>();
		[NonSerialized] Dictionary<int, State> queued = new Dictionary<int, State>();

		public void AddState(AnimationClip clip, int layer, string parameter = null, object value = null) {
			states.Add(new State { clip = clip, layer = layer, parameter = parameter, value = value });
		}

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) {
			float now = parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
			Set(name, dampTime > 0 ? now + (value - now) * Mathf.Clamp01(deltaTime / dampTime) : value);
		}
		public void SetTrigger(string name) { parameters.Remove(name); Set(name, true); }
		void Set(string name, object value) {
			bool changed = !parameters.TryGetValue(name, out object old) || !old.Equals(value);
			parameters[name] = value;
			if (!changed || !isOn || !gameObject.activeInHierarchy) { return; }
			foreach (State s in states) {
				if (s.parameter != name || !value.Equals(s.value)) { continue; }
				if (layers.ContainsKey(s.layer)) { queued[s.layer] = s; } else { layers[s.layer] = new Playing { state = s }; }
			}
		}

		public void Play(string stateName, int layer) {
			layers.Remove(layer);
			queued.Remove(layer);
			State s = states.Find(x => x.clip.name == stateName && x.layer == layer);
			if (s != null) { layers[layer] = new Playing { state = s }; }
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { state = layers.TryGetValue(layerIndex, out Playing p) ? p.state.clip.name : "New State" };
		}
		/// <summary>
		/// This stub always returns false and switches states at once, while Unity reports true
		/// during a blending transition.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }

		internal override void OnActivated() {
			layers.Clear();
			queued.Clear();
			foreach (State s in states) { if (s.parameter == null) { layers[s.layer] = new Playing { state = s }; } }
		}
		internal override void OnDeactivated() { layers.Clear(); queued.Clear(); }

		internal void Advance(float dt) {
			foreach (KeyValuePair<int, Playing> layer in new List<KeyValuePair<int, Playing>>(layers)) {
				Playing p = layer.Value;
				float before = p.time;
				p.time += dt * speed;
				foreach (AnimationEvent e in p.state.clip.events) {
					if (e.time > before && e.time <= p.time) { gameObject.SendMessage(e.functionName, e.intParameter); }
				}
				if (p.time < p.state.clip.length || !layers.TryGetValue(layer.Key, out Playing still) || still != p) { continue; }
				layers.Remove(layer.Key);
				if (queued.Remove(layer.Key, out State next)) { layers[layer.Key] = new Playing { state = next }; }
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		[NonSerialized] float started;
		internal override void OnActivated() { started = Time.time; }
		/// <summary>
		/// Here a system counts as alive for duration seconds after activation, whereas Unity
		/// checks for particles that are still alive or still being emitted.
		/// </summary>
		public bool IsAlive() { return gameObject.activeInHierarchy && Time.time - started < duration; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object
	{
		/// <summary>
		/// This stub ignores all arguments and returns an empty sprite, unlike Unity, which builds
		/// the sprite from that texture region and pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}
	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public Material material;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth, farClipPlane = 1000f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public int cullingMask = -1;
		public bool useOcclusionCulling = true;

		public static Camera main { get { return Engine.All<Camera>().Find(c => c.CompareTag("MainCamera")); } }
		public static int allCamerasCount { get { return Engine.All<Camera>().Count; } }
		public static int GetAllCameras(Camera[] cameras) {
			List<Camera> all = Engine.All<Camera>();
			int n = Math.Min(all.Count, cameras.Length);
			all.CopyTo(0, cameras, 0, n);
			return n;
		}
	}

	public static class GUI
	{
		public struct Drawn { public Rect rect; public Color color; public int depth; public Texture texture; }
		internal static List<Drawn> drawn = new List<Drawn>();
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static IList<Drawn> DrawnLastFrame { get { return drawn.AsReadOnly(); } }
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static void DrawTexture(Rect position, Texture image) {
			drawn.Add(new Drawn { rect = position, color = color, depth = depth, texture = image });
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.Audio
{
	/// <summary>The mixer asset: the host names the parameters it exposes (0 dB to begin).</summary>
	public class AudioMixer : Object
	{
		Dictionary<string, float> exposed = new Dictionary<string, float>();
		public AudioMixer(params string[] names) { foreach (string n in names) { exposed[n] = 0f; } }
		public bool SetFloat(string name, float value) {
			if (!exposed.ContainsKey(name)) { return false; }
			exposed[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class Text : Graphic
	{
		public string text = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class RawImage : Graphic
	{
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
	public class Slider : Behaviour
	{
		public float value;
	}
}
