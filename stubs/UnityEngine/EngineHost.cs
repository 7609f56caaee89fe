// Stand-in for the Unity engine (UnityEngine): the frame loop a host advances (EngineHost), Time, Input,
// Application, Debug, PlayerPrefs and the platform enums.
//
// Host API (hosts and tests):
//   Step(dt = 1/30): time advances; Start (once); FixedUpdate; Update; due Invokes; coroutines; LateUpdate;
//     OnFrame; due Destroys.  Run(n, dt): n Steps.  PressKey(key): Input.GetKeyDown(key) during the next Step.
//   Reset(): destroys every object (OnDisable/OnDestroy run); drops coroutines, invokes, keys, loaded
//     Resources, PlayerPrefs and the temp persistentDataPath; time 0. Event subscribers stay.
//   LevelLoaded: Application.LoadLevel(name) marks the objects not kept by DontDestroyOnLoad for destruction
//     at the end of the frame and raises this at once.  QuitRequested: set by Application.Quit.
//   ResourcesRoot: folder of Resources.Load.  AndroidJavaRegistry.Register(className, factory).
// As in Unity: AddComponent on an active object runs Awake/OnEnable at once (build inactive, set fields, then
// SetActive(true)); exceptions in engine-called code are logged (Debug.LogException) and the loop goes on;
// Destroy acts at the end of the Step; a destroyed object == null; Instantiate copies public
// fields, remapping references into the copied tree; deactivating an object stops its coroutines.
// Prefab JSON: {"name":"X","components":["Type", {"type":"Type","field":value}],"children":[{...}]};
// .asset JSON: {"type":"Type","field":value}; an Object field takes a Resources path. Loaded prefabs are
// templates (not in the scene). AssetBundle: zip of such files; entry "mainAsset.<ext>" is mainAsset.
// Animator: clipEvents ["Trigger>Message"] sends Message clipLength seconds after SetTrigger(Trigger).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal sealed class Scheduled
		{
			public Object owner;
			public double due;
			public Action action;
		}

		private static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Scheduled> scheduled = new List<Scheduled>();
		private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();

		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested;

		public static event Action<string> LevelLoaded;
		public static event Action OnFrame;

		public static void PressKey(KeyCode key) { Input.pending.Add(key); }

		public static void Run(int frames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames; i++)
			{
				Step(deltaTime);
			}
		}

		public static void Step(float deltaTime = 1f / 30f)
		{
			Time.deltaTime = deltaTime;
			Time.now += Time.deltaTime;
			Time.frameCount++;
			Input.down = new HashSet<KeyCode>(Input.pending);
			Input.pending.Clear();

			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.started && b.live)
				{
					b.started = true;
					b.Message("Start");
				}
			}
			SendToStarted("FixedUpdate");
			SendToStarted("Update");
			RunScheduled();
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
				{
					c.done = true;
				}
				if (!c.done && c.Ready())
				{
					c.Advance();
				}
			}
			coroutines.RemoveAll(c => c.done);
			SendToStarted("LateUpdate");
			if (OnFrame != null)
			{
				OnFrame();
			}
			foreach (KeyValuePair<Object, double> d in destroys.ToArray())
			{
				if (d.Value <= Time.now)
				{
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			Input.down.Clear();
		}

		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			coroutines.Clear();
			scheduled.Clear();
			destroys.Clear();
			Input.pending.Clear();
			Input.down.Clear();
			Time.now = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0f;
			Resources.cache.Clear();
			Application.ForgetDataPath();
			PlayerPrefs.values = null;
			QuitRequested = false;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> SceneObjects() { return objects.FindAll(go => !go.destroyed); }

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour && ((MonoBehaviour)c).live)
						{
							list.Add((MonoBehaviour)c);
						}
					}
				}
			}
			return list;
		}

		private static void SendToStarted(string message)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.started && b.live)
				{
					b.Message(message);
				}
			}
		}

		internal static void Schedule(Object owner, float delay, Action action)
		{
			scheduled.Add(new Scheduled { owner = owner, due = Time.now + delay, action = action });
		}

		private static void RunScheduled()
		{
			foreach (Scheduled s in scheduled.ToArray())
			{
				if (s.due > Time.now || !scheduled.Contains(s))
				{
					continue;
				}
				scheduled.Remove(s);
				if (s.owner != null)
				{
					s.action();
				}
			}
		}

		internal static void LoadLevel(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyLater(go, 0f);
				}
			}
			if (LevelLoaded != null)
			{
				LevelLoaded(name);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					SetTreeActive(go, false);
				}
				DestroyTree(go);
				if (go.transform.parent != null)
				{
					go.transform.parent.children.Remove(go.transform);
				}
				objects.RemoveAll(o => o.destroyed);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				c.OnDestroyed();
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				c.OnDestroyed();
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
		}

		// After SetActive or a parent change: Awake/OnEnable or OnDisable down the tree when activity changed.
		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy != wasActive)
			{
				SetTreeActive(go, !wasActive);
			}
		}

		private static void SetTreeActive(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (active)
				{
					c.Activate();
				}
				else
				{
					c.Deactivate();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					SetTreeActive(child.gameObject, active);
				}
			}
		}
	}

	public static class Time
	{
		internal static double now;

		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { English = 10, Korean = 23 }

	public enum LogType { Error = 0, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static string dataFolder;
		private static bool ownDataPath;

		public static event LogCallback logMessageReceived;

		public static bool isPlaying { get { return true; } }
		// The game's target device.
		public static RuntimePlatform platform { get; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; } =
			System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English;

		// GAME_DATA_PATH if set, else a temp folder of this run (dropped by EngineHost.Reset).
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					ownDataPath = string.IsNullOrEmpty(env);
					dataFolder = ownDataPath ? Directory.CreateTempSubdirectory("game_data_").FullName : env;
					Directory.CreateDirectory(dataFolder);
				}
				return dataFolder;
			}
		}

		internal static void ForgetDataPath()
		{
			if (ownDataPath && Directory.Exists(dataFolder))
			{
				Directory.Delete(dataFolder, true);
			}
			dataFolder = null;
		}

		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }

		public static void Quit() { EngineHost.QuitRequested = true; }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

		private static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
			{
				Console.WriteLine(text);
			}
			else
			{
				Console.Error.WriteLine(type + ": " + text);
			}
			Exception e = message as Exception;
			Application.Log(e != null ? e.GetType().Name + ": " + e.Message : text, e != null ? e.StackTrace ?? "" : Environment.StackTrace, type);
		}
	}

	// Kept in memory; Save writes them as JSON to persistentDataPath/PlayerPrefs.json ("i:" and "s:" typed values).
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		private static string Get(string key, string kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v = Get(key, "s:"); return v == null ? defaultValue : v; }

		public static void SetInt(string key, int value) { Values[key] = "i:" + value; }
		public static void SetString(string key, string value) { Values[key] = "s:" + value; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
