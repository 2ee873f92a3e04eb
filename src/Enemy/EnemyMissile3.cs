/*
 * A missile enemy with config-driven stats and launcher damage. When killed, it spawns two
 * EnemyMissile2 enemies at its spot and eases one 100 units down and one 100 units up over one
 * second. Update doubles the launcher's shot interval factor while frozen and puts it back to 1
 * otherwise.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyMissile3 : Enemy
{
    public MissleLauncherController missleLauncher;

    /// <summary>
    /// LevelUp uses same-named locals from config, so these inspector values are not used for the
    /// stats.
    /// </summary>
    public float baseHP = 120f;

    public float baseDamage = 300f;

    public float baseSpeed = 100f;

    public float growHP;

    public float growDamage;

    public float growSpeed;

    public EnemyMissile3()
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
        // E.g. baseDamage 300, level 2, growSpeed 0.25 and interval 1 give 300 * 1.5 * 1 = 450 per
        // shot.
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

        this.GeneratePurpleEnemy();
    }

    private void GeneratePurpleEnemy()
    {
        Debug.Log("a");
        EnemyManager enemyManager = EnemyManager.Instance();
        Transform transform = base.transform;
        float x = 100;
        float moveTime = 1f;

        // Both enemies start from this point with a small random depth offset, then split apart
        // vertically.
        Vector3 spawnPos = transform.position + new Vector3(0, 0, UnityEngine.Random.Range(-1f, 1f));
		GameObject firstEnemy = enemyManager.GenerateEnemy(EnemyType.EnemyMissile2, spawnPos, EnemyPath.FleetPath2, 0, 0);
        iTween.MoveTo(firstEnemy, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", firstEnemy.transform.localPosition + new Vector3(0, -x, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
        GameObject secondEnemy = enemyManager.GenerateEnemy(EnemyType.EnemyMissile2, spawnPos, EnemyPath.FleetPath2, 0, 0);
        iTween.MoveTo(secondEnemy, iTween.Hash(new object[] { "easetype", iTween.EaseType.easeOutQuad, "position", secondEnemy.transform.localPosition + new Vector3(0, x, UnityEngine.Random.Range(-1f, 1f)), "islocal", true, "time", moveTime }));
    }
}
