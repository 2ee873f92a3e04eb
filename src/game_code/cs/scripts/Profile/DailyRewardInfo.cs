// Game class missing from the files (DailyRewardInfo): the daily reward progress (DailyRewardManager) inside GameData.
using System;

[Serializable]
public class DailyRewardInfo
{
	public int currentRewardLevel;
	public DateTime mostRecentRewardGivenTime;
	public DateTime previousRewardTime;

	public DailyRewardInfo()
	{
	}
}
