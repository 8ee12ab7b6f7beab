// Stand-in for the Unity player loop and its services: frames, scene loading, Application,
// Resources, PlayerPrefs, Time, Screen, Debug. The host registers the scenes and the prefabs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static long nextFrameAt;
		internal static string pendingScene;

		public static TextWriter Output = Console.Out;
		/// <summary>Builds the prefab for a Resources path, or returns null.</summary>
		public static Func<string, GameObject> PrefabSource = path => null;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string SceneName;
		public static bool QuitRequested;

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static void Print(string line) { Output.WriteLine(line); }

		/// <summary>Takes a built object and its children out of the scene: it is a prefab (an asset).</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			foreach (UnityEngine.Transform child in go.transform)
				Prefab(child.gameObject);
			return go;
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (var go in objects.Where(o => !o.transform.root.gameObject.kept).ToList())
				Remove(go);
			SceneName = name;
			Print("scene " + name);
			scenes[name]();
		}

		/// <summary>One frame: Start, FixedUpdate, a physics step, Update, then destroys and scene loads.</summary>
		public static void Frame()
		{
			long wait = nextFrameAt - clock.ElapsedMilliseconds;
			if (wait > 0)
				Thread.Sleep((int)wait);
			nextFrameAt = Math.Max(nextFrameAt, clock.ElapsedMilliseconds - 20) + 20;

			List<MonoBehaviour> pending;
			while ((pending = Live().Where(b => !b.started).ToList()).Count > 0)
				foreach (var behaviour in pending)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			Each("FixedUpdate");
			Physics.Step(Time.deltaTime);
			Each("Update");

			foreach (GameObject go in destroyQueue.ToList())
				Remove(go);
			destroyQueue.Clear();
			Input.EndFrame();
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToList().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
		}

		static void Each(string method)
		{
			foreach (var behaviour in Live().Where(b => b.started).ToList())
				if (behaviour.gameObject.activeInHierarchy)
					Call(behaviour, method);
		}

		static void Call(Component component, string name)
		{
			FindMethod(component.GetType(), name)?.Invoke(component, null);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found))
				return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }

		static void Remove(GameObject go)
		{
			foreach (UnityEngine.Transform child in go.transform)
				Remove(child.gameObject);
			go.destroyed = true;
			go.transform.SetParentRaw(null);
			objects.Remove(go);
		}

		/// <summary>
		/// A new start in the same process: no pending destroys or loads, no quit, physics and
		/// input cleared. Objects kept by DontDestroyOnLoad stay, as the game's statics do.
		/// </summary>
		public static void Reset()
		{
			destroyQueue.Clear();
			pendingScene = null;
			QuitRequested = false;
			Physics.Reset();
			Input.Reset();
		}
	}

	public enum ThreadPriority { Low, Normal }

	public static class Application
	{
		public static bool isEditor = true;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static void LoadLevel(string name) { Runtime.pendingScene = name; }
		public static void LoadLevelAsync(string name) { Runtime.pendingScene = name; }
		public static void Quit() { Runtime.Print("quit"); Runtime.QuitRequested = true; }
		public static void OpenURL(string url) { Runtime.Print("open " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Runtime.Print("log " + message); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Resources/PATH.txt as a TextAsset, else the host's prefab for the path; the same object each time.</summary>
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out var found))
				return found;
			var file = Path.Combine(Runtime.ResourcesRoot, path + ".txt");
			found = File.Exists(file)
				? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) }
				: Runtime.PrefabSource(path);
			return loaded[path] = found;
		}
	}

	/// <summary>Kept in a file: read by Load, written on Save.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string path;

		public static void Load(string file)
		{
			path = file;
			values.Clear();
			if (!File.Exists(file))
				return;
			foreach (var line in File.ReadAllLines(file))
			{
				var parts = line.Split('\t');
				values[parts[1]] = parts[0] == "i" ? int.Parse(parts[2]) : parts[2];
			}
		}

		public static void Save()
		{
			if (path != null)
				File.WriteAllLines(path, values.Select(v => (v.Value is int ? "i\t" : "s\t") + v.Key + "\t" + v.Value));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}
		public static void SetString(string key, string value) { values[key] = value; }
	}
}
