/*
 * Enemy that explodes and dies when tapped. LevelUp finds the enemy's config row by type, copies
 * coins and score, scales HP, hit damage and speed linearly with the level, and tints the level
 * sprite by the whole-number level. Hurt handles freezing, flashing and kill reporting.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyTapBomb : Enemy
{
    public exSprite levelsprite;

    public virtual void Start()
    {
        base.Start();
        tapFunc = new CallableAction(Tap);
        int depth = -10;
        Vector3 localPos = ent.transform.localPosition;
        localPos.z = depth;
        ent.transform.localPosition = localPos;
    }

    public virtual void Tap()
    {
        DamageExplode();
        Killed();
    }

    public override void LevelUp(float _level)
    {
        base.LevelUp(_level);
        ConfigHelper confHelper = ConfigHelper.Instance();
        EnemyConfigData data = null;

        int i = default(int);
        i = 0;
        // Linear search in which the first row with a matching type wins; with no match the method
        // stops after the base LevelUp.
        for (; i < confHelper.enemyConfig.config.Length; i++)
            if (type == confHelper.enemyConfig.config[i].type)
            {
                data = confHelper.enemyConfig.config[i];
                break;
            }
        if (data == null) return;

        float _baseHP = data.baseHP;
        float _baseHitHurt = data.baseHitHurt;
        float _baseSpeed = data.baseSpeed;
        float _baseDamage = data.baseDamage;
        float _growHP = data.growHP;
        float _growHitHurt = data.growHitHurt;
        float _growSpeed = data.growSpeed;
        float _growDamage = data.growSpeed;
        coins = data.coins;
        score = data.score;

        int level = (int)Mathf.Floor(_level);
        // Example: baseHP 100, growHP 0.5 and level 2.5 give 100 * (1 + 1.25) = 225. The stats use
        // the fractional level; only the colour uses the floor.
        maxHP = _baseHP * (1 + _level * _growHP);
        hitHurt = _baseHitHurt * (1 + _level * _growHitHurt);
        originSpeed = _baseSpeed * (1 + _level * _growSpeed);

        // Floored level 0 is white, 1 yellow, 2 green and 3 red; anything else, including 4 and
        // above or negatives, is cyan.
        if (level == 0) levelsprite.color = Color.white; else if (level == 1) levelsprite.color = Color.yellow; else if (level == 2) levelsprite.color = Color.green; else if (level == 3) levelsprite.color = Color.red; else levelsprite.color = Color.cyan;
    }

    public override void Hurt(float _damage, HurtType _type, WeaponType _weapon)
    {
        if (CheckDistance()) return;
        if (Time.timeScale == 0) return;

        // A freeze hit restarts the freeze timer and tints the enemy blue. It reports the freeze
        // to missions only on the first transition into the frozen state.
        if (_type == HurtType.Freeze)
        {
            freezeToggle = 0;
            freezing = true;

            if (!frozen)
            {
                frozen = true;
                MissionManager.Instance().ReportFreezeEnemy(type);
            }

            SetColor(new Color(100f / 255f, 200f / 255f, 1));
        }
        else
        {
            if (!freezing) Flash();
        }

        if (HP < 0)
        {
            MissionManager.Instance().ReportEnemyKilledWithWeapon(type, _weapon);
        }
    }
}
