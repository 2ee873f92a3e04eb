/*
 * Serializable enemy tuning data: each EnemyConfigData row holds one type's base stats, grow
 * values and coin and score rewards, collected under a versioned EnemyConfig.
 */
using System;
using UnityEngine;
[Serializable]
public class EnemyConfigData
{
    public EnemyType type;
    public float baseHP;
    public float baseDamage;
    public float baseSpeed;
    public float baseHitHurt;
    public float growHP;
    public float growDamage;
    public float growSpeed;
    public float growHitHurt;
    public int coins;
    public int score;
}
[Serializable]
public class EnemyConfig
{
    public float version;
    public EnemyConfigData[] config;
}
