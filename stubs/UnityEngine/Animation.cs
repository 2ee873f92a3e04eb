// Stand-in for the Unity engine (UnityEngine.Animation, AnimationClip, Animator): which clip or state plays and since when, clip events sent when due; no curves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Length is a settable value that defaults to one second, unlike Unity, where it is
		/// read-only and taken from the clip's curves.
		/// </summary>
		public float length { get; set; } = 1f;
		public float frameRate = 60f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return eventList.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }

		// Clip events: the named function is sent to the object once the clip has played that long (while it still plays).
		static readonly List<(Behaviour b, System.Func<bool> playing, AnimationEvent e, float due)> pending = new List<(Behaviour, System.Func<bool>, AnimationEvent, float)>();
		internal void SendEvents(Behaviour b, System.Func<bool> playing, float start) { foreach (var e in eventList) pending.Add((b, playing, e, start + e.time)); }
		static AnimationClip()
		{
			Engine.OnFrame += () =>
			{
				foreach (var p in pending.ToArray())
				{
					bool on = p.b && p.playing();
					if (on && p.due > Time.time) continue;
					pending.Remove(p);
					if (on && p.b.gameObject.activeInHierarchy) p.b.gameObject.SendMessage(p.e.functionName, SendMessageOptions.DontRequireReceiver);
				}
			};
			Engine.BusyChecks.Add(() => pending.Count > 0);
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		internal bool autoPlayed;
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string current;
		float startedAt;

		public void AddClip(AnimationClip c, string newName) { clips[newName] = c; }
		public AnimationClip GetClip(string clipName)
		{
			AnimationClip c;
			return clips.TryGetValue(clipName, out c) ? c : clip && clip.name == clipName ? clip : null;
		}

		public bool Play() { return Play(clip ? clip.name : null); }
		public bool Play(string animation)
		{
			if (animation == null || !enabled || !gameObject.activeInHierarchy) return false;
			current = animation;
			startedAt = Time.time;
			var c = GetClip(animation);
			if (c) c.SendEvents(this, () => current == animation, startedAt);
			return true;
		}
		public void Stop() { current = null; }
		public void Stop(string name) { if (current == name) current = null; }
		public bool IsPlaying(string name) { return name != null && name == current && isPlaying; }
		public bool isPlaying
		{
			get
			{
				if (current == null || !enabled || !gameObject.activeInHierarchy) return false;
				var c = GetClip(current);
				var mode = c && c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || Time.time - startedAt < (c ? c.length : 1f);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		/// <summary>
		/// Length is fixed at 1 here, so normalizedTime counts seconds played times speed; in
		/// Unity, length is the state's duration and normalizedTime is elapsed time divided by it.
		/// </summary>
		public float length { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();
		int stateHash;
		float stateTime, stateStart;

		// CRC-32 of the name, a stable number for the same text.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (stateNameHash != stateHash || !float.IsNegativeInfinity(normalizedTime)) stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			else stateTime = GetCurrentAnimatorStateInfo(0).normalizedTime;
			stateHash = stateNameHash;
			stateStart = Time.time;
			AnimationClip c;
			int h = stateHash; float start = stateStart;
			if (clips.TryGetValue(h, out c)) c.SendEvents(this, () => stateHash == h && stateStart == start, start);
		}

		// The controller's states (not a Unity member: the scene gives a state its clip); the clip's events are sent when due while the state plays.
		readonly Dictionary<int, AnimationClip> clips = new Dictionary<int, AnimationClip>();
		public void AddClip(AnimationClip clip, string stateName) { clips[StringToHash(stateName)] = clip; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { nameHash = stateHash, normalizedTime = stateTime + (Time.time - stateStart) * speed };
		}

		/// <summary>
		/// Triggers and bools are only stored and never move the Animator to another state, unlike
		/// Unity, where the controller's transitions act on them.
		/// </summary>
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public bool GetBool(string name) { bool v; return parameters.TryGetValue(StringToHash(name), out v) && v; }
	}
}
