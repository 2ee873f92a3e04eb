/*
 * Pairs a cat, given as a WeaponType, with its sub-ship type.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CatAndSubShip {
	public WeaponType cat;
	public SubshipType subShip;
}
