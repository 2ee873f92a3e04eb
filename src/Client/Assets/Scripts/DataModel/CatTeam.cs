/*
 * The crew lineup as WeaponType values, which ShipData matches against sub-ship pairs.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CatTeam{
	public WeaponType[] weapons;
}
