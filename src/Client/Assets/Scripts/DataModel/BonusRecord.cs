/*
 * Bonus amounts with a checked flag; the @ lets the keyword serve as a field name.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UpdateBonusRecord {
	public int id;
	public int fish;
	public int stamina;
	public int coins;
	public bool @checked;
}
