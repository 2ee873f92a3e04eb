/*
 * Holds cat settings and finds the first CatConfigData whose type matches a WeaponType.
 */
using System;
using UnityEngine;

[Serializable]
public class CatConfig
{
	public int version;
	public CatConfigData[] configData;
	public float itemRate;
	public int normalFish;
	public int advanceFish;
	public int feedCoins;
	public virtual CatConfigData GetCatData(WeaponType _weaponType)
	{
		int i = 0;
		// Linear scan in table order; null when nothing matches.
		for (i = 0; i < configData.Length; i++) {
			if (configData[i].type == _weaponType) {
				return configData[i];
			}
		}
		return null;
	}
}
