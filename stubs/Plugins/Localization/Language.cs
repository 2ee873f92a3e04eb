// Replaces the M2H Localization package (Language, LanguageCode): sheets are text files Resources/Languages/<CODE>/<Sheet>.txt, one key=value a line.
using System;
using System.Collections.Generic;
using UnityEngine;

// CN/SimpChinese, Japanese and Korean are the project's other names for ZH, JA and KO.
public enum LanguageCode { N, EN, ZH, ZH_TW, JA, KO, ES, DE, FR, PT, RU, CN = ZH, SimpChinese = ZH, Japanese = JA, Korean = KO }

public static class Language
{
	const string PrefKey = "M2H_lastLanguage";
	static readonly string[] codes = { "N", "EN", "ZH", "ZH_TW", "JA", "KO", "ES", "DE", "FR", "PT", "RU" };
	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static LanguageCode CurrentLanguage()
	{
		int i = Array.IndexOf(codes, PlayerPrefs.GetString(PrefKey, "EN"));
		return i > 0 ? (LanguageCode)i : LanguageCode.EN;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		if (code == LanguageCode.N) return;
		PlayerPrefs.SetString(PrefKey, codes[(int)code]);
		PlayerPrefs.Save();
		sheets.Clear();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) go.SendMessage("ChangedLanguage", code, SendMessageOptions.DontRequireReceiver);	// as M2H does: the live menus refresh their texts
	}

	public static bool IsCharacterBasedLanguage()
	{
		LanguageCode c = CurrentLanguage();
		return c == LanguageCode.ZH || c == LanguageCode.ZH_TW || c == LanguageCode.JA || c == LanguageCode.KO;
	}

	// The current language's entry, else the English one, else the key itself.
	public static string Get(string key, string sheet)
	{
		if (key == null) return "";
		string value;
		if (Sheet(codes[(int)CurrentLanguage()], sheet).TryGetValue(key, out value) || Sheet("EN", sheet).TryGetValue(key, out value))
			return value;
		return key;
	}

	static Dictionary<string, string> Sheet(string code, string sheet)
	{
		string path = "Languages/" + code + "/" + sheet;
		Dictionary<string, string> d;
		if (sheets.TryGetValue(path, out d)) return d;
		d = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset != null)
			foreach (string raw in asset.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#")) d[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		sheets[path] = d;
		return d;
	}
}
