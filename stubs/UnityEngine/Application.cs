// Stand-in for the Unity engine (UnityEngine.Application, AsyncOperation, Debug, LogType): scenes registered in code, data folder, log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		internal bool additive;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();
		static string pendingLoad;
		static int loading;
		internal static LogCallback logCallback;

		public static string persistentDataPath
		{
			get
			{
				// The folder comes from the NK_DATA_DIR variable or <current directory>/data and
				// is created on each read, unlike Unity, which gives a fixed per-platform app
				// folder.
				var dir = Environment.GetEnvironmentVariable("NK_DATA_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// The platform is settable and defaults to Android, unlike Unity, where it is read-only
		/// and reports the device actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; private set; } = "";

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		/// <summary>
		/// Only notes the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Player.Note("[OpenURL] " + url); }
		public static void Quit()
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit", null);
		}

		public static void LoadLevel(string name)
		{
			if (Engine.InFrame || loading > 0) pendingLoad = name;
			else Load(name, false);
		}
		public static void LoadLevelAdditive(string name) { Load(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }
		static AsyncOperation Queue(string name, bool additive)
		{
			var op = new AsyncOperation { level = name, additive = additive };
			pendingAsync.Add(op);
			return op;
		}

		internal static bool HasPending { get { return pendingLoad != null || pendingAsync.Count > 0; } }
		internal static void RunPendingAsync()
		{
			foreach (var op in pendingAsync.ToArray())
			{
				if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
				pendingAsync.Remove(op);
				Load(op.level, op.additive);
				op.progress = 1f;
				op.isDone = true;
			}
		}
		internal static void RunPendingLoad()
		{
			var name = pendingLoad;
			pendingLoad = null;
			if (name != null) Load(name, false);
		}
		static void Load(string name, bool additive)
		{
			if (!scenes.TryGetValue(name ?? "", out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loading++;
			try
			{
				if (!additive) { Engine.DestroyScene(); loadedLevelName = name; }
				Engine.Build(build);
			}
			finally { loading--; }
		}

		internal static void Reset()
		{
			scenes.Clear(); pendingAsync.Clear(); pendingLoad = null; loading = 0; logCallback = null;
			loadedLevelName = ""; platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Debug
	{
		static StreamWriter log;
		static string logPath;
		[ThreadStatic] static bool inCallback;
		internal static readonly List<string> Errors = new List<string>();

		public static void Log(object message) { Write(message, LogType.Log, null); }
		/// <summary>
		/// The context object is ignored; Unity uses it only to select that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(message, LogType.Error, null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace); }
		/// <summary>
		/// Draws nothing, where Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }

		static void Write(object message, LogType type, string stack)
		{
			var text = message?.ToString() ?? "Null";
			stack = stack ?? "";
			var line = text + (stack.Length > 0 ? "\n" + stack : "");
			lock (Errors)
			{
				if (type == LogType.Error || type == LogType.Exception) Errors.Add(line);
				try
				{
					var path = Path.Combine(Application.persistentDataPath, "log.txt");
					if (path != logPath) { log?.Dispose(); log = new StreamWriter(path, true) { AutoFlush = true }; logPath = path; }
					log.WriteLine("[" + Time.frameCount + "] " + type + ": " + line);
				}
				catch (IOException) { }
			}
			var cb = Application.logCallback;
			if (cb != null && !inCallback)	// as Unity: a log written inside the callback does not call it again
			{
				inCallback = true;
				try { cb(text, stack, type); } catch (Exception e) { lock (Errors) Errors.Add("in log callback: " + e.Message); }
				finally { inCallback = false; }
			}
		}
		internal static void Reset() { lock (Errors) Errors.Clear(); }
	}
}
