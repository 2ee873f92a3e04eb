/*
 * Defines ship configuration records and a table that finds them by id. A record can be built
 * empty or copied field by field from a ShipData, and ShipConfig scans its array to return one.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipConfigData
{
	public int id;
	public string name;
	
	public int coins;
	public int fish;
	public int cats;
	
	public int slots;
	public float coldDown;	
	
	public LevelupCost[] levelupCost;
	public LevelupShip[] levelupShip;
	
	public int requireLevel;
	
	public int levelHP;
	public int levelMaxHP;
	public int levelDamage;
	public int levelMaxDamage;
	public int levelCapacity;
	public int levelMaxCapacity;
	
	/// <summary>
	/// Leaves every field at its default value: zero, or null for the strings and arrays.
	/// </summary>
	public ShipConfigData()
	{
		
	}
	
	public ShipConfigData(ShipData _shipData)
	{
		id = _shipData.id;
		name = _shipData.name;
		
		coins = _shipData.coins;
		fish = _shipData.fish;
		cats = _shipData.cats;
		
		slots = _shipData.slots;
		coldDown = _shipData.coldDown;
		
		// Arrays are reference types, so the new record shares these level-up arrays with the
		// source ShipData rather than owning copies.
		levelupCost = _shipData.levelupCost;
		levelupShip = _shipData.levelupShip;
		
		requireLevel = _shipData.requireLevel;
		
		levelHP = _shipData.levelHP;
		levelMaxHP = _shipData.levelMaxHP;
		levelDamage = _shipData.levelDamage;
		levelMaxDamage = _shipData.levelMaxDamage;
		levelCapacity = _shipData.levelCapacity;
		levelMaxCapacity = _shipData.levelMaxCapacity;		
	}	
}

[Serializable]
public class ShipConfig
{
	public int version;
	public ShipConfigData[] configData;
	public virtual ShipConfigData GetShipConfigData(int _id)
	{
		int i = 0;
		// Returns the first record with a matching id, so later duplicates are unreachable; null
		// if none match.
		for (i = 0; i < configData.Length; i++) {
			if (configData[i].id == _id) {
				return configData[i];
			}
		}
		return null;
	}
}
