// Stand-in for UnityEngine's runtime services: coroutines and their yields, Time, Input,
// Application, Debug, SceneManager, Resources, PlayerPrefs (kept in one file) and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool finished;
		object waitingFor;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Stop() { finished = true; }

		internal bool Ready(bool endOfFrame)
		{
			if (waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (waitingFor)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= resumeAt;
				case Coroutine c: return c.finished;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		internal void Step()
		{
			if (finished) return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				finished = true;
				EngineHost.ReportException(e, owner, "coroutine");
				return;
			}
			if (!more || owner.destroyed) { finished = true; return; }
			waitingFor = routine.Current;
			if (waitingFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			else if (waitingFor is IEnumerator nested) waitingFor = owner.StartCoroutine(nested);
		}
	}

	public static class Time
	{
		static float timeScaleValue = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Here this is the sum of the frame steps passed to Advance, so it moves only as frames
		/// are simulated; in Unity it is wall-clock time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale
		{
			get { return timeScaleValue; }
			set { if (value < 0f) throw new ArgumentException("Time.timeScale is out of range."); timeScaleValue = value; }
		}

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledTime += frame;
			deltaTime = frame * timeScaleValue;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = 0f;
			frameCount = 0;
			timeScaleValue = 1f;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// No device: keys, mouse and touches are what the host sets.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

		/// <summary>Host: the key goes down this frame (and is held until released).</summary>
		public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }

		internal static void EndFrame()
		{
			// A pressed key leaves the held set at the end of its frame, so GetKey is true only in
			// the frame of PressKey; in Unity GetKey stays true while the key is down.
			foreach (KeyCode k in down) held.Remove(k);
			down.Clear();
			mouseDown.Clear();
			mouseUp.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string identifier = "com.game.standin";
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always LinuxPlayer, whatever machine runs the code; Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// This only prints the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Send(mb, "OnApplicationQuit");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed 1920 by 1080 fields that code can assign; in Unity they are read-only
		/// properties giving the current screen size.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			GameObject prefab = EngineHost.Prefab(path);
			if (prefab == null) return null;
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return prefab as T;
			return prefab.GetComponent<T>();
		}
		public static Object Load(string path) { return Load<Object>(path); }
	}

	public static class PlayerPrefs
	{
		// Each value is kept with its type: "i:", "f:" or "s:" before it.
		static Dictionary<string, string> values;
		static string loadedFrom;

		/// <summary>The file the prefs are kept in: PLAYERPREFS_PATH, else playerprefs.prefs in the working folder.</summary>
		public static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.prefs"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string typed)
		{
			Values[key] = typed;
			// Every Set rewrites the whole file at once; Unity keeps changes in memory until Save
			// or quit.
			Save();
		}

		static string Get(string key, string type)
		{
			return Values.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		// As in Unity, a key read as another type than it was written gives the default.
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "i:");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "f:");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "s:") ?? defaultValue;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
		public static Scene GetSceneByName(string name) { return new Scene { name = name }; }
		/// <summary>
		/// This only reports whether the scene is already the active one and changes nothing; Unity
		/// makes the given loaded scene active.
		/// </summary>
		public static bool SetActiveScene(Scene scene) { return scene.name == EngineHost.activeScene; }
		public static void LoadScene(string name) { LoadSceneAsync(name); }
		public static AsyncOperation LoadSceneAsync(string name)
		{
			var op = new AsyncOperation { sceneName = name, progress = 0.9f };
			EngineHost.pendingLoad = op;
			return op;
		}
	}
}
