/*
 * Sets up a machine-gun enemy. It shows or hides its gun, scales its stats at each level from the
 * config entry for its type, and slows the gun while frozen.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyMG : Enemy
{
    public MachineGunController machineGun;


    public EnemyMG()
    {
    }

    public override void EnableWeapon()
    {
        this.machineGun.gameObject.SetActive(true);
    }

    public override void DisableWeapon()
    {
        this.machineGun.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the first config entry whose type matches; with none it returns after base.LevelUp and
    /// keeps those values.
    /// </summary>
    public override void LevelUp(float _level)
    {
        base.LevelUp(_level);
        ConfigHelper instance = ConfigHelper.Instance();
        EnemyConfigData enemyConfigData = null;
        for (int i = 0; i < instance.enemyConfig.config.Length; i++)
        {
            if (this.type == instance.enemyConfig.config[i].type)
            {
                enemyConfigData = instance.enemyConfig.config[i];
                break;
            }
        }
        if (enemyConfigData == null)
        {
            return;
        }
        float baseHP = enemyConfigData.baseHP;
        float baseHitHurt = enemyConfigData.baseHitHurt;
        float baseSpeed = enemyConfigData.baseSpeed;
        float baseDamage = enemyConfigData.baseDamage;
        float growHP = enemyConfigData.growHP;
        float growHitHurt = enemyConfigData.growHitHurt;
        float growSpeed = enemyConfigData.growSpeed;
        float growSpeed1 = enemyConfigData.growSpeed;
        this.coins = enemyConfigData.coins;
        this.score = enemyConfigData.score;
        // Damage per shot is scaled by the shot interval and grows with the config's growSpeed;
        // e.g. baseDamage 10, level 2, growSpeed 0.1 and interval 0.2 give 10 * 1.2 * 0.2 = 2.4.
        this.machineGun.damage = baseDamage * (1 + _level * growSpeed1) * this.machineGun.MGshootInterval;
        this.hitHurt = baseHitHurt * (1 + _level * growHitHurt);
        this.maxHP = baseHP * (1 + growHP * _level);
        this.originSpeed = baseSpeed * (1 + growSpeed * _level);
    }

    public override void Update()
    {
        base.Update();

        // Set every frame, so the factor goes back to 1 as soon as freezing ends.
        if (freezing) {
            machineGun.SetShootIntervalFactor(2);
        }
        else {
            machineGun.SetShootIntervalFactor(1);
        }
    }
}
