// Stand-in for the Unity engine: only the members that the game's scripts call, plus Engine, the host's
// side (scenes, frames, messages). Nothing is drawn; sounds and opened addresses are printed on the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !(bool)a && !(bool)b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// The rotation is ignored and the original must be a GameObject here, while Unity applies
		/// the rotation and also clones a component passed in.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate((GameObject)original, position);
		/// <summary>
		/// Destruction happens at once and only for GameObjects, while Unity defers it until after
		/// the current frame's update loop and can also destroy a single component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy)
			{
				Engine.Wake(this);
			}
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake or OnEnable runs here when a component is added; Unity calls them at once
			// on an active GameObject.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		internal bool IsUnder(GameObject root)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (ReferenceEquals(t.gameObject, root))
					return true;
			}
			return false;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Collider collider => GetComponent<Collider>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// Inactive objects are searched too, while Unity's GetComponentInChildren() only returns
		/// components on active objects.
		/// </summary>
		public T GetComponentInChildren<T>() => Engine.objects.Where(go => go.IsUnder(gameObject)).SelectMany(go => go.components).OfType<T>().FirstOrDefault();

		internal Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// Only the parents' offsets are added up. Unity also applies each parent's scale and
			// rotation.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void Translate(Vector3 translation) => localPosition = localPosition + translation;
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// The attribute does nothing here. Unity adds the required component when this one is added.
	/// </summary>
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 one => new Vector3(1, 1, 1);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b;
		public static Color white => new Color(1, 1, 1);
		public static Color green => new Color(0, 1, 0);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		private float end = -1;

		public bool isPlaying => end >= 0 && (loop || Time.unscaledTime < end);

		private void Awake()
		{
			if (playOnAwake && clip)
				Play();
		}

		public void Play() => PlayOneShot(clip);
		public void Stop() => end = -1;

		public void PlayOneShot(AudioClip sound)
		{
			end = Time.unscaledTime + sound.length;
			if (!mute && AudioListener.volume > 0)
				Console.WriteLine("Sound: " + sound.name + " on " + gameObject.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
		internal static float unscaledTime;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string file => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		private static Dictionary<string, string> Values => values ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteAll() => Values.Clear();
		public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
	}

	public static class Application
	{
		public static string loadedLevelName;
		/// <summary>
		/// The platform is fixed to Android unless code sets it, while Unity reports the device
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static void LoadLevel(string name) => Engine.Load(name);
		/// <summary>
		/// Only a flag is set here, while Unity ends the application.
		/// </summary>
		public static void Quit() => Engine.quitRequested = true;
		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Resources
	{
		// An AudioClip for each WAV file in Resources/<path> beside the program, its length read from the header.
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(dir))
				return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f =>
			{
				byte[] header = File.ReadAllBytes(f);
				return new AudioClip { name = Path.GetFileNameWithoutExtension(f), length = (float)BitConverter.ToInt32(header, 40) / BitConverter.ToInt32(header, 28) };
			}).ToArray();
		}
	}

	public static class Debug
	{
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// The host's side of the engine: the loaded scene's objects, its frames and the messages sent to scripts.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static bool quitRequested;
		private static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		private static bool loading;

		public static void Register(string name, Action build) => levels[name] = build;

		internal static void Load(string name)
		{
			if (!levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' is not in the build");
				return;
			}
			// What DontDestroyOnLoad kept stays, with its children, and isn't woken again.
			objects.Where(go => !objects.Any(k => k.kept && go.IsUnder(k))).ToList().ForEach(Destroy);
			int kept = objects.Count;
			quitRequested = false;
			Application.loadedLevelName = name;
			loading = true;
			levels[name]();
			loading = false;
			objects.Skip(kept).Where(go => go.activeInHierarchy).ToList().ForEach(WakeOne);
		}

		// Awake once, then OnEnable, for each object under root that is now active in the hierarchy.
		internal static void Wake(GameObject root)
		{
			if (!loading)
				objects.Where(go => go.IsUnder(root) && go.activeInHierarchy).ToList().ForEach(WakeOne);
		}

		private static void WakeOne(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!c.awoken)
				{
					c.awoken = true;
					Call(c, "Awake");
				}
				Call(c, "OnEnable");
			}
		}

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += seconds;
			GameObject[] live = objects.Where(go => go.activeInHierarchy).ToArray();
			// Start once, before a component's first Update; then Update on each object still active.
			foreach (string method in new[] { "Start", "Update" })
			{
				foreach (GameObject go in live)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (go.activeInHierarchy && c.started == (method == "Update"))
						{
							c.started = true;
							Call(c, method);
						}
					}
				}
			}
		}

		// The method of that name on each component of go that has one (public or not), as SendMessage does.
		public static bool Send(GameObject go, string method, params object[] args)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				found |= Call(c, method, args);
			return found;
		}

		public static void Broadcast(string method, params object[] args) => objects.ToList().ForEach(go => Send(go, method, args));

		private static bool Call(Component c, string method, params object[] args)
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null || c.destroyed)
				return false;
			// A GameObject handed to a method that takes one of its components gets that component.
			object[] values = m.GetParameters().Select((p, i) => args[i] is GameObject g && !p.ParameterType.IsInstanceOfType(g) ? g.components.FirstOrDefault(p.ParameterType.IsInstanceOfType) : args[i]).ToArray();
			m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, values, null);
			return true;
		}

		internal static GameObject Instantiate(GameObject original, Vector3 position)
		{
			GameObject copy = Copy(original, null, original.name + "(Clone)");
			copy.transform.position = position;
			Wake(copy);
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent, string name)
		{
			GameObject copy = new GameObject(name) { activeSelf = original.activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.components.AddRange(original.components.Select(c => c.Copy(copy)));
			foreach (GameObject child in objects.Where(go => go.transform.parent == original.transform).ToArray())
				Copy(child, copy.transform, child.name);
			return copy;
		}

		internal static void Destroy(GameObject root)
		{
			foreach (GameObject go in objects.Where(go => go.IsUnder(root)).ToArray())
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
				objects.Remove(go);
			}
		}
	}
}
