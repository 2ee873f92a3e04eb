/*
 * Serializable container pairing a version number with CReward entries.
 */
using System;
using UnityEngine;
[Serializable]
public class RewardConfig
{
    public float version;
    public CReward[] configData;
}
