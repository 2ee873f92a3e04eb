// Stand-in for the offerwall ad manager (OfferwallManager): there is no offer server, so no offer is shown; each request is counted and logged.
using UnityEngine;

public class OfferwallManager
{
	static OfferwallManager instance;
	public static OfferwallManager Instance() { return instance ?? (instance = new OfferwallManager()); }

	public int shownRequests;

	public void ShowOfferwall()
	{
		shownRequests++;
		Debug.Log("[Offerwall] ShowOfferwall: no offers available");
	}
}
