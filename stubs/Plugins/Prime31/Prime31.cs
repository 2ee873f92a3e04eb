// Replaces the Prime31 plugins: Etcetera for Android (local notifications, recorded instead of scheduled on a device) and Prime31.Utils.logObject.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public class Notification
	{
		public int id;
		public long secondsFromNow;
		public string title, subtitle, tickerText;
	}

	// What is scheduled now, in order; cancelAllNotifications empties it.
	public static readonly List<Notification> scheduled = new List<Notification>();
	static int nextId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText)
	{
		Notification n = new Notification { id = ++nextId, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText };
		scheduled.Add(n);
		Debug.Log("[EtceteraAndroid] notification " + n.id + " in " + secondsFromNow + "s: " + tickerText);
		return n.id;
	}

	public static void cancelAllNotifications()
	{
		scheduled.Clear();
		Debug.Log("[EtceteraAndroid] all notifications cancelled");
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(UniParseJSON.JSONHelper.JsonEncode(obj));
		}
	}
}
