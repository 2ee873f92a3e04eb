// Stand-in for the cross-promotion "more games" manager (Chartboost-style cacheMoreApps/hasCachedMoreApps/showMoreApps):
// there is no offer server, so nothing is ever cached or shown; each request is recorded.
using System.Collections.Generic;
using UnityEngine;

public class MoreGamesManager
{
	static MoreGamesManager instance;
	public static MoreGamesManager Instance() { return instance ?? (instance = new MoreGamesManager()); }

	public readonly List<string> Requests = new List<string>();

	void Record(string line)
	{
		Requests.Add(line);
		Debug.Log("[MoreGames] " + line);
	}

	public void CacheMoreApps(string where) { Record("CacheMoreApps " + where + ": no offers"); }
	public bool hasCachedMoreApps(string where) { return false; }
	public void ShowMoreApps(string where) { Record("ShowMoreApps " + where + ": none available"); }
}
