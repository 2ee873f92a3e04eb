/*
 * An enemy that flies in until the distance check against 1100 fails, then stops and runs its
 * DropBombLauncher for attackTime seconds, then stops firing and retreats straight up. The string
 * stage moves from "InComing" to "Attacking" to "Retreating", and nothing happens in the last
 * stage.
 */
using UnityEngine;

[System.Serializable]
public class EnemyBomber : Enemy {
	public DropBombLauncher launcher;
	
	/// <summary>
	/// Pushed into the launcher in Start, replacing the launcher's own value.
	/// </summary>
	public float attackInterval = 6;
	/// <summary>
	/// Seconds spent in "Attacking" before retreating.
	/// </summary>
	public float attackTime = 30;
	
	private Transform myTransform;
	private float attackToggle = 0.0f;
	
	private string stage = "InComing";
		
	public override void LevelUp(float _level) 
	{
				
		base.LevelUp(_level);
		ConfigHelper ch = ConfigHelper.Instance();
		EnemyConfigData ed = null;
		var i = 0;
		for (;i< ch.enemyConfig.config.Length;++i)
		{
			if(type == ch.enemyConfig.config[i].type)
			{
				ed = ch.enemyConfig.config[i];
				break;
			}
		}
		
		if(null == ed)
		{
			return;
		}
		
		float baseHP = ed.baseHP;
		float baseHitHurt = ed.baseHitHurt;
		float baseSpeed = ed.baseSpeed;
		float baseDamage = ed.baseDamage;
		float growHP = ed.growHP;
		float growHitHurt = ed.growHitHurt;
		float growSpeed = ed.growSpeed;
		float growDamage = ed.growSpeed;
		
		coins = ed.coins;
		score = ed.score;
		
		var level = Mathf.Floor(_level);
		// Only maxHP and speed are scaled here; coins and score are copied from the config entry.
		maxHP = baseHP * (1 + _level * growHP);
		originSpeed = baseSpeed * (1 + _level * growSpeed);
	}
	
	public override void Start () 
	{
		base.Start();
		launcher.attackInterval = attackInterval;
		
		myTransform = ent.transform;
	}
	
	public override void Update () 
	{
		float hitMaxDistance = 1100;
		
		base.Update();
		if(stage == "InComing") {
			// Stops the path and starts the launcher in the same frame as stage changes, so firing
			// begins only after the bomber has halted.
			if(!(EnemyManager.Instance().CheckDistance(myTransform, hitMaxDistance))) {
				StopPath();
				launcher.StartFire();
				stage = "Attacking";
			}
		} else if(stage == "Attacking") {
			attackToggle += TimerController.deltaTime;
			// Example: attackTime 30 means the bomber retreats just after 30 seconds of attacking.
			if(attackToggle > attackTime) {
				Retreat();
				stage = "Retreating";
				launcher.StopFire();
			}
		} else if(stage == "Retreating") {
			
		}
	}
	
	/// <summary>
	/// Only acts when a CustomPath is attached: that path is disabled and velocity is set to (0, 1,
	/// 0) times GetSpeed, so the bomber moves straight up along y.
	/// </summary>
	public virtual void Retreat() 
	{
		Component cp=(CustomPath)GetComponent(typeof(CustomPath));
		if(cp != null) {
			CustomPath comp=cp as CustomPath;
			comp.enabled = false;
			ent.velocityOff = false;
			ent.velocity = new Vector3(0,1,0)  * GetSpeed();
		}
		
	}
}
