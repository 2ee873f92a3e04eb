/*
 * A large rock enemy that sheds debris when hit. It plays its explode animation on each hit that
 * first takes its HP to or below a half and a third of maxHP. The checks take HP + _damage as the
 * HP before this hit. StopExplode freezes the animator again by setting its speed to 0.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyRockBig : Enemy
{
    public exSprite head;

    public GameObject[] damageParts;

    public Animator rockAnim;

    public EnemyRockBig()
    {
    }

    public virtual void StopExplode()
    {
        this.rockAnim.speed = 0;
    }

    public override GameObject Explode()
    {
        base.Explode();
        this.rockAnim.Play("RockBig_Explode");
        this.rockAnim.speed = 1;
        return null;
    }

	public override void Hurt(float _damage, HurtType _type, WeaponType _weapon)
	{
		base.Hurt(_damage, _type, _weapon);
		// On 30% of hits one random debris piece spawns within 250 units, in front at z -1, and is
		// thrown up with a random spin and a downward pull.
		if (UnityEngine.Random.value < 0.3f)
		{
			Entity entity = (Entity)((GameObject)UnityEngine.Object.Instantiate(
				this.damageParts[UnityEngine.Random.Range(0, (int)this.damageParts.Length)], base.transform.position + new Vector3(UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(-250, 250), -1), Quaternion.identity)).GetComponent(typeof(Entity));
			entity.velocity = new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(100, 300), 0);
			entity.acceleration = new Vector3(0, -10, 0);
			entity.transform.eulerAngles = 
				new Vector3(entity.transform.eulerAngles.x, entity.transform.eulerAngles.y, (float)UnityEngine.Random.Range(0, 90));
			entity.rotateSpeed = UnityEngine.Random.Range(150, 360);
			entity.rotateOn = true;
			entity.SetAutoDestroy(true, 3);
		}
		// True only on the hit that crosses the line: maxHP 100, HP 55 and damage 10 leave 45, and
		// 55 > 50 with 45 <= 50 fires. A hit that crosses both lines calls Explode twice.
		if (HP + _damage > maxHP / 2 && HP <= maxHP / 2)
			Explode();
		if (HP + _damage > maxHP / 3 && HP <= maxHP / 3)
			Explode();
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
        float growHP = enemyConfigData.growHP;
        float growHitHurt = enemyConfigData.growHitHurt;
        float growSpeed = enemyConfigData.growSpeed;
        this.score = enemyConfigData.score;
        this.maxHP = baseHP * (1 + growHP * _level);
        this.originSpeed = baseSpeed * (1 + growSpeed * _level);
        this.hitHurt = baseHitHurt * (1 + _level * growHitHurt);
        // Overwrites the scaled speed, so the rock moves at the unscaled config baseSpeed.
        this.originSpeed = baseSpeed;
    }
}
