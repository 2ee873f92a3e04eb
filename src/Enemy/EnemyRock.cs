/*
 * Levels up a rock enemy whose HP and hit damage depend on a random head size; the config entry
 * for its type only has to exist and supply growHP.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyRock : Enemy
{
    public exSprite head;


    public EnemyRock()
    {
    }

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
        // Picks one size and copies x into y so the head scales evenly.
        float randomScale = UnityEngine.Random.Range(0.2f, 0.5f);
        Vector2 scale = this.head.scale;
        scale.x = randomScale;
        this.head.scale = scale;
        float x = this.head.scale.x;
        scale = this.head.scale;
        scale.y = x;
        this.head.scale = scale;
        // E.g. scale 0.4, level 2 and growHP 0.5 give 0.4 * 50 * 2 = 40 HP and 0.4 * 200 = 80 hit
        // damage; hit damage does not grow with level.
        maxHP = this.head.scale.x * 50 * (1 + _level * growHP);
        hitHurt = this.head.scale.x * 200;
        // The integer Range excludes its top, so speed is a whole number from 500 to 999.
        originSpeed = UnityEngine.Random.Range(500, 1000);
    }
}
