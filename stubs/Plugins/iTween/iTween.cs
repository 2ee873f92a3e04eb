// Replaces iTween (Bob Berkebile's tween library): MoveTo/RotateTo/ScaleTo/ScaleFrom/PunchScale/Stop with Hashtable arguments; each tween is an iTween component on its object that moves it frame by frame.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeInQuart, easeOutQuart, easeOutExpo, easeOutBack, linear, spring }
	public enum LoopType { none, loop }

	string type;
	Hashtable args;
	Vector3 from, to;
	bool isLocal, realTime, running, finished;
	float time = 1f, delayLeft, elapsed, lastReal;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;

	// Engine.Settle waits for tweens that will end.
	static iTween()
	{
		Engine.BusyChecks.Add(() => Array.Exists(FindObjectsOfType(typeof(iTween)), o => o is iTween t && !t.finished && t.loop == LoopType.none));
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
		for (int i = 0; i < args.Length - 1; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "punchscale"); }

	// Jumps to the given scale at once and tweens back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		Vector3 orig = t.localScale;
		t.localScale = Target(args, "scale", orig, null);
		args.Remove("x"); args.Remove("y"); args.Remove("z");
		args["scale"] = orig;
		Launch(target, args, "scale");
	}

	public static void Stop(GameObject target)
	{
		foreach (Component c in target.GetComponents(typeof(iTween))) ((iTween)c).Kill();
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		iTween tw = (iTween)target.AddComponent(typeof(iTween));
		tw.type = type;
		tw.args = args = Clean(args);
		// Only time, delay, easetype, looptype, islocal and ignoretimescale are read here, so keys
		// such as speed, onstart and onupdate are ignored. iTween derives the time from speed and
		// sends the onstart and onupdate messages.
		if (args.Contains("time")) tw.time = (float)args["time"];
		if (args.Contains("delay")) tw.delayLeft = (float)args["delay"];
		// Ease and loop names are parsed case-sensitively here, and a name outside these short
		// enums throws. iTween parses them without case and falls back to its default with a
		// warning.
		if (args.Contains("easetype")) tw.ease = args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString());
		if (args.Contains("looptype")) tw.loop = args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString());
		tw.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		tw.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tw.lastReal = Time.realtimeSinceStartup;
	}

	// Keys in lower case, numbers as float, as iTween does.
	static Hashtable Clean(Hashtable args)
	{
		Hashtable h = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			object v = e.Value;
			if (v is int || v is double || v is long || v is short || v is decimal) v = Convert.ToSingle(v, CultureInfo.InvariantCulture);
			h[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return h;
	}

	static Vector3 Target(Hashtable args, string key, Vector3 current, Func<Transform, Vector3> ofTransform)
	{
		Vector3 v = current;
		if (args[key] is Vector3 vec) v = vec;
		else if (args[key] is Transform tr && ofTransform != null) v = ofTransform(tr);
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	void Begin()
	{
		// Every running tween of the same type on this object is killed when this one begins.
		// iTween instead drops the new tween and keeps the running one when their arguments are
		// identical.
		foreach (Component c in gameObject.GetComponents(typeof(iTween)))
		{
			iTween other = (iTween)c;
			if (other != this && other.running && other.type == type) other.Kill();
		}
		Transform t = transform;
		switch (type)
		{
			case "move":
				from = isLocal ? t.localPosition : t.position;
				to = Target(args, "position", from, tr => isLocal ? tr.localPosition : tr.position);
				break;
			case "rotate":
				from = isLocal ? t.localEulerAngles : t.eulerAngles;
				to = Target(args, "rotation", from, tr => isLocal ? tr.localEulerAngles : tr.eulerAngles);
				to = new Vector3(from.x + Shortest(from.x, to.x), from.y + Shortest(from.y, to.y), from.z + Shortest(from.z, to.z));
				break;
			case "scale":
				from = t.localScale;
				to = Target(args, "scale", from, tr => tr.localScale);
				break;
			case "punchscale":
				from = t.localScale;
				to = (Vector3)args["amount"];
				break;
		}
		running = true;
		elapsed = 0f;
	}

	static float Shortest(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	void Apply(float p)
	{
		Transform t = transform;
		if (type == "punchscale")
		{
			t.localScale = new Vector3(from.x + Punch(to.x, p), from.y + Punch(to.y, p), from.z + Punch(to.z, p));
			return;
		}
		float e = p >= 1f ? 1f : Ease(ease, p);
		Vector3 v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		if (type == "move") { if (isLocal) t.localPosition = v; else t.position = v; }
		else if (type == "rotate") { if (isLocal) t.localEulerAngles = v; else t.eulerAngles = v; }
		else t.localScale = v;
	}

	static float Punch(float amplitude, float value)
	{
		if (value <= 0f || value >= 1f) return 0f;
		const float period = 0.3f;
		return amplitude * (float)Math.Pow(2, -10 * value) * (float)Math.Sin(value * (2 * Math.PI) / period);
	}

	static float Ease(EaseType e, float v)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return v * v;
			case EaseType.easeOutQuad: return -v * (v - 2f);
			case EaseType.easeInOutQuad: return v < 0.5f ? 2f * v * v : -2f * v * v + 4f * v - 1f;
			case EaseType.easeInCubic: return v * v * v;
			case EaseType.easeInQuart: return v * v * v * v;
			case EaseType.easeOutQuart: { float u = 1f - v; return 1f - u * u * u * u; }
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * v);
			case EaseType.easeOutBack: { float s = 1.70158f, u = v - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case EaseType.spring: return ((float)Math.Sin(v * Math.PI * (0.2f + 2.5f * v * v * v)) * (float)Math.Pow(1f - v, 2.2f) + v) * (1f + 1.2f * (1f - v));
			default: return v;
		}
	}

	void Kill()
	{
		running = false;
		finished = true;
		Destroy(this);
	}

	void Update()
	{
		if (finished) return;
		if (type == null) { Kill(); return; }
		float now = Time.realtimeSinceStartup;
		float dt = realTime ? now - lastReal : Time.deltaTime;
		lastReal = now;
		if (!running)
		{
			delayLeft -= dt;
			if (delayLeft > 0f) return;
			Begin();
			dt = 0f;
		}
		elapsed += dt;
		if (time > 0f && elapsed < time) { Apply(elapsed / time); return; }
		Apply(1f);
		if (type == "punchscale") transform.localScale = from;
		if (loop == LoopType.none) Kill();
		else
		{
			elapsed = 0f;
			Apply(0f);
		}
		if (args["oncomplete"] is string method)
		{
			GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
			target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
