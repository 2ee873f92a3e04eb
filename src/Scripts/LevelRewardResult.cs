// One reward item a story level gave at its end (ScoreManager.GetLevelRewardResult, shown by StoryModeResultMenu).
[System.Serializable]
public class LevelRewardResult
{
	public string itemID;
	public int gotNum;
}
