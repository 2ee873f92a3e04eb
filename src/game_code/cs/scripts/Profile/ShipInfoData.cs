// Game class missing from the files (ShipInfoData): the saved state of one ship (ShipData) and its cat team inside GameData.
using System;

[Serializable]
public class ShipInfoData
{
	public ItemState itemState;
	public int level;
	public bool newGet;
	public int useTimes;
	public CatTeam team;

	public ShipInfoData()
	{
	}

	public ShipInfoData(ShipData _ship)
	{
		itemState = _ship.itemState;
		level = _ship.GetLevel();
		newGet = _ship.newGet;
		useTimes = _ship.useTimes;
		if (_ship.team != null && _ship.team.weapons != null)
		{
			team = new CatTeam();
			team.weapons = (WeaponType[])_ship.team.weapons.Clone();
		}
	}
}
