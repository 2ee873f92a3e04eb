// Stand-in for the Unity engine's player loop (not a Unity type) and UnityEngine.Time: deterministic frames, lifecycle messages, coroutines, Invoke, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameTime = 1f / 30f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Every frame lasts exactly 1/30 s times timeScale, unlike Unity, where deltaTime is the
		/// measured duration of the last frame.
		/// </summary>
		public static float deltaTime { get { return FrameTime * timeScale; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static double now;
		public static float time { get { return (float)now; } }
		/// <summary>
		/// Derived from the frame count, so it moves in fixed 1/30 s steps per frame and ignores
		/// timeScale, unlike Unity, where it is wall-clock time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return frameCount * FrameTime; } }
		public static int frameCount { get; internal set; }
	}

	public static class Engine
	{
		public static event Action OnFrame;
		/// <summary>Extra "still moving" checks (e.g. running tweens) that Settle waits for.</summary>
		public static readonly List<Func<bool>> BusyChecks = new List<Func<bool>>();
		public static bool QuitRequested { get; set; }
		internal static bool InFrame { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string name, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static int hold;

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			hold = 0; QuitRequested = false;
			Time.now = 0; Time.frameCount = 0; Time.timeScale = 1f;
			Input.Reset(); GUI.Reset(); Application.Reset(); Resources.Reset(); PlayerPrefs.Reload(); Debug.Reset(); TouchScreenKeyboard.Reset(); Random.seed = Random.StartSeed;
		}

		public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }
		public static void RunSeconds(float s) { Run((int)Math.Ceiling(s / Time.FrameTime - 1e-4)); }
		public static int Settle(int maxFrames = 600)
		{
			int n = 0, calm = 0;	// two quiet frames: what one Update queues, another shows the next frame
			do { Step(); n++; calm = Busy() ? 0 : calm + 1; } while (n < maxFrames && calm < 2 && !QuitRequested);
			return n;
		}
		static bool Busy()
		{
			if (Application.HasPending || destroyQueue.Count > 0) return true;
			if (Behaviours().Any(mb => Live(mb) && !mb.started)) return true;
			if (invokes.Any(i => i.repeat < 0f && i.mb)) return true;
			if (coroutines.Any(c => !c.done && Time.frameCount - c.startFrame < 300 && c.owner)) return true;
			return BusyChecks.Any(f => { try { return f(); } catch { return false; } });
		}

		public static void Step()
		{
			InFrame = true;
			try
			{
				Time.frameCount++;
				Time.now += Time.deltaTime;
				Safe(() => OnFrame?.Invoke());
				Application.RunPendingAsync();
				var mbs = Behaviours();
				foreach (var mb in mbs) if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
				foreach (var mb in mbs) if (Live(mb) && mb.started) Send(mb, "Update");
				RunInvokes();
				RunCoroutines(false);
				// Physics gets a single call per frame, not Unity's fixed-step loop, which can run
				// zero or several physics steps in one frame depending on fixedDeltaTime.
				Safe(Physics.Simulate);
				foreach (var mb in mbs) if (Live(mb) && mb.started) Send(mb, "LateUpdate");
				GUI.BeginFrame();
				// OnGUI is sent once per frame here, unlike Unity, which calls it once per GUI
				// event, so at least for layout and repaint plus once for each input event.
				foreach (var mb in Behaviours()) if (Live(mb)) Send(mb, "OnGUI");
				GUI.EndFrame();
				RunCoroutines(true);
				foreach (var d in destroyQueue.ToArray())
					if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
				Application.RunPendingLoad();
			}
			finally { InFrame = false; Input.EndFrame(); }
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.onEnabled; }
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in SceneObjects()) foreach (var c in g.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}
		internal static GameObject[] SceneObjects() { return objects.Where(g => !g.destroyed && !g.InAsset).ToArray(); }
		internal static void Register(GameObject g) { objects.Add(g); }

		static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
		}

		// Activation: Awake when first active, OnEnable/OnDisable on changes; held back while a scene is being built.
		public static void Build(Action build)
		{
			hold++;
			try { Safe(build); }
			finally { if (--hold == 0) foreach (var g in SceneObjects()) if (g.transform.parentRef == null) Activate(g); }
		}
		internal static void Activate(GameObject g)
		{
			if (hold > 0 || g is null || g.destroyed || g.InAsset) return;
			Walk(g.transform);
		}
		static void Walk(Transform t)
		{
			var go = t.go;
			bool active = go.activeInHierarchy;
			foreach (var c in go.components.ToArray())
			{
				if (c is Animation an && active && an.playAutomatically && !an.autoPlayed) an.autoPlayed = an.Play();	// its default clip, once
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (active && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
				bool want = go.activeInHierarchy && mb.enabledValue && !mb.destroyed;
				if (want && !mb.onEnabled) { mb.onEnabled = true; Send(mb, "OnEnable"); }
				else if (!want && mb.onEnabled)
				{
					mb.onEnabled = false;
					if (!go.activeInHierarchy) StopCoroutines(mb, null);
					Send(mb, "OnDisable");
				}
			}
			foreach (var child in t.children.ToArray()) Walk(child);
		}

		// Reflection on game methods (public or not, declared anywhere in the class chain).
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			var key = (type, name, arg?.GetType());
			if (methods.TryGetValue(key, out var found)) return found;
			MethodInfo zero = null, one = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && (zero == null || one == null); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0 && zero == null) zero = m;
					else if (ps.Length == 1 && one == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
				}
			return methods[key] = arg != null ? one ?? zero : zero ?? one;
		}
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(mb, args);
				if (r is IEnumerator e && mb) StartCoroutine(mb, e);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static void Send(MonoBehaviour mb, string message)
		{
			var m = FindMethod(mb.GetType(), message, null);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
		}
		internal static void SendToAll(string message, object arg)
		{
			foreach (var mb in Behaviours()) if (!mb.destroyed)
			{
				var m = FindMethod(mb.GetType(), message, arg);
				if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
		}
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
				if (t != null) break;
			}
			if (t != null) types[name] = t;
			return t;
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(mb, routine) { startFrame = Time.frameCount };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.waitFor = null;
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; break; }
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitFor = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				break;
			}
			if (c.done) coroutines.Remove(c);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				var w = c.waitFor;
				if (w is WaitForEndOfFrame != endOfFrame) continue;
				if (!endOfFrame && c.lastFrame == Time.frameCount) continue;
				bool ready = w is WaitForSeconds ? Time.time >= c.resumeAt - 1e-5f
					: w is Coroutine other ? other.done
					: w is AsyncOperation op ? op.isDone
					: true;
				if (ready) Advance(c);
			}
		}
		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == (object)mb && (methodName == null || c.methodName.Contains("<" + methodName + ">") || c.methodName == methodName))
				{ c.done = true; coroutines.Remove(c); }
		}

		// Invoke
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) { invokes.Add((mb, name, Time.time + time, repeat)); }
		internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == (object)mb && i.name == name); }
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (!i.mb) { invokes.Remove(i); continue; }
				if (i.due > Time.time + 1e-5f) continue;
				int at = invokes.IndexOf(i);
				if (i.repeat >= 0f) invokes[at] = (i.mb, i.name, i.due + Math.Max(i.repeat, Time.FrameTime), i.repeat);
				else invokes.RemoveAt(at);
				var m = FindMethod(i.mb.GetType(), i.name, null);
				if (m != null && m.GetParameters().Length == 0) Call(i.mb, m, null);
				else Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// Destruction
		internal static void QueueDestroy(Object o, float t)
		{
			if (o.destroyQueued) return;
			if (t <= 0f) o.destroyQueued = true;
			destroyQueue.Add((o, Time.time + Math.Max(t, 0f)));
		}
		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				g.transform.parentRef?.children.Remove(g.transform);
				g.transform.parentRef = null;
				DestroyTree(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.go?.components.Remove(c);
			}
			else o.destroyed = true;
		}
		static void DestroyTree(GameObject g)
		{
			foreach (var child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (var c in g.components.ToArray()) DestroyComponent(c);
			g.destroyed = true;
			objects.Remove(g);
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
				if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
				if (mb.awoken) Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
		internal static void DestroyScene()
		{
			foreach (var g in SceneObjects())
				if (g.transform.parentRef == null && !g.keepOnLoad) DestroyNow(g);
			destroyQueue.RemoveAll(d => !d.obj);
		}
	}
}
