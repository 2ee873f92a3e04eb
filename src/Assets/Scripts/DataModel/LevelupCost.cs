/*
 * Cost of one level-up in coins, fish and blueprints; the second constructor copies all three.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LevelupCost {
	public int coins;
	public int fish;
	public int blueprint;
	
	public LevelupCost()
	{
	}
	
	public LevelupCost( LevelupCost _lc )
	{
		coins = _lc.coins;
		fish = _lc.fish;
		blueprint = _lc.blueprint;
	}
}
