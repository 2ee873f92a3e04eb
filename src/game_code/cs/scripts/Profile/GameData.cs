// Game class missing from the files (GameData): the whole save (naughtykitties2.dat) that ProfileManager writes and reads through XmlSaver.
using System;

[Serializable]
public class GameData
{
	public string key;
	public string deviceId;
	public string playerObjId;
	public PlayerData playerData;
	public CatData[] cats;
	public ShipInfoData[] ships;
	public ShipSkillInfoData[] shipSkills;
	public TransactionRecord curTransaction;
	public TransactionRecord[] transactions;
	public int[] tutorials;
	public UpdateBonusRecord[] updateBonus;
	public int curMissionIndex;
	public DailyRewardInfo dailyRewardData;
	public string missionState;
	public string dailyMissionState;
	public string dailyMissionRewardState;
	public string discountInfo;

	public GameData()
	{
	}
}
