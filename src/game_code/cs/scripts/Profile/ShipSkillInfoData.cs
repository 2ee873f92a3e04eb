// Game class missing from the files (ShipSkillInfoData): the saved state of one ship skill (ShipSkillData) inside GameData.
using System;

[Serializable]
public class ShipSkillInfoData
{
	public ItemState itemState;
	public int level;
	public int count;

	public ShipSkillInfoData()
	{
	}

	public ShipSkillInfoData(ShipSkillData _skill)
	{
		itemState = _skill.itemState;
		level = _skill.level;
		count = _skill.count;
	}
}
