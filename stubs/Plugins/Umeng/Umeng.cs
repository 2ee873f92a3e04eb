// Replaces the Umeng analytics SDK's online parameters (Umeng.Analytics.GetConfigParamForKey): read from <persistentDataPath>/umeng.json, a JSON object {key: value}.
using System.Collections;
using System.IO;
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		// "" when the key is not set.
		public static string GetConfigParamForKey(string key)
		{
			string path = Path.Combine(Application.persistentDataPath, "umeng.json");
			Hashtable h = File.Exists(path) ? UniParseJSON.JSONHelper.JsonDecode(File.ReadAllText(path)) as Hashtable : null;
			object v = h != null && key != null ? h[key] : null;
			return v == null ? "" : v is string s ? s : UniParseJSON.JSONHelper.JsonEncode(v);
		}
	}
}
