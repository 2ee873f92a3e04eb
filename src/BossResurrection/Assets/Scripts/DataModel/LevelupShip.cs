/*
 * Per-level ship bonuses to HP, damage and capacity, which ShipData sums; the second constructor
 * copies all three.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LevelupShip {
	public int levelHP;
	public int levelDamage;
	public int levelCapacity;
	
	public LevelupShip()
	{
	}
	
	public LevelupShip( LevelupShip _ls )
	{
		levelHP = _ls.levelHP;
		levelDamage = _ls.levelDamage;
		levelCapacity = _ls.levelCapacity;
	}
}
