// Stand-in for the Unity engine: only the members that the game's scripts call, doing their work,
// and a small frame loop (Engine) for the host that does Unity's part. No sound, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Escape }

	public class Object
	{
		public virtual string name { get; set; }

		// Drops the object and its children; their behaviours and coroutines stop with them.
		public static void Destroy (GameObject obj)
		{
			Engine.objects.Remove (obj);
			obj.destroyed = true;
			foreach (Transform child in obj.transform.children)
				Destroy (child.gameObject);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool destroyed;
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			active = value;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour)
				Engine.awaking.Add (component as MonoBehaviour);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// By the name of one of this behaviour's methods, private ones too.
		public void StartCoroutine (string methodName)
		{
			StartCoroutine ((IEnumerator)Engine.Method (GetType (), methodName).Invoke (this, null));
		}

		// Runs up to the first yield at once, as Unity does; the frame loop runs the rest.
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				Engine.coroutines.Add (new Engine.Coroutine { owner = this, routine = routine, frame = Engine.frameCount });
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent { get; private set; }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform newParent)
		{
			parent = newParent;
			newParent.children.Add (this);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		// t is clamped to 0..1, so a t of 1 or more lands on b.
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp (t, 0f, 1f);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static float Range (float min, float max)
		{
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return Engine.pressed == key;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get { return timeScale / Application.targetFrameRate; } }
	}

	// Kept in one file in the working folder, so progress outlives the process as on a phone.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists (file) ? File.ReadAllLines (file).Select (line => line.Split ('\t')).ToDictionary (pair => pair [0], pair => pair [1]) : new Dictionary<string, string> ();
				return prefs;
			}
		}

		public static bool HasKey (string key)
		{
			return Prefs.ContainsKey (key);
		}

		public static int GetInt (string key)
		{
			int value;
			int.TryParse (GetString (key), out value);
			return value;
		}

		public static string GetString (string key)
		{
			string value;
			return Prefs.TryGetValue (key, out value) ? value : "";
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}

		public static void SetString (string key, string value)
		{
			Prefs [key] = value ?? "";
			File.WriteAllLines (file, Prefs.Select (pair => pair.Key + "\t" + pair.Value));
		}
	}

	public static class Application
	{
		public static int targetFrameRate = 60;
		public static int loadedLevel { get; internal set; }

		public static void Quit ()
		{
			Engine.quit = true;
		}

		// No browser here: prints the address.
		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
		}

		public static void LoadLevel (int index)
		{
			Engine.loading = new AsyncOperation { level = index };
		}

		public static void LoadLevel (string name)
		{
			LoadLevelAsync (name);
		}

		// Build list: StartScene is 0, Level1 to Level36 are 1 to 36.
		public static AsyncOperation LoadLevelAsync (string name)
		{
			LoadLevel (name == "StartScene" ? 0 : int.Parse (name.Substring (5)));
			return Engine.loading;
		}
	}

	public class AsyncOperation
	{
		internal int level;
		public bool isDone { get; internal set; }
	}

	// Counts the scaled time left in a double, which keeps growing at any timeScale.
	public class WaitForSeconds
	{
		internal double left;

		public WaitForSeconds (float seconds)
		{
			left = seconds;
		}
	}

	// No sound device here: it keeps whether it plays and prints each start and stop.
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		// As Unity's, a source that plays starts again from the beginning.
		public void Play ()
		{
			Debug.Log (name + (isPlaying ? " restarts" : " plays"));
			isPlaying = true;
		}

		public void Stop ()
		{
			if (isPlaying)
				Debug.Log (name + " stops");
			isPlaying = false;
		}
	}

	// The stand-in's own API for the host, which does Unity's part: scenes, input and frames.
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
		}

		public static List<GameObject> objects = new List<GameObject> ();
		// Builds the scene of a build index when it loads, between frames.
		public static Action<int> sceneBuilder;
		public static bool quit;
		internal static List<MonoBehaviour> awaking = new List<MonoBehaviour> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static KeyCode? pressed;
		internal static AsyncOperation loading;
		internal static int frameCount;

		// The key stays down for the next frame.
		public static void PressKey (KeyCode key)
		{
			pressed = key;
		}

		// A pending load, Awake then Start of new behaviours, Update of active ones, then the coroutines that are due.
		public static void RunFrame ()
		{
			frameCount++;
			if (loading != null) {
				AsyncOperation load = loading;
				loading = null;
				Application.loadedLevel = load.level;
				sceneBuilder (load.level);
				load.isDone = true;
			}
			MonoBehaviour[] fresh = awaking.ToArray ();
			awaking.Clear ();
			foreach (MonoBehaviour behaviour in fresh)
				Call (behaviour, "Awake");
			foreach (MonoBehaviour behaviour in fresh)
				Call (behaviour, "Start");
			foreach (GameObject obj in objects.ToArray ())
				foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour> ().ToArray ())
					if (!obj.destroyed && obj.activeInHierarchy && behaviour.enabled)
						Call (behaviour, "Update");
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
				AsyncOperation load = coroutine.routine.Current as AsyncOperation;
				if (coroutine.owner.gameObject.destroyed)
					coroutines.Remove (coroutine);
				else if (coroutine.frame == frameCount || wait != null && (wait.left -= Time.deltaTime) > 0 || load != null && !load.isDone)
					continue;
				else if (!coroutine.routine.MoveNext ())
					coroutines.Remove (coroutine);
			}
			pressed = null;
		}

		internal static MethodInfo Method (Type type, string name)
		{
			return type.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		static void Call (MonoBehaviour behaviour, string name)
		{
			MethodInfo method = Method (behaviour.GetType (), name);
			if (method != null)
				method.Invoke (behaviour, null);
		}
	}
}
