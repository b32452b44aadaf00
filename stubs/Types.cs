// Stand-in for the Unity 5 engine (UnityEngine): values, time, input, prefs, logging, camera, sound, animation,
// renderers, colliders and the Android Java bridge, as far as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public override string ToString () { return string.Format ("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one { get { return new Vector2 (1, 1); } }
		public static float Distance (Vector2 a, Vector2 b) { return (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		/// <summary>
		/// With no values this throws, since Enumerable.Min fails on an empty array, unlike Unity,
		/// which returns 0.
		/// </summary>
		public static float Min (params float[] values) { return values.Min (); }
		public static float Clamp (float value, float min, float max) { return Math.Clamp (value, min, max); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0f, 1f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();
		public static float value { get { return (float)generator.NextDouble (); } }
		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
		public static void InitState (int seed) { generator = new System.Random (seed); }
	}

	// Time runs by the frames the host runs, not by the wall clock, so that runs repeat.
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance (float seconds)
		{
			deltaTime = seconds * timeScale;
			time += deltaTime;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset () { deltaTime = time = realtimeSinceStartup = 0f; timeScale = 1f; }
	}

	public static class Input
	{
		static bool held, wasHeld, down, up;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 ever reads as held here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		internal static void Set (bool isHeld, Vector3 position) { held = isHeld; mousePosition = position; }
		internal static void BeginFrame () { down = held && !wasHeld; up = !held && wasHeld; wasHeld = held; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	// In memory, and kept in a file when the host names one, as on a phone.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();
		static readonly Dictionary<string, string> strings = new Dictionary<string, string> ();
		static string file;

		public static int GetInt (string key, int defaultValue = 0) { return ints.TryGetValue (key, out int v) ? v : defaultValue; }
		/// <summary>
		/// Each SetInt or SetString writes the file at once, whereas Unity keeps changes in memory
		/// until Save is called or the player quits.
		/// </summary>
		public static void SetInt (string key, int value) { ints[key] = value; Save (); }
		public static string GetString (string key, string defaultValue = "") { return strings.TryGetValue (key, out string v) ? v : defaultValue; }
		public static void SetString (string key, string value) { strings[key] = value; Save (); }

		public static void DeleteAll ()
		{
			ints.Clear ();
			strings.Clear ();
			Save ();
		}

		public static void Save ()
		{
			if (file != null)
				File.WriteAllLines (file, ints.Select (p => "int\t" + p.Key + "\t" + p.Value).Concat (strings.Select (p => "string\t" + p.Key + "\t" + p.Value)));
		}

		// The host names the file the prefs are kept in; null keeps them in memory only, and empty.
		public static void Use (string path)
		{
			file = null;
			DeleteAll ();
			file = path;
			if (path == null || !File.Exists (path)) return;
			foreach (string[] f in File.ReadAllLines (path).Select (l => l.Split ('\t', 3)).Where (f => f.Length == 3)) {
				if (f[0] == "int") ints[f[1]] = int.Parse (f[2]);
				else strings[f[1]] = f[2];
			}
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here, while Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public static class Application
	{
		public static bool isShowingSplashScreen { get { return false; } }
		/// <summary>
		/// Only prints the link, where Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("Open URL: " + url); }
	}

	public static class Handheld
	{
		/// <summary>
		/// Only prints, where Unity makes the device vibrate.
		/// </summary>
		public static void Vibrate () { Console.WriteLine ("Vibrate"); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				// No check that the Camera component is enabled, which Unity requires of the
				// camera it returns.
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera> () is Camera c)
						return c;
				return null;
			}
		}

		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			Vector3 p = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3 (p.x + (v.x * 2 - 1) * halfWidth, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 p) { return ViewportToWorldPoint (new Vector3 (p.x / Screen.width, p.y / Screen.height, p.z)); }
	}

	// A sound that does not loop plays for one second.
	public class AudioSource : Behaviour
	{
		public bool loop;
		float startedAt;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			isPlaying = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop () { isPlaying = false; }

		void Update ()
		{
			if (!loop && Time.realtimeSinceStartup - startedAt >= 1f) isPlaying = false;
		}
	}

	// Plays the events the host gives it (seconds into the animation, method), in scaled time, while enabled.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public List<(float seconds, string method)> events = new List<(float, string)> ();
		float clock;
		int next;

		/// <summary>
		/// Ignores the trigger, where Unity sets that parameter on the animation state machine.
		/// </summary>
		public void SetTrigger (string name) { }

		void OnEnable () { clock = next = 0; }

		void Update ()
		{
			clock += Time.deltaTime * speed;
			while (live && next < events.Count && clock >= events[next].seconds)
				gameObject.SendMessage (events[next++].method);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		internal bool Overlaps (BoxCollider2D other)
		{
			Vector3 a = Center (), b = other.Center (), sa = transform.lossyScale, sb = other.transform.lossyScale;
			return Math.Abs (a.x - b.x) < (Math.Abs (size.x * sa.x) + Math.Abs (other.size.x * sb.x)) / 2
				&& Math.Abs (a.y - b.y) < (Math.Abs (size.y * sa.y) + Math.Abs (other.size.y * sb.y)) / 2;
		}

		Vector3 Center () { return transform.position + Vector3.Scale (transform.lossyScale, offset); }
	}

	// The Android Java bridge: enough for the share intent, which startActivity prints.
	public class AndroidJavaObject
	{
		readonly string className;
		readonly List<string> parts = new List<string> ();

		public AndroidJavaObject (string className, params object[] args) { this.className = className; }

		public T Call<T> (string methodName, params object[] args)
		{
			parts.Add (methodName.Replace ("set", "") + " " + string.Join (": ", args));
			// Gives back this object as T whatever method is named, where Unity returns what the
			// Java method returns.
			return (T)(object)this;
		}

		public void Call (string methodName, params object[] args)
		{
			Console.WriteLine (methodName + " " + string.Join (", ", args.Select (a => a is AndroidJavaObject o ? o.className + " (" + string.Join ("; ", o.parts) + ")" : a)));
		}

		public T GetStatic<T> (string fieldName) { return (T)(typeof (T) == typeof (string) ? fieldName : (object)new AndroidJavaObject (fieldName)); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
