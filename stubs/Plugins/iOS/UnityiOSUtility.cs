// Stand-in for the native iOS utility bridge (UnityiOSUtility): the bundle version is the game's own version setting (ConfigHelper),
// local notification alarms are recorded in Alarms (no device).
using System.Collections.Generic;
using UnityEngine;

public static class UnityiOSUtility
{
	public class Alarm { public string message; public float seconds; }

	public static readonly List<Alarm> Alarms = new List<Alarm>();

	public static string GetCFBundleVersion()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			var t = o.GetType();
			if (t.Name != "ConfigHelper") continue;
			var v = t.GetField("bundleVersion")?.GetValue(o) as string;
			return string.IsNullOrEmpty(v) ? (string)t.GetMethod("GetBundleVersion", System.Type.EmptyTypes).Invoke(o, null) : v;
		}
		return "";
	}

	public static void SetNotifyAlarm(string message, float seconds)
	{
		Alarms.Add(new Alarm { message = message, seconds = seconds });
		Debug.Log("[iOS] SetNotifyAlarm in " + seconds + " s: " + message);
	}

	public static void RemoveNotifyAlarm()
	{
		Alarms.Clear();
		Debug.Log("[iOS] RemoveNotifyAlarm");
	}
}
