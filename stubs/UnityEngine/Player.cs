// Stand-in for the Unity player's touch screen (not a Unity type): typed commands (tap, drag, key, type, wait, show, quit) drive Input and print the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Player
	{
		static readonly StringBuilder notes = new StringBuilder();
		static readonly Dictionary<Type, Func<object, string>> textReaders = new Dictionary<Type, Func<object, string>>();

		internal static void Note(string line) { lock (notes) notes.AppendLine(line); }

		public static void Run(TextReader input, TextWriter output, bool echo = false)
		{
			Engine.Settle();
			Flush(output);
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (echo && line.Trim().Length > 0) output.WriteLine("> " + line.Trim());
				var result = Execute(line);
				if (result.Length > 0) output.Write(result.EndsWith("\n") ? result : result + "\n");
				output.Flush();
			}
		}

		static void Flush(TextWriter output)
		{
			var s = Collect();
			if (s.Length > 0) { output.Write(s); output.Flush(); }
		}

		/// <summary>Runs one command and returns its text output (then any notes and errors since the last command).</summary>
		public static string Execute(string line)
		{
			var sb = new StringBuilder();
			line = (line ?? "").Trim();
			int sp = line.IndexOf(' ');
			string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant(), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			try
			{
				switch (cmd)
				{
					case "": case "#": break;
					case "tap": sb.Append(Tap(arg)); break;
					case "drag": sb.Append(Drag(arg)); break;
					case "key":
						var k = Input.ParseKey(arg);
						Input.SetKey(k, true); Engine.Step();
						Input.SetKey(k, false); Engine.Settle();
						break;
					case "type":
						if (TouchScreenKeyboard.current != null && TouchScreenKeyboard.current.active) TouchScreenKeyboard.current.text = arg;
						else { GUI.typed = arg; GUI.typedPending = true; }
						Engine.Settle();
						if (GUI.typedPending) { GUI.typedPending = false; sb.AppendLine("nothing to type into"); }
						break;
					case "wait":
						float s;
						if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) return "usage: wait SECONDS\n";
						Engine.RunSeconds(s);
						break;
					case "show": sb.Append(Show()); break;
					case "pause": case "resume": Engine.SendToAll("OnApplicationPause", cmd == "pause"); Engine.Settle(); break;
					case "quit": case "exit": Application.Quit(); break;
					default:
						if (!cmd.StartsWith("#")) sb.AppendLine("unknown command: " + cmd + " (tap NAME, drag NAME NAME [SECONDS], key KEY, type TEXT, wait SECONDS, show, pause, resume, quit)");
						break;
				}
			}
			catch (ArgumentException e) { sb.AppendLine(e.Message); }
			sb.Append(Collect());
			return sb.ToString();
		}

		static string Collect()
		{
			var sb = new StringBuilder();
			lock (notes) { sb.Append(notes); notes.Clear(); }
			lock (Debug.Errors)
			{
				foreach (var e in Debug.Errors)
				{
					var lines = e.Split('\n');
					sb.AppendLine("ERROR: " + lines[0]);
					foreach (var l in lines.Skip(1).Where(l => l.Trim().Length > 0 && !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.")).Take(3)) sb.AppendLine("    " + l.Trim());
				}
				Debug.Errors.Clear();
			}
			return sb.ToString();
		}

		// Finding things on the screen
		static string PathOf(Transform t) { return t.parentRef == null ? t.name : PathOf(t.parentRef) + "/" + t.name; }
		static bool IsButton(GameObject g)
		{
			foreach (var c in g.components)
				for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == "CustomButton") return true;
			return false;
		}
		static int Rank(GameObject g)
		{
			int r = 0;
			var col = g.collider;
			if (col && col.enabled && g.layer == 8) r += 4;
			if (g.CompareTag("CustomButton")) r += 2;
			if (IsButton(g)) r += 1;
			return r;
		}
		static GameObject FindTarget(string name)
		{
			var live = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToArray();
			var exact = live.Where(g => PathOf(g.transform) == name.TrimStart('/')).ToArray();
			if (exact.Length == 0) exact = live.Where(g => PathOf(g.transform).EndsWith("/" + name) || g.name == name).ToArray();
			if (exact.Length == 0) exact = live.Where(g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)).ToArray();
			if (exact.Length == 0)
				exact = live.Where(g => TextOf(g) == name).Select(g =>
				{
					for (var t = g.transform; t != null; t = t.parentRef) if (Rank(t.gameObject) > 0) return t.gameObject;
					return g;
				}).ToArray();
			return exact.OrderByDescending(Rank).FirstOrDefault();
		}
		static Vector3? ScreenPoint(string name, out string what)
		{
			var g = FindTarget(name);
			if (g != null)
			{
				what = PathOf(g.transform);
				var cam = Camera.main;
				var p = g.transform.position;
				if (g.collider is Collider c && c.enabled) p = c.bounds.center;
				return cam ? cam.WorldToScreenPoint(p) : new Vector3(p.x, p.y, 0f);
			}
			var d = GUI.lastFrame.FirstOrDefault(x => x.text == name && x.kind != "label") ?? GUI.lastFrame.FirstOrDefault(x => x.text == name);
			what = d == null ? null : "GUI " + d.kind + " \"" + d.text + "\"";
			if (d == null) return null;
			return new Vector3(d.rect.x + d.rect.width / 2f, Screen.height - (d.rect.y + d.rect.height / 2f), 0f);
		}

		static string Tap(string name)
		{
			var p = ScreenPoint(name, out var what);
			if (p == null) return "no active object or GUI control named '" + name + "'\n";
			Input.mousePosition = new Vector3(p.Value.x, p.Value.y, 0f);
			Input.SetMouse(0, true); Engine.Step();
			Engine.Step();
			Input.SetMouse(0, false); Engine.Settle();
			return "";
		}

		static string Drag(string arg)
		{
			var names = arg.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (names.Length < 2) return "usage: drag NAME NAME [SECONDS]\n";
			int last = names[1].LastIndexOf(' ');	// an optional last word: the swipe's duration (a frame is Time.FrameTime)
			int steps = 8;
			if (last > 0 && float.TryParse(names[1].Substring(last + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float secs))
			{ steps = Math.Max(1, (int)Math.Round(secs / Time.FrameTime)); names[1] = names[1].Substring(0, last); }
			var a = ScreenPoint(names[0], out _);
			var b = ScreenPoint(names[1].Trim(), out _);
			if (a == null || b == null) return "no active object named '" + (a == null ? names[0] : names[1]) + "'\n";
			Input.mousePosition = new Vector3(a.Value.x, a.Value.y, 0f);
			Input.SetMouse(0, true); Engine.Step();
			for (int i = 1; i <= steps; i++)
			{
				float f = i / (float)steps;
				Input.mousePosition = new Vector3(a.Value.x + (b.Value.x - a.Value.x) * f, a.Value.y + (b.Value.y - a.Value.y) * f, 0f);
				Engine.Step();
			}
			Input.SetMouse(0, false); Engine.Settle();
			return "";
		}

		// The screen as text
		static string TextOf(GameObject g)
		{
			foreach (var c in g.components)
			{
				if (c.destroyed || (c is Behaviour b && !b.enabled && !(c is MonoBehaviour))) continue;
				var t = c.GetType();
				if (!textReaders.TryGetValue(t, out var read))
				{
					var f = t.GetField("text", BindingFlags.Public | BindingFlags.Instance);
					var p = t.GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
					read = f != null && f.FieldType == typeof(string) ? (Func<object, string>)(o => (string)f.GetValue(o))
						: p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && p.CanRead ? o => (string)p.GetValue(o)
						: null;
					textReaders[t] = read;
				}
				if (read == null) continue;
				string s;
				try { s = read(c); } catch { s = null; }
				if (!string.IsNullOrEmpty(s)) return s;
			}
			return null;
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("=== screen (level '" + Application.loadedLevelName + "', time " + Time.time.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "s)");
			foreach (var root in Engine.SceneObjects().Where(g => g.transform.parentRef == null && g.activeInHierarchy))
			{
				sb.AppendLine("[" + root.name + "]");
				ShowNode(root.transform, sb);
			}
			if (GUI.lastFrame.Count > 0)
			{
				sb.AppendLine("[GUI]");
				foreach (var d in GUI.lastFrame)
					sb.AppendLine("  " + (d.kind == "button" ? "[button] " : d.kind == "field" ? "[field] " : "") + "\"" + d.text + "\"");
			}
			var kb = TouchScreenKeyboard.current;
			if (kb != null && kb.active) sb.AppendLine("[keyboard] \"" + kb.text + "\"");
			return sb.ToString();
		}
		static void ShowNode(Transform t, StringBuilder sb)
		{
			var g = t.gameObject;
			if (!g.activeInHierarchy) return;
			var text = TextOf(g);
			bool button = IsButton(g);
			var col = g.collider;
			if (text != null || button || (col && col.enabled))
				sb.AppendLine("  " + PathOf(t) + (text != null ? " \"" + text.Replace("\n", "\\n") + "\"" : "") + (button ? " [button]" : ""));
			foreach (var child in t.children.ToArray()) ShowNode(child, sb);
		}
	}
}
