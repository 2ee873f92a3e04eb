/*
 * Plain serializable record for one bag or catalog item; the constructor sets strings to empty,
 * enums to None and numbers to zero, and LoadConfig copies a config's fields except itemID, num,
 * desc and drawInfo, so a loaded item keeps its own ID and stack count.
 */
using System;

[Serializable]
public class Item
{

	public string name;

	public string itemID;

	public ItemType type;

	public WeaponType catType;

	public FoodType foodType;

	public int shipID;

	public int num;

	public int redeemNum;

	public int coins;

	public int fish;

	public string desc;

	public string drawInfo;

	public bool isNew;

	public Item()
	{
		name = string.Empty;
		itemID = string.Empty;
		desc = string.Empty;
		drawInfo = string.Empty;
		type = ItemType.None;
		catType = WeaponType.None;
		foodType = FoodType.None;
		shipID = 0;
		num = 0;
		coins = 0;
		fish = 0;
		redeemNum = 0;
		isNew = false;
	}

	public virtual void LoadConfig(Item _cfg)
	{
		name = _cfg.name;
		type = _cfg.type;
		catType = _cfg.catType;
		foodType = _cfg.foodType;
		shipID = _cfg.shipID;
		coins = _cfg.coins;
		fish = _cfg.fish;
		redeemNum = _cfg.redeemNum;
		isNew = _cfg.isNew;
	}
}
