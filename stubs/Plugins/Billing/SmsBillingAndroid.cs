// Stand-in for the CMCC SMS billing SDK's Android bridge (SmsBillingAndroid): no SDK exit dialog (the game shows its own), no more-games page, music as the player last set it (no SDK sound prompt).
using UnityEngine;

public class SmsBillingAndroid
{
	static SmsBillingAndroid instance;
	public static SmsBillingAndroid Instance { get { return instance ?? (instance = new SmsBillingAndroid()); } }

	public int moreRequests;

	public bool ExitWithUI()
	{
		return false;
	}

	public void GetMore()
	{
		moreRequests++;
		Debug.Log("[SmsBilling] GetMore: no more-games page without the SDK");
	}

	public bool IsMusicEnabled()
	{
		return PlayerPrefs.GetFloat("BgmVol", 0.3f) > 0;
	}
}
