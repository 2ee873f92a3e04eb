// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, GUI, TouchScreenKeyboard): input fed by the Player, immediate-mode GUI remembered for the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// This is always 0, unlike Unity on touch devices.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static bool anyKey { get { return keysHeld.Count > 0 || held[0] || held[1] || held[2]; } }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || down[0] || down[1] || down[2]; } }

		public static bool GetMouseButton(int b) { return b >= 0 && b < 3 && held[b]; }
		public static bool GetMouseButtonDown(int b) { return b >= 0 && b < 3 && down[b]; }
		public static bool GetMouseButtonUp(int b) { return b >= 0 && b < 3 && up[b]; }
		public static bool GetKey(KeyCode k) { return keysHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
		public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }

		public static KeyCode ParseKey(string name)
		{
			name = (name ?? "").Trim();
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			switch (name.ToLowerInvariant())
			{
				case "esc": return KeyCode.Escape;
				case "enter": return KeyCode.Return;
				case "back": return KeyCode.Escape;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
			}
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				if (string.Equals(k.ToString(), name, StringComparison.OrdinalIgnoreCase)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// Player side
		internal static void SetMouse(int b, bool pressed)
		{
			if (held[b] == pressed) return;
			held[b] = pressed;
			(pressed ? down : up)[b] = true;
		}
		internal static void SetKey(KeyCode k, bool pressed)
		{
			if (pressed ? !keysHeld.Add(k) : !keysHeld.Remove(k)) return;
			(pressed ? keysDown : keysUp).Add(k);
		}
		internal static void EndFrame()
		{
			Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
			keysDown.Clear(); keysUp.Clear();
		}
		internal static void Reset()
		{
			EndFrame(); Array.Clear(held, 0, 3); keysHeld.Clear();
			mousePosition = new Vector3(0f, 0f, 0f); multiTouchEnabled = true;
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;
		public static bool hideInput { get; set; }
		public static bool visible { get { return current != null && current.active; } }
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; internal set; }

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) { return Open(text, type, true); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection) { return Open(text, type, autocorrection, false, false, false, ""); }
		/// <summary>
		/// Only text is used: the other settings are ignored and no on-screen keyboard opens,
		/// unlike Unity.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (current != null) current.active = false;
			return current = new TouchScreenKeyboard { text = text ?? "", active = true };
		}
		internal static void Reset() { current = null; hideInput = false; }
	}

	public static class GUI
	{
		public sealed class Drawn { public string kind, text; public Rect rect; }
		internal static List<Drawn> lastFrame = new List<Drawn>(), frame;
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static int control, focused = -1;
		internal static string typed;
		internal static bool typedPending;

		public static bool enabled { get; set; } = true;
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public static int depth { get; set; }

		static Rect Place(string kind, Rect r, string text)
		{
			if (frame == null) throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
			control++;
			var o = offsets.Count > 0 ? offsets.Peek() : new Vector2(0f, 0f);
			var placed = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
			frame.Add(new Drawn { kind = kind, text = text, rect = placed });
			return placed;
		}
		static bool Clicked(Rect r)
		{
			if (!Input.GetMouseButtonUp(0)) return false;
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}

		public static void Label(Rect position, string text) { Place("label", position, text); }
		/// <summary>
		/// Any left-button release inside the rect counts; Unity's button also needs the press to
		/// start on it.
		/// </summary>
		public static bool Button(Rect position, string text) { return Clicked(Place("button", position, text)) && enabled; }
		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength); }
		public static string TextField(Rect position, string text) { return Field(position, text, -1); }
		public static string TextArea(Rect position, string text, int maxLength) { return Field(position, text, maxLength); }
		public static string TextArea(Rect position, string text) { return Field(position, text, -1); }
		static string Field(Rect position, string text, int maxLength)
		{
			var r = Place("field", position, text);
			if (Clicked(r)) focused = control;
			// The Player's text replaces the whole value, in the focused field or, with none
			// focused, the first field drawn; Unity edits the focused field key by key.
			if (typedPending && (focused == control || focused < 0))
			{
				focused = control;
				typedPending = false;
				text = typed ?? "";
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
				frame[frame.Count - 1].text = text;
			}
			return text ?? "";
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			var o = offsets.Count > 0 ? offsets.Peek() : new Vector2(0f, 0f);
			// Content is only shifted: there is no clipping and no scrollbars, and scrollPosition
			// comes back unchanged, whereas Unity returns the position the user scrolled to.
			offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
			return scrollPosition;
		}
		public static void EndScrollView() { if (offsets.Count > 0) offsets.Pop(); }

		internal static void BeginFrame() { frame = new List<Drawn>(); control = 0; offsets.Clear(); }
		internal static void EndFrame()
		{
			lastFrame = frame;
			if (focused > control) focused = -1;
			frame = null;
		}
		internal static void Reset() { lastFrame = new List<Drawn>(); frame = null; focused = -1; typedPending = false; }
	}
}
