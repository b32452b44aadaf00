// Stand-in for the Unity 5 engine (UnityEngine): objects and their tree, components, their lifecycle,
// Instantiate and Destroy, coroutines, trigger overlaps and scene loading, run frame by frame by the example host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		internal virtual bool IsDestroyed () { return destroyed; }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.IsDestroyed ();
			bool bNull = ReferenceEquals (b, null) || b.IsDestroyed ();
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return ReferenceEquals (this, other); }
		public override int GetHashCode () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

		public static T Instantiate<T> (T original) where T : Object { return Engine.Instantiate (original); }
		public static void Destroy (Object obj) { Engine.toDestroy.Add (obj); }

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components).OfType<T> ().Where (c => !c.IsDestroyed ()).ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.go = this;
			components.Add (transform);
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (ReferenceEquals (transform.parent, null) || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh (transform);
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T found)
					return found;
			return default (T);
		}

		public T AddComponent<T> () where T : Component { return (T)Engine.Attach (this, (Component)Activator.CreateInstance (typeof (T), true)); }

		/// <summary>
		/// A message no script takes is dropped silently here, while Unity's SendMessage with its
		/// default option logs an error.
		/// </summary>
		public void SendMessage (string methodName) { Engine.Send (this, methodName, null); }

		public static GameObject Find (string path)
		{
			string[] parts = path.Trim ('/').Split ('/');
			foreach (GameObject go in Engine.objects) {
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int k = parts.Length - 2;
				for (; k >= 0 && !ReferenceEquals (t.parent, null) && t.parent.name == parts[k]; k--)
					t = t.parent;
				if (k < 0 && (!path.StartsWith ("/") || ReferenceEquals (t.parent, null)))
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T> () { return go.GetComponent<T> (); }

		public T[] GetComponentsInChildren<T> ()
		{
			return Engine.Tree (transform).Where (t => t.gameObject.activeInHierarchy).SelectMany (t => t.gameObject.components).OfType<T> ().ToArray ();
		}

		internal override bool IsDestroyed () { return destroyed || go.destroyed; }
	}

	public sealed class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent (value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		internal void Attach (Transform p)
		{
			if (!ReferenceEquals (_parent, null)) _parent.children.Remove (this);
			_parent = p;
			if (!ReferenceEquals (p, null)) p.children.Add (this);
		}

		public void SetParent (Transform p)
		{
			Vector3 world = position;
			Attach (p);
			position = world;
			Engine.Refresh (this);
		}

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}

		public Transform FindChild (string path) { return Find (path); }

		internal Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale (_parent.lossyScale, localScale); } }

		public Vector3 position {
			// Only parent offsets and scales combine into a world position here; this Transform
			// has no rotation, unlike Unity's, where a parent's rotation also turns its children's
			// positions.
			get { return _parent is null ? localPosition : _parent.position + Vector3.Scale (_parent.lossyScale, localPosition); }
			set {
				if (_parent is null) {
					localPosition = value;
				} else {
					Vector3 d = value - _parent.position, s = _parent.lossyScale;
					localPosition = new Vector3 (d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, live, started;
		public bool enabled { get { return _enabled; } set { if (_enabled == value) return; _enabled = value; Engine.Refresh (this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine (string methodName)
		{
			var routine = new Engine.Routine { owner = this, steps = (IEnumerator)Engine.Find (GetType (), methodName).Invoke (this, null) };
			if (Engine.Step (routine)) Engine.routines.Add (routine);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// What Unity does around the game's scripts; the host and the tests drive it.
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float resumeAt; public int resumeFrame; }

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour> ();
		internal static readonly List<Object> toDestroy = new List<Object> ();
		internal static readonly List<Routine> routines = new List<Routine> ();
		internal static readonly List<Action> later = new List<Action> ();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)> ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static int building, frame;
		static object sceneToLoad;

		// The scenes in build order: each name with what builds its objects.
		public static readonly List<(string name, Action build)> scenes = new List<(string, Action)> ();
		internal static int sceneIndex;

		public static void Load (object scene)
		{
			Clear ();
			sceneIndex = scene is int index ? index : scenes.FindIndex (s => s.name == (string)scene);
			building++;
			scenes[sceneIndex].build ();
			building--;
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent is null) Refresh (go.transform);
		}

		internal static void LoadLater (object scene) { sceneToLoad = scene; }

		// A new start: no objects, no pending answers, time and input at zero, prefs in memory and empty.
		public static void Reset ()
		{
			Clear ();
			later.Clear ();
			Time.Reset ();
			Input.Set (false, Vector3.zero);
			Input.BeginFrame ();
			PlayerPrefs.Use (null);
		}

		public static void Touch (bool held, float x, float y) { Input.Set (held, new Vector3 (x, y, 0)); }

		public static void RunFrame (float seconds)
		{
			frame++;
			Time.Advance (seconds);
			Input.BeginFrame ();
			Action[] answers = later.ToArray ();
			later.Clear ();
			foreach (Action answer in answers) Guard (answer);
			Behaviour[] snapshot = behaviours.ToArray ();
			foreach (Behaviour b in snapshot)
				if (b.live && !b.started) {
					b.started = true;
					Call (b, "Start", null);
				}
			// Only Start and Update are called each frame here; Unity also calls FixedUpdate and
			// LateUpdate.
			foreach (Behaviour b in snapshot)
				if (b.live && b.started) Call (b, "Update", null);
			foreach (Routine r in routines.ToArray ()) {
				if (r.owner.IsDestroyed ()) routines.Remove (r);
				else if (frame >= r.resumeFrame && Time.time >= r.resumeAt && !Step (r)) routines.Remove (r);
			}
			// Trigger messages come once per frame here, after Update and the coroutines, whereas
			// Unity sends them from its fixed physics step, which runs before Update.
			Triggers ();
			Flush ();
			if (sceneToLoad != null) {
				object scene = sceneToLoad;
				sceneToLoad = null;
				Load (scene);
			}
		}

		internal static bool Step (Routine r)
		{
			if (!r.steps.MoveNext ()) return false;
			r.resumeFrame = frame + 1;
			r.resumeAt = r.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
			return true;
		}

		internal static Component Attach (GameObject go, Component c)
		{
			c.go = go;
			go.components.Add (c);
			if (c is Behaviour b) {
				behaviours.Add (b);
				Refresh (b);
			}
			return c;
		}

		internal static IEnumerable<Transform> Tree (Transform t) { return new[] { t }.Concat (t.children.ToArray ().SelectMany (Tree)); }

		internal static void Refresh (Transform root)
		{
			foreach (Transform t in Tree (root).ToArray ())
				foreach (Component c in t.gameObject.components.ToArray ())
					if (c is Behaviour b) Refresh (b);
		}

		internal static void Refresh (Behaviour b)
		{
			if (building > 0 || b.IsDestroyed ()) return;
			if (!b.gameObject.activeInHierarchy) routines.RemoveAll (r => r.owner == b);
			if (!b.awoken && b.gameObject.activeInHierarchy) {
				b.awoken = true;
				Call (b, "Awake", null);
			}
			bool shouldLive = b.enabled && b.gameObject.activeInHierarchy && !b.IsDestroyed ();
			if (shouldLive && !b.live) {
				b.live = true;
				Call (b, "OnEnable", null);
			} else if (!shouldLive && b.live) {
				b.live = false;
				Call (b, "OnDisable", null);
			}
		}

		internal static MethodInfo Find (Type type, string name)
		{
			if (methods.TryGetValue ((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length <= 1);
			return methods[(type, name)] = found;
		}

		internal static void Call (object target, string name, object arg)
		{
			MethodInfo m = Find (target.GetType (), name);
			if (m != null) Guard (() => m.Invoke (target, m.GetParameters ().Length == 0 ? null : new[] { arg }));
		}

		// Like Unity, an exception in a script is logged and the frame goes on.
		static void Guard (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Console.WriteLine ("Exception: " + inner);
			}
		}

		internal static void Send (GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray ())
				if (c is MonoBehaviour && !c.IsDestroyed ()) Call (c, name, arg);
		}

		static void Triggers ()
		{
			// Every pair of live boxes is tested here with no Rigidbody2D needed, unlike Unity,
			// where a trigger message needs a Rigidbody2D on one of the two.
			var boxes = behaviours.OfType<BoxCollider2D> ().Where (b => b.live).ToList ();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)> ();
			var entered = new List<(BoxCollider2D, BoxCollider2D)> ();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (boxes[i].Overlaps (boxes[j])) {
						now.Add ((boxes[i], boxes[j]));
						if (!touching.Contains ((boxes[i], boxes[j]))) entered.Add ((boxes[i], boxes[j]));
					}
			var parted = touching.Where (p => !now.Contains (p) && p.Item1.live && p.Item2.live).ToList ();
			touching = now;
			foreach (var (a, b) in entered) {
				Send (a.gameObject, "OnTriggerEnter2D", b);
				Send (b.gameObject, "OnTriggerEnter2D", a);
			}
			foreach (var (a, b) in parted) {
				Send (a.gameObject, "OnTriggerExit2D", b);
				Send (b.gameObject, "OnTriggerExit2D", a);
			}
		}

		static void Flush ()
		{
			while (toDestroy.Count > 0) {
				Object obj = toDestroy[0];
				toDestroy.RemoveAt (0);
				if (obj.IsDestroyed ()) continue;
				List<Component> parts = obj is GameObject go ? Tree (go.transform).SelectMany (t => t.gameObject.components).ToList () : new List<Component> { (Component)obj };
				Kill (parts);
				if (obj is GameObject dead) {
					dead.transform.Attach (null);
					foreach (Transform t in Tree (dead.transform).ToArray ()) {
						t.gameObject.destroyed = true;
						objects.Remove (t.gameObject);
					}
				} else {
					((Component)obj).go.components.Remove ((Component)obj);
				}
			}
		}

		static void Kill (List<Component> parts)
		{
			foreach (Behaviour b in parts.OfType<Behaviour> ().ToArray ())
				if (b.live) {
					b.live = false;
					Call (b, "OnDisable", null);
				}
			foreach (Behaviour b in parts.OfType<Behaviour> ().ToArray ())
				if (b.awoken) Call (b, "OnDestroy", null);
			foreach (Component c in parts) {
				c.destroyed = true;
				if (c is Behaviour b) behaviours.Remove (b);
			}
		}

		static void Clear ()
		{
			Kill (objects.SelectMany (go => go.components).ToList ());
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear ();
			behaviours.Clear ();
			routines.Clear ();
			toDestroy.Clear ();
			touching.Clear ();
			sceneToLoad = null;
		}

		internal static T Instantiate<T> (T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			building++;
			GameObject copy = CopyTree (source, null, map);
			foreach (var pair in map.ToArray ())
				if (pair.Key is Component c && !(c is Transform)) CopyFields (c, (Component)pair.Value, map);
			building--;
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			Refresh (copy.transform);
			return (T)map[original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name) { active = source.active, tag = source.tag };
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.Attach (parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = Attach (copy, (Component)Activator.CreateInstance (c.GetType (), true));
			foreach (Transform child in source.transform.children)
				CopyTree (child.gameObject, copy.transform, map);
			return copy;
		}

		// Unity copies the serialized fields of the game's scripts, and all the state of its own components.
		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType (); t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof (Engine).Assembly;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || (f.IsPublic && !f.IsDefined (typeof (NonSerializedAttribute))) || f.IsDefined (typeof (SerializeField)))
						f.SetValue (to, Remap (f.GetValue (from), map));
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue (o, out Object copy) ? copy : o;
			if (value is Array array) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue (Remap (array.GetValue (i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType) {
				var copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (Remap (item, map));
				return copy;
			}
			return value;
		}
	}
}
