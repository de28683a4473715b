// The host's part of the program: it builds the scenes (Scenes.cs), loads "title" and runs the game
// on the stand-in engine from text commands, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Set by Run; Command, Click and the show printers all write through it.
	/// </summary>
	static TextWriter output;

	public static void Main() { Run(Console.In, Console.Out, "playerprefs.txt"); }

	/// <summary>
	/// Runs until Application.Quit sets Engine.QuitRequested, the input ends, or a line reads
	/// "quit". An exception from a command prints as "? message" and the loop goes on, so a bad
	/// line such as "frames x" never ends the session. Engine.Quit then runs OnApplicationQuit and
	/// writes the prefs file, and only then does the closing "quit" line print.
	/// </summary>
	public static void Run(TextReader input, TextWriter writer, string prefsPath) {
		output = writer;
		// The engine's own lines, such as scene loads and Debug output, go to the same writer, so
		// they interleave in order with command output.
		Engine.Out = writer;
		Scenes.Register();
		Engine.Begin(prefsPath, "title");
		string line;
		// QuitRequested is tested before ReadLine, so no line is consumed after the game asks to
		// quit.
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null && line.Trim() != "quit") {
			try { Command(line.Trim()); }
			catch (Exception e) { writer.WriteLine("? " + e.Message); }
		}
		Engine.Quit();
		writer.WriteLine("quit");
		writer.Flush();
	}

	static void Command(string line) {
		string[] w = line.Split(' ');
		// This is everything after the first space: "press Jump" gives "Jump", and a bare "show"
		// gives "".
		string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : "";
		switch (w[0]) {
			case "": break;
			case "frames":
				// A missing count throws IndexOutOfRangeException and a bad one FormatException,
				// and Run reports both. A quit during the loop ends it early.
				for (int n = int.Parse(w[1]); n > 0 && !Engine.QuitRequested; n--) { Engine.Frame(); }
				break;
			case "press": Input.Press(rest); break;
			case "release": Input.Release(rest); break;
			// The axis name is every word between the command and the last word, so names with
			// spaces work: "axis Mouse X 0.5" sets "Mouse X" to 0.5.
			case "axis": Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), Number(w[w.Length - 1])); break;
			case "mouse": Input.SetMouse(Number(w[1]), Number(w[2])); break;
			case "click": Click(w); break;
			case "show":
				if (w.Length == 1) { ShowAll(); } else { Show(rest); }
				break;
			default: output.WriteLine("? unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any system locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// What a UI control's event does: calls METHOD on the object at PATH.
	static void Click(string[] w) {
		GameObject go = Find(w[1]);
		object arg = null;
		if (w.Length > 3) {
			string a = string.Join(" ", w, 3, w.Length - 3);
			// All words after METHOD are tried as an int, then as a float, then kept as text.
			// "click Canvas/PauseMenu SetTab 3" passes 3, "1.5" passes 1.5f, and anything else
			// passes the string. Engine.Send then converts the value to the parameter's type.
			arg = int.TryParse(a, out int i) ? i : float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? (object)f : a;
		}
		bool received = false;
		// Every MonoBehaviour on the object is offered the call, and |= keeps the loop going after
		// a hit, so several components can each run it. The message prints only when none had a
		// matching method.
		foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) { received |= Engine.Send(m, w[2], arg); }
		if (!received) { output.WriteLine("? no " + w[2] + " on " + w[1]); }
	}

	static GameObject Find(string path) {
		// The exception reaches Run's catch, which prints "? no object PATH".
		return Engine.FindPath(path) ?? throw new ArgumentException("no object " + path);
	}

	static void ShowAll() {
		// Prints the scene, clock and display line first, then each rect drawn by the last frame's
		// OnGUI, then the active objects as an indented tree.
		output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " time " + Format(Time.time) + " timeScale " + Format(Time.timeScale));
		output.WriteLine("screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full" : " window") + " quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]
			+ " targetFrameRate " + Application.targetFrameRate + " mouse " + CameraRez.MousePosition);
		if (GUI.DrawnLastFrame.Count == 0) { output.WriteLine("fade none"); }
		foreach (GUI.Drawn d in GUI.DrawnLastFrame) { output.WriteLine("fade " + d.rect + " " + d.color); }
		foreach (GameObject root in Engine.Roots()) { Tree(root.transform, ""); }
	}
	static void Tree(Transform t, string indent) {
		// An inactive object hides its whole subtree, even children that are themselves active.
		if (!t.gameObject.activeSelf) { return; }
		output.WriteLine(indent + t.name + " " + t.position);
		// Keeping only components whose parent is t limits this to direct children, so each object
		// prints once, at its own depth.
		foreach (Transform child in t.gameObject.GetComponentsInChildren<Transform>().Where(c => c.parent == t)) { Tree(child, indent + "  "); }
	}

	// Like Unity's inspector: each component with its fields and values, statics included.
	static void Show(string path) {
		GameObject go = Find(path);
		Transform t = go.transform;
		output.WriteLine(go.name + (go.activeInHierarchy ? " active" : " inactive") + " tag " + go.tag + " layer " + go.layer
			+ " position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
		foreach (Component c in go.GetComponents<Component>()) {
			// A component without an enabled property, such as Transform, counts as enabled; only
			// a property that reads false marks it as disabled.
			bool off = c.GetType().GetProperty("enabled")?.GetValue(c) is false;
			string on = off ? " (disabled)" : "";
			output.WriteLine("  " + c.GetType().Name + on);
			// Walks from the concrete type up to, but not into, the first base class IsBase names.
			// DeclaredOnly makes each level list only its own members, so nothing prints twice.
			for (Type type = c.GetType(); !IsBase(type); type = type.BaseType) {
				const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
				// Auto-property backing fields have '<' in their names; their values print once,
				// through the property loop below.
				foreach (FieldInfo f in type.GetFields(all).Where(f => !f.Name.Contains("<"))) {
					output.WriteLine("    " + f.Name + " = " + Value(f.GetValue(f.IsStatic ? null : c)));
				}
				foreach (PropertyInfo p in type.GetProperties(all).Where(p => p.GetMethod != null && p.GetIndexParameters().Length == 0)) {
					object v;
					// A getter that throws shows its exception's type name as the value, after
					// unwrapping the reflection wrapper, so one failing property doesn't stop the
					// listing.
					try { v = p.GetValue(p.GetMethod.IsStatic ? null : c); } catch (Exception e) { v = (e.InnerException ?? e).GetType().Name; }
					output.WriteLine("    " + p.Name + " = " + Value(v));
				}
			}
		}
	}
	static bool IsBase(Type t) { return t == typeof(Transform) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour); }

	/// <summary>
	/// Prints up to four decimals with trailing zeros dropped: 2f gives "2", 1.5f gives "1.5",
	/// 1/60f gives "0.0167".
	/// </summary>
	static string Format(float f) { return f.ToString("0.####", CultureInfo.InvariantCulture); }

	/// <summary>
	/// Collects instance fields from the value's type up to UnityEngine.Object or object and prints
	/// them as "{name: value, ...}", each value through Value. A type with no such fields gives "".
	/// </summary>
	static string Fields(object v) {
		List<FieldInfo> fields = new List<FieldInfo>();
		for (Type t = v.GetType(); t != typeof(UnityEngine.Object) && t != typeof(object); t = t.BaseType) {
			fields.AddRange(t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => !f.Name.Contains("<")));
		}
		return fields.Count == 0 ? "" : "{" + string.Join(", ", fields.Select(f => f.Name + ": " + Value(f.GetValue(v)))) + "}";
	}

	/// <summary>
	/// Case order matters here. Null comes first, and engine objects come before the general
	/// UnityEngine.Object case. String comes before IEnumerable so text isn't listed character by
	/// character, and IDictionary comes before IEnumerable so entries print as "key: value".
	/// </summary>
	static string Value(object v) {
		switch (v) {
			case null: return "null";
			case Component c: return c == null ? "null" : c.name;
			case GameObject go: return go == null ? "null" : go.name;
			// Other engine objects, such as clips, materials and textures, print their name
			// followed by their fields.
			case UnityEngine.Object asset: return asset.name + Fields(asset);
			case float f: return Format(f);
			case double d: return d.ToString("0.####", CultureInfo.InvariantCulture);
			case string s: return "\"" + s + "\"";
			case Delegate del: return "[" + string.Join(", ", del.GetInvocationList().Select(x => x.Method.DeclaringType.Name + "." + x.Method.Name)) + "]";
			case IDictionary dict: return "{" + string.Join(", ", dict.Keys.Cast<object>().Select(k => Value(k) + ": " + Value(dict[k]))) + "}";
			case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(Value)) + "]";
		}
		Type t = v.GetType();
		// Classes from outside the core library print field by field. Numbers, enums, bools,
		// structs such as Vector3 and core-library classes fall through to invariant-culture
		// ToString.
		if (t.IsClass && t.Assembly != typeof(object).Assembly) { return Fields(v); }
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
