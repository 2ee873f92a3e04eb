// The game's debug switch (off when shipped): Log goes to the console only while IsOn, LogError always; ReadyMenu's cheat button flips it.
using UnityEngine;

public static class DebugMgr
{
	public static bool IsOn;

	public static void Switch()
	{
		IsOn = !IsOn;
	}

	public static void Log(object _msg)
	{
		if (IsOn)
			Debug.Log(_msg);
	}

	public static void LogError(object _msg)
	{
		Debug.LogError(_msg);
	}
}
