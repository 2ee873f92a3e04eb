// Game class missing from the files (CatData): the saved state of one cat (Weapon) inside GameData.
using System;

[Serializable]
public class CatData
{
	public ItemState itemState;
	public int level;
	public int mood;
	public float moodPoint;
	public int newGet;
	public int useTimes;

	public CatData()
	{
	}

	public CatData(Weapon _weapon)
	{
		itemState = _weapon.itemState;
		level = _weapon.GetLevel();
		mood = _weapon.mood;
		moodPoint = _weapon.moodPoint;
		newGet = _weapon.newGet;
		useTimes = _weapon.useTimes;
	}
}
