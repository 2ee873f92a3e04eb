/*
 * Holds the item table and looks items up by id, by type alone, or by type paired with a food
 * type, cat weapon type or ship id. Each overload scans configData in order and returns the first
 * match or null, so table order decides which item wins.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemConfig
{
	public int version;
	public Item[] configData;
	public virtual Item GetItemData(string _itemID)
	{
		int i = 0;
		for (i = 0; i < configData.Length; i++) {
			// String equality here compares contents, ordinal and case-sensitive.
			if (configData[i].itemID == _itemID) {
				return configData[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Type alone may match several items; only the earliest is returned.
	/// </summary>
	public virtual Item GetItemData(ItemType _itemType)
	{
		int i = 0;
		for (i = 0; i < configData.Length; i++) {
			if (configData[i].type == _itemType) {
				return configData[i];
			}
		}
		return null;
	}
	
	public virtual Item GetItemData(ItemType _itemType, FoodType _foodType)
	{
		int i = 0;
		for (i = 0; i < configData.Length; i++) {
			if ((configData[i].type == _itemType) && (configData[i].foodType == _foodType)) {
				return configData[i];
			}
		}
		return null;
	}
	
	public virtual Item GetItemData(ItemType _itemType, WeaponType _catType)
	{
		int i = 0;
		for (i = 0; i < configData.Length; i++) {
			if ((configData[i].type == _itemType) && (configData[i].catType == _catType)) {
				return configData[i];
			}
		}
		return null;
	}
	
	public virtual Item GetItemData(ItemType _itemType, int _shipID)
	{
		int i = 0;
		for (i = 0; i < configData.Length; i++) {
			if ((configData[i].type == _itemType) && (configData[i].shipID == _shipID)) {
				return configData[i];
			}
		}
		return null;
	}
}
