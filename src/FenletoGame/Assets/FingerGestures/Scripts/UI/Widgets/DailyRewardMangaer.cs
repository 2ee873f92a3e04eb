using UnityEngine;
using System;
[System.Serializable]
public class DailyRewardManager:MonoBehaviour {
	[System.NonSerialized]
	static private DailyRewardManager instance = null;

	public CReward[] rewards;
	public DateTime previousRewardTime = DateTime.MinValue;
	public DateTime mostRecentRewardGivenTime = DateTime.MinValue;//Use this to detect system clock hacking/tampering
	public int currentRewardLevel = 0;

	//testing
	public bool test=false;
	public float testDays=0;
 
	public DateTime currentTime;

	/// <summary>
	/// Finds the scene instance once and caches it. Returns null if none exists.
	/// </summary>
	static public new DailyRewardManager Instance()
	{
		if ( instance == null )
		{	
			instance = GameObject.FindObjectOfType( typeof( DailyRewardManager) ) as DailyRewardManager;
		}
		
		return instance;
	}

	/// <summary>
	/// Uses the device's local clock.
	/// </summary>
	virtual public void RequestDateTime()
	{
		DateTime now = System.DateTime.Now;
		GetSeverDateTime(now);
	}

	virtual public void GetSeverDateTime(DateTime _dateTime)
	{
		currentTime = _dateTime;
		// CanGiveDailyReward advances and saves the streak, so it is only called when the panel
		// can actually be shown.
		if (MenuSystem.Instance().curMenu == MenuSystem.Instance().readyMenu && !MenuSystem.Instance().readyPanel.gameObject.activeInHierarchy) {
			if (CanGiveDailyReward())
			{
					MenuSystem.Instance().dailyRewardPanel.ShowMenu();
			}
		}
		//..show the DailyReward popup
		
	}
	/// <summary>
	/// Read-only check: it changes no state and saves nothing.
	/// </summary>
	virtual public bool LocalCheckDailReward()
	{
		DateTime now = System.DateTime.Now;
		
		if (now < mostRecentRewardGivenTime)
		{
			return false;
		}
		else
		{
			TimeSpan span = now - previousRewardTime;
			
			// TimeSpan.Days keeps whole days only, so 1 day 23 h counts as 1.
			float difference = span.Days;
			
			if(test)
			{
				difference = testDays;
			}
			
			//if the clock is behind the last reward time, no reward
			if(difference < 0)
			{
				return false;
			}
			//if less than a day has passed since the last reward, no reward
			if(difference >= 0 && difference < 1)
			{
				return false;
			}
			//if one day has passed since the last reward, a reward is due
			if(difference >= 1 && difference < 2)
			{
				return true;
			}
			//if two days or more have passed since the last reward, a reward is due
			if(difference >= 2 )
			{
				return true;
			}
		}
		return false;
	}
	

	virtual public bool CanGiveDailyReward()
	{
		bool result = false;
		if(Stats.Analytics.DEBUG)Debug.Log("Current Time : "+currentTime);
		if(Stats.Analytics.DEBUG)Debug.Log("Previous Time : "+previousRewardTime);
		if(Stats.Analytics.DEBUG)Debug.Log("Most Recent Reward Given Time : "+mostRecentRewardGivenTime);

		// A clock set before the last reward gives nothing and leaves the streak as it is.
		if ( currentTime < mostRecentRewardGivenTime )
		{
			if(Stats.Analytics.DEBUG)Debug.Log("Possible System clock hack attempt detected : Returning false");
			Database.Instance().Save();
			return false;
		}
		else
		{
			TimeSpan span = currentTime - previousRewardTime;
			
			if(Stats.Analytics.DEBUG)Debug.Log("TimeSpan : "+span);
			if(Stats.Analytics.DEBUG)Debug.Log("TimeSpan Days: "+span.Days);
			
			float difference = span.Days;

			if(Stats.Analytics.DEBUG)Debug.Log(span);

			if ( currentTime < previousRewardTime )
			{
				if(Stats.Analytics.DEBUG)Debug.Log("SHOULD NOT HAPPEN, CURRENT TIME SHOULD ALWAYS BE AHEAD OF PREVIOUS REWARD TIME ( OR EQUAL TO )");
			}
			else
			{
				if(Stats.Analytics.DEBUG)Debug.Log("CURRENT TIME AHEAD OF PREVIOUS REWARD TIME");
			}


			//trim down the date time so the time starts from midnight
			DateTime fullDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day);


			if(Stats.Analytics.DEBUG)Debug.Log(fullDate);

			// testDays replaces the real day count when test is on.
			if(test)
			{
				difference = testDays;
			}
			
			//if the clock is behind the last reward time, no reward
			if(difference < 0)
			{
				if(Stats.Analytics.DEBUG)Debug.Log("DAYS < 0");
			}
			//if less than a day has passed since the last reward, no reward
			else if(difference >= 0 && difference < 1)
			{
				if(Stats.Analytics.DEBUG)Debug.Log("DAYS >= 0.0 && < 1.0");
			}
			//if one day has passed since the last reward, give them their next reward
			else if(difference >= 1 && difference < 2)
			{
				if(Stats.Analytics.DEBUG)Debug.Log("DAYS >= 1 && < 2.0");


				previousRewardTime = fullDate;

				currentRewardLevel++;
				
				// Caps at the last reward. With 7 rewards the level stays at 6 once reached.
				if(currentRewardLevel>=rewards.Length-1)
				{
					currentRewardLevel = rewards.Length-1;
				}
				//..increment the reward count/level
				result = true;
				mostRecentRewardGivenTime = fullDate;
				if(Stats.Analytics.DEBUG)GetRewardInfo();
				
				Database.Instance().Save();

			}
			//if two days or more have passed since the last reward, reset their reward level and give them their first reward 
			else if(difference >= 2 )
			{
				if(Stats.Analytics.DEBUG)Debug.Log("DAYS >= 2.0 ");

				currentRewardLevel = 0;
				
				previousRewardTime = fullDate;
				result = true;
				mostRecentRewardGivenTime = fullDate;
				
				//..reset the reward count/level
				
				if(Stats.Analytics.DEBUG)GetRewardInfo();
				
				Database.Instance().Save();
			}
			
			return result;
		}
		
	}
	
	virtual public CReward GetRewardInfo()
	{
		// Writes the clamped index back, so a bad saved level is corrected here.
		currentRewardLevel = Mathf.Clamp(currentRewardLevel,0,rewards.Length-1);

		if(Stats.Analytics.DEBUG)Debug.Log("GiveReward : "+rewards[currentRewardLevel].rewardType);
		if(Stats.Analytics.DEBUG)Debug.Log("Reward Amount: "+rewards[currentRewardLevel].amount);
		return rewards[currentRewardLevel];
	}

	virtual public CReward GetNextRewardInfo()
	{
		// At the last level this returns the same reward as GetRewardInfo.
		int index = currentRewardLevel+1;
		index = Mathf.Clamp(index,0,rewards.Length-1);

		return rewards[index];
	}

	virtual public void Main()
	{

	}

}
