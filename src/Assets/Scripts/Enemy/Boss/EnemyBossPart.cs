// Game class missing from the files (EnemyBossPart): a weapon part of boss 02 (EnemyBoss02.enemies): an Enemy with a machine gun or a
// missile launcher; shot down it stays on the boss, unarmed, and comes back whole after rebornInterval.
using UnityEngine;

[System.Serializable]
public class EnemyBossPart : Enemy {
	public float baseMGDamage;
	public float baseMissleDamage;
	public float rebornInterval = 10;
	public EnemyMissileLauncher missleLauncher;
	public EnemyMachineGun machineGun;
	
	private float rebornToggle;
	
	public new float maxHP {
		get { return base.maxHP; }
		set { base.maxHP = value; }
	}
	
	public override void Awake ()
	{
		base.Awake();
		if(ent == null)
			ent = GetComponent(typeof(Entity)) as Entity;
	}
	
	public override void LevelUp (float _level)
	{
		base.LevelUp(_level);
		float grow = 0;
		ConfigHelper ch = ConfigHelper.Instance();
		for(int i = 0; i < ch.enemyConfig.config.Length; i++)
			if(ch.enemyConfig.config[i].type == type)
				grow = ch.enemyConfig.config[i].growDamage;
		if(missleLauncher != null)
			missleLauncher.SetDamage(baseMissleDamage * (1 + _level * grow));
		if(machineGun != null)
			machineGun.SetDamage(baseMGDamage * (1 + _level * grow));
	}
	
	public override void Die ()
	{
		ent.alive = false;
		collider.enabled = false;
		SetWeapons(false);
		if(bar != null)
			bar.transform.parent.gameObject.SetActive(false);
		rebornToggle = 0;
	}
	
	public override void Update ()
	{
		base.Update();
		if(ent.alive)
			return;
		rebornToggle += TimerController.deltaTime;
		if(rebornToggle >= rebornInterval)
		{
			HP = maxHP;
			ent.alive = true;
			collider.enabled = true;
			SetWeapons(true);
		}
	}
	
	void SetWeapons (bool _active)
	{
		if(missleLauncher != null && missleLauncher.gameObject != gameObject)
			missleLauncher.gameObject.SetActive(_active);
		if(machineGun != null && machineGun.gameObject != gameObject)
			machineGun.gameObject.SetActive(_active);
	}
}
