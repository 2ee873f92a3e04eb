/*
 * A missile enemy that scales its stats and launcher damage from config and, when killed, spawns
 * four EnemyMSGun enemies at its position that spread out diagonally. Killed runs the base kill
 * handling first. GenerateBlueEnemy then asks EnemyManager for each new enemy and starts an iTween
 * move on it, so the four ease out from one point to the corners of a square over one second.
 * While frozen, Update doubles the launcher's shot interval factor.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyMissile2 : Enemy
{
    public MissleLauncherController missleLauncher;

    /// <summary>
    /// Shadowed by same-named locals in LevelUp, so config values, not these fields, set the stats.
    /// </summary>
    public float baseHP = 120f;

    public float baseDamage = 300f;

    public float baseSpeed = 100f;

    public float growHP;

    public float growDamage;

    public float growSpeed;

    public EnemyMissile2()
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
        this.coins = enemyConfigData.coins;
        this.score = enemyConfigData.score;
        this.maxHP = baseHP * (1 + growHP * _level);
        this.originSpeed = baseSpeed * (1 + growSpeed * _level);
        this.hitHurt = baseHitHurt * (1 + _level * growHitHurt);
        // Per-shot damage is the scaled base damage times the shot interval, and growth uses the
        // config's growSpeed.
        this.missleLauncher.damage = baseDamage * (1 + _level * growSpeed1) * this.missleLauncher.shootInterval;
    }

    public override void Update()
    {
        base.Update();

        if (freezing) {
            missleLauncher.shootIntervalFactor = 2;
        }
        else {
            missleLauncher.shootIntervalFactor = 1;
        }
    }

    public override void Killed()
    {
        base.Killed();

        this.GenerateBlueEnemy();
    }

    private void GenerateBlueEnemy()
    {
        EnemyManager enemyManager = EnemyManager.Instance();
        Transform transform = base.transform;
        // A random z offset between -1 and 1 gives the spawn point, and later each target, a
        // slightly different depth.
        Vector3 spawnPos = transform.position + new Vector3(0, 0, UnityEngine.Random.Range(-1f, 1f));
        // Distance along each axis of the spread: with a new enemy at local (0, 0) the four
        // targets are (-100, 100), (100, 100), (100, -100) and (-100, -100).
        float offset = 100;
        float moveTime = 1f;

        GameObject topLeft = enemyManager.GenerateEnemy(EnemyType.EnemyMSGun, spawnPos, EnemyPath.FleetPath2, 1f, 0f);
        // The target starts from the new enemy's own localPosition and the move has islocal set,
        // so the offset is applied in its parent's space.
        iTween.MoveTo(topLeft, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", topLeft.transform.localPosition + new Vector3(-offset, offset, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
        GameObject topRight = enemyManager.GenerateEnemy(EnemyType.EnemyMSGun, spawnPos, EnemyPath.FleetPath2, 1f, 0f);
        iTween.MoveTo(topRight, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", topRight.transform.localPosition + new Vector3(offset, offset, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
        GameObject bottomRight = enemyManager.GenerateEnemy(EnemyType.EnemyMSGun, spawnPos, EnemyPath.FleetPath2, 1f, 0f);
        iTween.MoveTo(bottomRight, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", bottomRight.transform.localPosition + new Vector3(offset, -offset, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
        GameObject bottomLeft = enemyManager.GenerateEnemy(EnemyType.EnemyMSGun, spawnPos, EnemyPath.FleetPath2, 1f, 0f);
        iTween.MoveTo(bottomLeft, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", bottomLeft.transform.localPosition + new Vector3(-offset, -offset, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
    }
}
