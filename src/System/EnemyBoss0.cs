/*
 * Boss enemy with two phases. It scales its stats from config and stops its path once the distance
 * check fails. After dropping below half HP it switches on lightning and then calls waves of
 * minions from a door at intervals. CallEnemies drives the door animation and spawn timing, and
 * GenerateEnemy builds each minion. The callingEnemies flag keeps waves from overlapping.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyBoss0 : Enemy
{
    int idelHash;
    int doorIdleHash;
    int doorOpenHash;
    int doorCloseHash;
    int gunAttackHash;
    int gunIdleHash;

    public Animator anim;

    public EnemyMachineGun machineGun;
    float mgBaseDamage;


    public GameObject[] enemyPrefabs;
    GameObject enemyPrefab;

    bool callingEnemies;
    int stage = 0;

    public ParticleEmitter lightning;

    float callToggle;
    float callInterval;

    public Transform bornTransform;
    public Transform frontTransform;
    public Transform backTransform;



    /// <summary>
    /// Caches the animator state hashes once so play calls avoid string lookups. Waves are spaced
    /// at least 2 seconds apart.
    /// </summary>
    public EnemyBoss0()
    {
        this.idelHash = Animator.StringToHash("Boss_Idle");
        this.doorIdleHash = Animator.StringToHash("Boss_DoorIdle");
        this.doorOpenHash = Animator.StringToHash("Boss_DoorOpen");
        this.doorCloseHash = Animator.StringToHash("Boss_DoorClose");
        this.gunAttackHash = Animator.StringToHash("Boss_MachineGunAttack");
        this.gunIdleHash = Animator.StringToHash("Boss_MachineGunIdle");
        this.callInterval = 2;
    }

    /// <summary>
    /// Reads the first config entry matching this type and sets coins, score, speed, gun damage and
    /// HP from linear growth formulas. With no matching entry, nothing changes.
    /// </summary>
    public override void LevelUp( float  _level   )
    {
    	
        ConfigHelper cdata = ConfigHelper.Instance();
        EnemyConfigData data = null;
        
		for(int i = 0; i < cdata.enemyConfig.config.Length; i++)
		{
			if(type == cdata.enemyConfig.config[i].type)
			{
				data = cdata.enemyConfig.config[i];
				break;
			}
		}
		
		if(data == null)
			return;
		
		float baseHP = data.baseHP;
		float baseHitHurt = data.baseHitHurt;
		float baseSpeed = data.baseSpeed;
		float baseDamage = data.baseDamage;

		float growHP = data.growHP;
		float growHitHurt = data.growHitHurt;
		float growSpeed = data.growSpeed;
		float growSpeed2 = data.growSpeed;
		
		coins = data.coins;
		score =data.score;
	
		originSpeed = baseSpeed * (1 + growSpeed * _level);
		machineGun.SetDamage( baseDamage * (1 + _level * growSpeed2 ));
		maxHP = baseHP * (1 + _level * growHP);
    }

    public override void Start( )
    {
        base.Start();
    }

    /// <summary>
    /// Picks a random prefab: index 0 or 2 spawns 4 minions, index 1 spawns 2, and any other index
    /// spawns none. The door opens, waits 1 s, spawns one minion every 4 s, closes and waits 1 s
    /// more. So a 4-minion wave takes 18 s before another can start.
    /// </summary>
    public virtual IEnumerator CallEnemies( )
    {
    	if( callingEnemies )
    		yield break;
    	callingEnemies = true;
    	
    	int type = UnityEngine.Random.Range(0, enemyPrefabs.Length);
    	
    	enemyPrefab = enemyPrefabs[type];
    	int count = 0;
    	int maxCount = 0;
    	
    	if( type == 0 )
    		maxCount = 4;
    	else if( type == 1 )
    		maxCount = 2;
    	else if( type == 2 ) 
    		maxCount = 4;
    		
    	anim.Play(doorOpenHash);
    	yield return new WaitForSeconds(1f);
		for (int i = 0; i < maxCount ; i++)
		{
			GenerateEnemy();
            yield return new WaitForSeconds(4f);
		}
       
       anim.Play(doorCloseHash);
       yield return new WaitForSeconds(1f);

       callingEnemies = false;
    }

    /// <summary>
    /// Stops pending waves so that no minion spawns after the boss is destroyed.
    /// </summary>
    public override void OnDestroy( )
    {
        this.StopAllCoroutines();
    }

	/// <summary>
	/// enemyPrefab must be set by CallEnemies and must carry an Enemy component. The minion is
	/// parented under EnemyManager, leveled to the current difficulty and registered. Its map icon
	/// moves under the map at z -1. A CustomPath starts it on path 8 and then continues on
	/// StraightPath.
	/// </summary>
	public virtual void GenerateEnemy(  )
	{
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(enemyPrefab, bornTransform.position, Quaternion.identity);
        Enemy enemy = (Enemy)go.GetComponent(typeof(Enemy)) as Enemy;
        go.transform.parent = EnemyManager.Instance().transform;

        enemy.LevelUp( EnemyManager.Instance().difficulty );
        EnemyManager.Instance().AddEnemy( enemy );

        if (enemy.icon != null)
        {
            enemy.icon.parent = EnemyManager.Instance().map;
            Vector3 iconPos = enemy.icon.localPosition;
            iconPos.z = -1;
            enemy.icon.localPosition = iconPos;
        }
        CustomPath path = (CustomPath)go.AddComponent(typeof(CustomPath)) as CustomPath;
        path.path = EnemyManager.Instance().customPath[8];
        path.SetNextPath("StraightPath");
	}

    public override void Update()
    {
    	base.Update();
    	
       

        // The arrived flag makes StopPath run only once.
        if( !EnemyManager.Instance().CheckDistance(ent.myTransform, 850) )
        {
        	if (!arrived)
        	{
	        	StopPath();
	        	arrived = true;
        	}
        }

        // While the player is dead, the phases do not advance.
        if( !PlayerController.Instance().ent.alive )
        	return;


        if( stage == 0 )
        {
        	if( HP < 0.5f * maxHP)
        	{
	        	DamageExplode();
	        	stage ++;
	        	lightning.emit = true;
        	}
        }
        else if( stage == 1 )
        {
        	// Time accumulates only between waves, and subtracting the interval keeps the
        	// overshoot, so 2.03 becomes 0.03. StartCoroutine sets callingEnemies before the first
        	// wait, so counting pauses during a wave.
        	if( !callingEnemies )
        	{
	        	callToggle += TimerController.deltaTime;
	        	if( callToggle > callInterval )
	        	{
	        		callToggle -= callInterval; 
	        		StartCoroutine(CallEnemies());
	        	}
        	}
        }
    }
}
