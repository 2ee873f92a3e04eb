/*
 * Serializable container pairing a version number with the array of mission definitions.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionConfig {
	public int version;
	public MissionDetail[] configData;
}
