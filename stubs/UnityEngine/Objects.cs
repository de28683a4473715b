// Stand-in for Unity's object model (UnityEngine): a plain replacement, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public class Object
	{
		static int nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int id = ++nextId;
		[NonSerialized] string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }

		// Unity's null: a destroyed object equals null and is false as a bool.
		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		/// <summary>
		/// Casts the original to GameObject, so passing a component throws an invalid cast; Unity
		/// instead clones that component's whole object and returns the matching component of the
		/// copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original); }
		public static void Destroy(Object obj) { Engine.toDestroy.Add(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.scene = Engine.dontDestroyScene;
		}
		public static T FindObjectOfType<T>() where T : Object {
			foreach (Object o in Engine.FindAll(typeof(T))) { return (T)o; }
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = Engine.FindAll(type);
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) { a.SetValue(found[i], i); }
			return (Object[])a;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, prefab;
		[NonSerialized] internal Scene scene;
		public string tag = "Untagged";
		/// <summary>
		/// A plain field with no range check; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			Type t = Array.Find(components, c => typeof(Transform).IsAssignableFrom(c)) ?? typeof(Transform);
			transform = (Transform)Activator.CreateInstance(t);
			transform.go = this;
			this.components.Add(transform);
			Engine.Register(this);
			foreach (Type c in components) { if (c != t) { AddComponent(c); } }
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}
		public GameObject gameObject { get { return this; } }

		public void SetActive(bool value) {
			if (active == value) { return; }
			bool was = activeInHierarchy;
			active = value;
			if (Engine.IsLive(this)) {
				if (!was && activeInHierarchy) { Engine.Activate(this); }
				if (was && !activeInHierarchy) { Engine.Deactivate(this); }
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (Engine.IsLive(this) && activeInHierarchy) { Engine.Wake(c); }
			return c;
		}
		public T GetComponent<T>() {
			foreach (Component c in components) { if (c is T t && !c.destroyed) { return t; } }
			return default(T);
		}
		public T[] GetComponents<T>() { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray(); }
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> found, bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy) { return; }
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray()) { Collect(child.gameObject, found, includeInactive); }
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) { received |= Engine.Send(c, methodName, value); }
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>Active objects only; "A/B" is an object B whose parent is A.</summary>
		public static GameObject Find(string name) {
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go.destroyed && go.activeInHierarchy && Matches(go.transform, path, path.Length - 1)) { return go; }
			}
			return null;
		}
		static bool Matches(Transform t, string[] path, int i) {
			return t != null && t.name == path[i] && (i == 0 || Matches(t.parentT, path, i - 1));
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string t) { return go.CompareTag(t); }
		internal virtual bool isOn { get { return true; } }
		// Engine hooks: the object became active (after Awake), or stopped being active.
		internal virtual void OnActivated() { }
		internal virtual void OnDeactivated() { }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (on == value) { return; }
				on = value;
				if (awoken && Engine.IsLive(go) && go.activeInHierarchy) {
					if (value) { OnActivated(); } else { OnDeactivated(); }
				}
			}
		}
		internal override bool isOn { get { return on; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		internal override void OnActivated() { Engine.Send(this, "OnEnable"); }
		internal override void OnDeactivated() { Engine.Send(this, "OnDisable"); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { routine = routine, owner = this };
			Engine.routines.Add(c);
			Engine.Step(c);
			return c;
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal Coroutine waiter;
		internal bool done;
		internal int frame;
		internal float resumeAt;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (parentT != null) { parentT.children.Remove(this); }
				parentT = value;
				if (value != null) { value.children.Add(this); }
				position = p; rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		public Vector3 position {
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 worldPosition) {
			if (worldPosition != position) { rotation = Quaternion.LookRotation(worldPosition - position); }
		}

		/// <summary>A child by name or "A/B" path; inactive children too.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.Find(c => c.name == part && !c.destroyed);
				if (t == null) { return null; }
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Plain fields here, so setting them moves or resizes nothing, unlike Unity, whose setters
		/// change the rectangle the transform lays out.
		/// </summary>
		public Vector2 sizeDelta, anchoredPosition;
	}
}
