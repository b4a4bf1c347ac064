// Stand-in for the Unity player's services: Time, Input, Screen, Application, Debug, PlayerPrefs, QualitySettings,
// Caching and scene loading (SceneManager, AsyncOperation).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }

	public static class Time
	{
		/// The fixed game time that each frame adds.
		public const float Step = 1f / 30f;
		public static float time { get; private set; }
		/// <summary>
		/// This returns Step whatever timeScale holds, and time advances by Step too. In Unity both
		/// are scaled by timeScale, so they stop when it is 0.
		/// </summary>
		public static float deltaTime { get { return frameCount == 0 ? 0f : Step; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance() { if (frameCount > 0) time += Step; frameCount++; }
		internal static void Reset() { time = 0f; frameCount = 0; timeScale = 1f; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressNext = new HashSet<KeyCode>(), holdNext = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static string[] joysticks = new string[0];
		public static Vector3 mousePosition;

		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressNext.Clear(); holdNext.Clear(); releaseNext.Clear(); axes.Clear(); joysticks = new string[0]; mousePosition = Vector3.zero; }
		internal static void Press(KeyCode k) { pressNext.Add(k); }
		internal static void Hold(KeyCode k) { holdNext.Add(k); }
		internal static void Release(KeyCode k) { releaseNext.Add(k); }
		internal static void BeginFrame()
		{
			// Releases first, so that a key pressed in the last frame and pressed again now goes up and down.
			foreach (KeyCode k in releaseNext) if (held.Remove(k)) up.Add(k);
			releaseNext.Clear();
			foreach (KeyCode k in pressNext.Concat(holdNext)) if (held.Add(k)) down.Add(k);
			foreach (KeyCode k in pressNext) releaseNext.Add(k);
			pressNext.Clear(); holdNext.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static IEnumerable<KeyCode> KeysDown() { return down.ToArray(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis that was never set gives 0 here, while Unity raises an error for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen = true;
		public static Resolution[] resolutions = {
			new Resolution { width = 800, height = 600, refreshRate = 60 }, new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		/// <summary>
		/// Width and height change at once here, unlike Unity, where the switch happens only after
		/// the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback registered;
		public static event LogCallback logMessageReceived;
		public static RuntimePlatform platform { get { return World.Platform; } }
		public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "standin-persistent"); } }
		/// The URLs that OpenURL was given, in order.
		public static readonly List<string> openedURLs = new List<string>();

		internal static void Reset() { registered = null; logMessageReceived = null; openedURLs.Clear(); }
		/// <summary>
		/// This only records the call and logs it. Unity's player closes the application.
		/// </summary>
		public static void Quit() { World.QuitCalled = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		public static void RegisterLogCallback(LogCallback handler) { registered = handler; }
		internal static void Logged(string condition, string stackTrace, LogType type)
		{
			registered?.Invoke(condition, stackTrace, type);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
		public static int loadedLevel { get { return World.SceneIndex(World.LoadedScene); } }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, "Log", message); }
		public static void LogWarning(object message) { Write(LogType.Warning, "Warning", message); }
		public static void LogError(object message) { Write(LogType.Error, "Error", message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, "Exception", exception); }

		static void Write(LogType type, string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			World.Log.Add(kind + ": " + text);
			if (World.Echo) Console.WriteLine(kind + ": " + text);
			Application.Logged(text, "", type);
		}
	}

	/// Kept in memory, and in the file that the STANDIN_PLAYERPREFS setting names, when it is set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> store;
		static string File { get { return Environment.GetEnvironmentVariable("STANDIN_PLAYERPREFS"); } }
		static Dictionary<string, string> Store
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, string>();
				if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) store[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return store;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { Store.Remove(key); }
		public static void DeleteAll() { store = new Dictionary<string, string>(); if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File)) System.IO.File.Delete(File); }
		public static string GetString(string key, string defaultValue) { return Store.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Store[key] = value ?? ""; }
		/// <summary>
		/// This parses whatever string is stored, so a key set with SetString("5") gives 5. Unity
		/// keeps the stored type and gives the default for a key not set as an int.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { return Store.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Store[key] = value.ToString(); }
		public static void Save()
		{
			if (string.IsNullOrEmpty(File)) return;
			System.IO.File.WriteAllLines(File, Store.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good }

	public static class QualitySettings
	{
		static int level = 3;
		/// <summary>
		/// This is always 3 here, and nothing sets it, unlike Unity, which gives the current
		/// configured level.
		/// </summary>
		public static int GetQualityLevel() { return level; }
		public static int antiAliasing;
		public static float shadowDistance = 150f;
		public static int masterTextureLimit;
	}

	public static class Caching
	{
		internal static readonly Dictionary<string, (int version, byte[] bytes)> cache = new Dictionary<string, (int, byte[])>();
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { lock (cache) return cache.TryGetValue(url, out var e) && e.version == version; }
		public static bool CleanCache() { cache.Clear(); return true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		internal void Finish() { isDone = true; progress = 1f; }
		internal void Progress(float p) { progress = p; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int index) { LoadScene(World.SceneName(index) ?? "#" + index); }
		public static void LoadScene(string name) { LoadSceneAsync(name); }
		/// A scene that was not registered gives null, as one missing from the build does; others load at the frame's end.
		public static AsyncOperation LoadSceneAsync(string name)
		{
			if (!World.HasScene(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return null; }
			AsyncOperation op = new AsyncOperation();
			op.Progress(0.9f);
			World.RequestScene(name, op);
			return op;
		}
	}
}
