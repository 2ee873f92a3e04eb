// Stand-in for the studio's Stats layer (analytics events, Chartboost-style interstitials, ad banner): every event is recorded in
// Analytics.Events and logged "[Stats] ..."; no ad is ever available, so ShowAds answers false.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stats
{
	public enum ECBLocation { Default, Menu_ResultTime, StoryModeResult, TIMES_GAME_OVER }

	[System.Serializable]
	public class CBLocationInfo
	{
		public ECBLocation location;
		public int showRate = 100;
		public CBLocationInfo(ECBLocation where) { location = where; }
	}

	public class Analytics
	{
		public static bool adsOn = true;
		public static bool DEBUG;
		public static bool bannerShown;
		public static readonly List<string> Events = new List<string>();

		// [0] game over (server key AdGameOver2), [1] base menu (AdBaseMenu2), as ConfigHelper sets them.
		public CBLocationInfo[] locationsToCache = { new CBLocationInfo(ECBLocation.TIMES_GAME_OVER), new CBLocationInfo(ECBLocation.Default) };

		static Analytics instance;
		public static Analytics Instance() { return instance ?? (instance = new Analytics()); }

		static void Record(string line)
		{
			Events.Add(line);
			Debug.Log("[Stats] " + line);
		}

		static string Pairs(IEnumerable<object> p)
		{
			var a = p.ToArray();
			return string.Join(", ", Enumerable.Range(0, (a.Length + 1) / 2).Select(i => a[2 * i] + (2 * i + 1 < a.Length ? "=" + a[2 * i + 1] : "")));
		}

		public static void LogEvent(string name) { Record(name); }
		public static void LogEvent(string name, params object[] pairs) { Record(name + " {" + Pairs(pairs) + "}"); }
		public static void LogEvent(string name, Dictionary<string, object> data) { Record(name + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)) + "}"); }
		public static void LogEventCount(string name, float count, params object[] pairs) { Record(name + " " + count + " {" + Pairs(pairs) + "}"); }
		public static void StartLevel(string level) { Record("StartLevel " + level); }
		public static void FinishLevel(string level) { Record("FinishLevel " + level); }
		public static void FailLevel(string level) { Record("FailLevel " + level); }
		public static void LogCatLevelUp(string cat, int level) { Record("CatLevelUp " + cat + " " + level); }
		public static void LogPlayerLevelUp(int level) { Record("PlayerLevelUp " + level); }
		public static void LogShipLevelUp(int ship, int level) { Record("ShipLevelUp " + ship + " " + level); }
		public static void LogUnlockCat(string cat) { Record("UnlockCat " + cat); }
		public static void LogUnlockShip(int ship) { Record("UnlockShip " + ship); }
		public static void SetUserLevel(string level) { Record("UserLevel " + level); }

		public static void iap(double amount, int orderID, string item, int count, double price)
		{
			Record("iap " + item + " x" + count + " amount=" + amount + " price=" + price + " order=" + orderID);
		}

		public static void LogLevelFinished(object record)
		{
			Record("LevelFinished {" + (record == null ? "" : string.Join(", ", record.GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(record)))) + "}");
		}

		public static string GetDataRange(float value, int step)
		{
			int low = (int)System.Math.Floor(value / step) * step;
			return low + "-" + (low + step);
		}

		public static bool ShowAds(ECBLocation where)
		{
			Record("ShowAds " + where + (adsOn ? ": no ad available" : ": ads off"));
			return false;
		}

		public static void ShowAdBanner() { bannerShown = true; Record("ShowAdBanner"); }
		public static void HideAdBanner() { bannerShown = false; Record("HideAdBanner"); }
	}
}
