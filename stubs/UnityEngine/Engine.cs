// Stand-in for Unity's player loop and its static services (UnityEngine): a plain replacement,
// not the engine. Engine is the host's side: it builds scenes, runs frames and prints what happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested { get; internal set; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static Scene activeScene, dontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int frame, suspend, prefabMode;
		static string pendingScene;

		/// <summary>The host's builder of a scene (what Unity keeps as a scene asset).</summary>
		public static void AddScene(string name, Action build) { builders[name] = build; }

		/// <summary>Builds a prefab: objects made inside build belong to no scene and never run.</summary>
		public static GameObject Prefab(Func<GameObject> build) {
			prefabMode++;
			try { return build(); } finally { prefabMode--; }
		}

		public static void Begin(string prefsPath, string firstScene) {
			PlayerPrefs.Load(prefsPath);
			LoadNow(firstScene);
		}

		public static IEnumerable<GameObject> Roots() {
			return objects.FindAll(o => !o.destroyed && o.transform.parentT == null);
		}

		/// <summary>"A/B/C" from a root object, inactive ones too.</summary>
		public static GameObject FindPath(string path) {
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject root = objects.Find(o => !o.destroyed && o.transform.parentT == null && o.name == parts[0]);
			if (root == null || parts.Length == 1) { return root; }
			Transform t = root.transform.Find(parts[1]);
			return t != null ? t.gameObject : null;
		}

		/// <summary>Calls a method by name, the argument converted to its parameter's type.</summary>
		public static bool Send(Component c, string name, object arg = null) {
			if (!methods.TryGetValue((c.GetType(), name), out MethodInfo[] found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = c.GetType(); t != null && t != typeof(Behaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) { list.Add(m); }
					}
				}
				methods[(c.GetType(), name)] = found = list.ToArray();
			}
			MethodInfo method = Array.Find(found, m => m.GetParameters().Length == (arg == null ? 0 : 1))
				?? (arg == null ? null : Array.Find(found, m => m.GetParameters().Length == 0));
			if (method == null) { return false; }
			object[] args = new object[0];
			if (method.GetParameters().Length == 1) {
				Type p = method.GetParameters()[0].ParameterType;
				args = new[] { p.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture) };
			}
			try { method.Invoke(c, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static void LogException(Exception e) {
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Register(GameObject go) {
			if (prefabMode > 0) { go.prefab = true; return; }
			go.scene = activeScene;
			objects.Add(go);
		}
		internal static bool IsLive(GameObject go) { return !go.prefab && !go.destroyed && suspend == 0; }

		internal static void Wake(Component c) {
			if (!c.awoken) {
				c.awoken = true;
				if (c is MonoBehaviour) { Send(c, "Awake"); }
			}
			if (c.isOn && !c.destroyed && c.go.activeInHierarchy) { c.OnActivated(); }
		}
		internal static void Activate(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (!go.activeInHierarchy) { return; }
				if (!c.destroyed) { Wake(c); }
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.active && go.activeInHierarchy) { Activate(child.gameObject); }
			}
		}
		internal static void Deactivate(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c.awoken && c.isOn) { c.OnDeactivated(); }
				if (c is MonoBehaviour m) { StopCoroutines(m); }
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.active) { Deactivate(child.gameObject); }
			}
		}

		internal static void Step(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (c.done) { return; }
			if (!more) {
				c.done = true;
				if (c.waiter != null && !c.waiter.done) { Step(c.waiter); }
				return;
			}
			object y = c.routine.Current;
			c.frame = frame;
			c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
			if (y is Coroutine inner) { inner.waiter = c; }
		}
		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in routines) { if (c.owner == owner) { c.done = true; } }
		}
		static void RunCoroutines() {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done || c.frame >= frame) { continue; }
				object y = c.routine.Current;
				if (y is WaitForSeconds ? Time.time >= c.resumeAt : !(y is Coroutine k) || k.done) { Step(c); }
			}
			routines.RemoveAll(c => c.done);
		}

		internal static List<Object> FindAll(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) { continue; }
				foreach (Component c in go.components) { if (type.IsInstanceOfType(c) && !c.destroyed) { found.Add(c); } }
			}
			return found;
		}
		/// <summary>Live, active and enabled components of a type.</summary>
		internal static List<T> All<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) { continue; }
				foreach (Component c in go.components) { if (c is T t && !c.destroyed && c.isOn) { found.Add(t); } }
			}
			return found;
		}
		static void Call(string message) {
			foreach (MonoBehaviour m in All<MonoBehaviour>()) {
				if (m.started && m.isOn && !m.destroyed && m.go.activeInHierarchy) { Send(m, message); }
			}
		}

		/// <summary>One frame of 1/60 s unscaled time.</summary>
		public static void Frame() {
			frame++;
			Input.NextFrame();
			Time.Advance(1f / 60f);
			foreach (MonoBehaviour m in All<MonoBehaviour>()) {
				if (!m.started && m.awoken && m.isOn && m.go.activeInHierarchy) { m.started = true; Send(m, "Start"); }
			}
			float frameTime = Time.time, frameDelta = Time.deltaTime;
			while (Time.fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.time = frameTime;
			Time.deltaTime = frameDelta;
			Call("Update");
			foreach (Animator a in All<Animator>()) { a.Advance(Time.deltaTime); }
			RunCoroutines();
			Call("LateUpdate");
			foreach (AudioSource a in All<AudioSource>()) { a.Advance(Time.unscaledDeltaTime); }
			foreach (Camera cam in All<Camera>()) {
				foreach (Component c in cam.go.components.ToArray()) {
					if (c is MonoBehaviour m && m.started && m.isOn && !m.destroyed && cam.go.activeInHierarchy) { Send(m, "OnPreCull"); }
				}
			}
			GUI.drawn.Clear();
			Call("OnGUI");
			foreach (Object o in toDestroy.ToArray()) { DestroyNow(o); }
			toDestroy.Clear();
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadNow(s);
			}
		}

		/// <summary>Application.Quit's end: OnApplicationQuit everywhere, then the prefs are written.</summary>
		public static void Quit() {
			Call("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void RequestLoad(string name) { pendingScene = name; }
		static void LoadNow(string name) {
			if (!builders.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Scene old = activeScene;
			foreach (GameObject go in Roots()) {
				if (go.scene.name != dontDestroyScene.name) { DestroyNow(go); }
			}
			activeScene = new Scene { name = name, handle = frame + 1 };
			Time.levelStart = Time.time;
			suspend++;
			try { builders[name](); } finally { suspend--; }
			foreach (GameObject go in Roots()) {
				if (go.scene.handle == activeScene.handle && go.active && !go.destroyed) { Activate(go); }
			}
			Out.WriteLine("scene " + name);
			SceneManager.Changed(old, activeScene);
		}

		static void DestroyNow(Object o) {
			GameObject go = o as GameObject;
			if (o.destroyed) { return; }
			if (go == null) {
				Component c = (Component)o;
				if (c.awoken && c.isOn && c.go.activeInHierarchy) { c.OnDeactivated(); }
				if (c is MonoBehaviour m) { StopCoroutines(m); if (c.awoken) { Send(c, "OnDestroy"); } }
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			if (go.activeInHierarchy) { Deactivate(go); }
			DestroyTree(go);
			if (go.transform.parentT != null) { go.transform.parentT.children.Remove(go.transform); }
		}
		static void DestroyTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour m) { StopCoroutines(m); if (c.awoken) { Send(c, "OnDestroy"); } }
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray()) { DestroyTree(child.gameObject); }
			go.destroyed = true;
			objects.Remove(go);
		}

		/// <summary>Instantiate: a deep copy whose references into the original point at the copy.</summary>
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			suspend++;
			GameObject root;
			try {
				root = CloneTree(original, map);
				root.name = original.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component) { CopyFields(pair.Key, pair.Value, map); }
				}
			} finally { suspend--; }
			if (suspend == 0 && root.active) { Activate(root); }
			return root;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name, src.transform.GetType()) { tag = src.tag, layer = src.layer };
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c != src.transform) { map[c] = go.AddComponent(c.GetType()); }
			}
			foreach (Transform child in src.transform.children) {
				GameObject copy = CloneTree(child.gameObject, map);
				copy.transform.parentT = go.transform;
				go.transform.children.Add(copy.transform);
			}
			return go;
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool builtIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(builtIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) { continue; }
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v == null) { return null; }
			if (v is Object o) { return map.TryGetValue(o, out Object m) ? m : o; }
			Type t = v.GetType();
			if (v is Array a) {
				Array b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) { b.SetValue(CopyValue(a.GetValue(i), map), i); }
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { l.Add(CopyValue(x, map)); }
				return l;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
				object n = Activator.CreateInstance(t);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub; Unity's default is also 0.02, but scripts can
		/// set it there.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Fixed at one third and read-only here, whereas Unity's maximumDeltaTime can be set.
		/// </summary>
		public static float maximumDeltaTime { get { return 1f / 3f; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		internal static float levelStart;
		internal static void Advance(float unscaled) {
			unscaledDeltaTime = unscaled;
			realtimeSinceStartup += unscaled;
			deltaTime = Math.Min(unscaled, maximumDeltaTime) * timeScale;
			time += deltaTime;
		}
	}

	/// <summary>
	/// Only ten keys, numbered by declaration order. Unity's KeyCode has many more members and
	/// values such as 27 for Escape. Input here matches keys by name, not by value.
	/// </summary>
	public enum KeyCode { Escape, Alpha1, Alpha2, Alpha3, F1, F2, F3, F4, F5, T }

	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(),
			nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }

		// The host's side: what the user does between frames shows in the next frame.
		public static void Press(string name) { held.Add(name); nextDown.Add(name); }
		public static void Release(string name) { held.Remove(name); nextUp.Add(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
		internal static void NextFrame() {
			down = nextDown; up = nextUp;
			nextDown = new HashSet<string>(); nextUp = new HashSet<string>();
		}

		/// <summary>
		/// Returns the last value the host set, with no smoothing. Unity's GetAxis applies the
		/// input manager's sensitivity and gravity to key-driven axes.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
		/// <summary>
		/// Keys and buttons share one set here, so "press Escape" answers both
		/// GetKey(KeyCode.Escape) and GetButton("Escape"). In Unity, keys and virtual buttons are
		/// separate.
		/// </summary>
		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
	}

	public static class Screen
	{
		// The display is 1920x1200; a window is the size asked for, full screen fills the display.
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; private set; }
		public static void SetResolution(int w, int h, bool full) {
			fullScreen = full;
			width = full ? 1920 : w;
			height = full ? 1200 : h;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only stored here, since Frame always advances 1/60 s; Unity paces frames by this value.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only sets the flag the host polls, whereas Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class QualitySettings
	{
		static int level = 2;
		/// <summary>
		/// Only three levels, with SetQualityLevel clamping to them. Unity's list comes from the
		/// project's quality settings.
		/// </summary>
		public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, 2); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		static string path;
		/// <summary>
		/// Only ints, kept in a "key=value" text file. Unity's PlayerPrefs also store floats and
		/// strings and offer a public Save.
		/// </summary>
		internal static void Load(string file) {
			path = file;
			ints.Clear();
			if (file == null || !File.Exists(file)) { return; }
			foreach (string line in File.ReadAllLines(file)) {
				int eq = line.LastIndexOf('=');
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) { ints[line.Substring(0, eq)] = v; }
			}
		}
		internal static void Save() {
			if (path == null) { return; }
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in ints) { lines.Add(kv.Key + "=" + kv.Value); }
			File.WriteAllLines(path, lines);
		}
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		public static void LogWarning(object message) { Engine.Out.WriteLine("warning: " + message); }
		public static void LogError(object message) { Engine.Out.WriteLine("error: " + message); }
		// Lines are drawn in the editor's scene view only; a player draws nothing.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		internal int handle;
	}

	public static class SceneManager
	{
		public static event Action<Scene, Scene> activeSceneChanged;
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
		public static Scene GetActiveScene() { return Engine.activeScene; }
		internal static void Changed(Scene old, Scene current) { activeSceneChanged?.Invoke(old, current); }
	}
}
