/*
 * A boss made of EnemyBossPart pieces fought in two phases, chosen by the int stage. In stage 0
 * the first three parts are active at 600 HP and a bomber spawns every generateBomberInterval
 * seconds. When the boss's own HP drops below half, the body turns 180 degrees, the remaining
 * parts come alive at 1200 HP, a missile and MG2 pair spawns, and stage becomes 2. Stage 2 then
 * spawns such pairs on one timer and drops bombs on the cat slot on another. LevelUp passes damage
 * and rebirth settings to every part before levelling it.
 */
using UnityEngine;


[System.Serializable]
public class EnemyBoss02 : Enemy {
	
	public ParticleEmitter lightning;
	
	/// <summary>
	/// Parts 0 to 2 form the first phase and the rest the second; MachineGunStage indexes the first
	/// three, so at least three entries are needed.
	/// </summary>
	public EnemyBossPart[] enemies;
	public GameObject body;
	
	
	
	public float interval = 2;
	/// <summary>
	/// Copied into every part by LevelUp.
	/// </summary>
	public float rebornInterval = 10;
	public float generateEnemyInterval = 10;
	public float generateBomberInterval = 5;
	public float generateDropBombInterval = 5;
	public float baseMGDamage = 2; 
	public float baseMissleDamage = 20; 
	
	public Transform dropBombPosition;
	
	
	/// <summary>
	/// 0 and 2 are the two phases; 1 and 3 do nothing in Update.
	/// </summary>
	private int stage = 0;
	
	
	private float toggle = 0.0f;
	
	private float rebornToggle = 0.0f;
	private float generateEnemyToggle = 0.0f;
	private float generateBomberToggle = 0.0f;
	
	private float generateDropBombToggle = 0.0f;
	
	
	private GameObject dropBombPrefab;
	
	public override void Start ()
	{
		base.Start();
		
		// Puts the boss in stage 0, with the second-phase parts switched off.
		MachineGunStage();
					
		lightning.emit = false;
		dropBombPrefab = (GameObject)Resources.Load("Enemy/DropBomb", typeof(GameObject));
	}
	
	public override void LevelUp(float _level) 
	{
		// The base call runs first, so the maxHP and speed set below override whatever it sets.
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
		
		i = 0;
		while(i < enemies.Length) {
			EnemyBossPart ebp = enemies[i++] as EnemyBossPart;
			// These values are assigned before each part's own LevelUp runs, so that call sees
			// this boss's settings.
			ebp.baseMGDamage = baseMGDamage;
			ebp.baseMissleDamage = baseMissleDamage;
			ebp.rebornInterval = rebornInterval;
			ebp.LevelUp(_level);
		}
		
		maxHP = baseHP * (1 + _level * growHP);
		
		originSpeed = baseSpeed * (1 + growSpeed * _level);
		
		
	}
	
	public override void Update () 
	{
		base.Update();
		
		// Arrival here only stops the path; stage is not changed.
		if(!(EnemyManager.Instance().CheckDistance(ent.myTransform, 850)) && !arrived)  {
			StopPath();
			arrived = true;
		}
		
		if(stage == 0) {
			// Changes phase on the first frame HP is below half, e.g. maxHP 5000 switches below
			// 2500; the switch sets stage to 2, so this runs once.
			if(HP < 0.5f * maxHP) {
				GotoMissleGunStage();
				lightning.emit = true;
			}
			if(WeaponAlive())
			{
			}
			
			// Subtracting the interval keeps the remainder: with interval 5 and toggle 5.02 a
			// bomber spawns and 0.02 carries over.
			generateBomberToggle += TimerController.deltaTime;
			if(generateBomberToggle >= generateBomberInterval)	{
				GenerateBomber();
				generateBomberToggle -= generateBomberInterval;
			}
		} else if(stage == 1) {
			
		} else if(stage == 2) {
			if(WeaponAlive())
			{
			}
			
			// Enemy pairs and drop bombs run on separate timers that both start counting in stage
			// 2.
			generateEnemyToggle += TimerController.deltaTime;
			if(generateEnemyToggle >= generateEnemyInterval) {
				GenerateEnemy();
				generateEnemyToggle -= generateEnemyInterval;
			}
			
			generateDropBombToggle += TimerController.deltaTime;
			if(generateDropBombToggle >= generateDropBombInterval) {
				GenerateDropBomb();
				generateDropBombToggle -= generateDropBombInterval;
			}
			
		} else if(stage == 3) {
			
		}
	}
	
	public override void OnDestroy() 
	{
		// Stops the body's rotation tween before the base teardown.
		iTween.Stop(body);
		base.OnDestroy();
	}
	
	public virtual void MachineGunStage() 
	{
		int i = 0;
		for(;i < 3; ++i)
		{
			// Full HP, collider and alive flag are reset, so the part can be hit again even if it
			// was dead.
			enemies[i].SetMaxHP(600);
			enemies[i].HP = enemies[i].maxHP;
			enemies[i].collider.enabled = true;
			enemies[i].ent.alive = true;
		}
		
		stage = 0;
		
		for(i = 3; i < enemies.Length; ++i) {
			// Disables the second-phase part components until MissleGunStage enables them.
			enemies[i].enabled = false;
		}
		
		
	}
	
	public virtual void GotoMissleGunStage() 
	{
		// The 180-degree turn takes 5 seconds, but the phase change below happens at once rather
		// than after it.
		iTween.RotateTo(body, iTween.Hash("z", 180, "time", 5, "oncompletetarget", this.gameObject));
		
		MissleGunStage();
	}
	
	public virtual void MissleGunStage() 
	{
		int i=3;
		for(;i < enemies.Length; ++i) {
			// Second-phase parts come alive with 1200 HP, and their missile launchers and health
			// bars are shown.
			enemies[i].SetMaxHP(1200);
			enemies[i].enabled = true;
			enemies[i].HP = enemies[i].maxHP;
			enemies[i].collider.enabled = true;
			enemies[i].ent.alive = true;
			if(enemies[i].missleLauncher != null)
				enemies[i].missleLauncher.gameObject.SetActive(true);
			enemies[i].bar.transform.parent.gameObject.SetActive(true);
		}
		
		// One pair spawns right away; the stage 2 timer then adds more every generateEnemyInterval
		// seconds.
		GenerateEnemy();
		
		stage = 2;
	}
	
	/// <summary>
	/// True when at least one part is alive and active in the hierarchy.
	/// </summary>
	public virtual bool WeaponAlive() {
		int count = 0;
		for(int i=0;i < enemies.Length; ++i) {
			if(enemies[i].ent.alive)
			{
				if(enemies[i].gameObject.activeInHierarchy)
					count ++;
			}
		}
		
		return count > 0;
	}
	
	public virtual void GenerateEnemy() {
		EnemyManager mine = EnemyManager.Instance();
		// Positions are offsets from the manager: x 200, a random y from Random.Range(300f, -200f)
		// and a small random z.
		Vector3 pos = new Vector3(200,Random.Range(300f, -200f), Random.Range(-1.0f,1.0f));
		GameObject en1 = mine.GenerateEnemy(EnemyType.EnemyMissile, mine.transform.position + pos, EnemyPath.FleetPath, 0,0);
		// The MG2 spawns 200 further along x than the missile ship, at the same y and z.
		Vector3 pos2 = pos + new Vector3(200,0,0);
		GameObject en2 = mine.GenerateEnemy(EnemyType.EnemyMGGun2, mine.transform.position + pos2, EnemyPath.FleetPath, 0,0);
	}
	
	public virtual void GenerateBomber() {
		EnemyManager mine = EnemyManager.Instance();
		Vector3 pos = new Vector3(200,Random.Range(300f, -200f), Random.Range(-1.0f,1.0f));
		GameObject en1 = mine.GenerateEnemy(EnemyType.EnemyBomber, mine.transform.position + pos, EnemyPath.Straight, 0,0);
	}
	
	public virtual void GenerateDropBomb() {
		DropBomb db = null;
		// A bomb is only created if a cat slot exists; otherwise nothing spawns and the timer
		// still resets.
		EquipSlot cs = InputManager.Instance().GetCatSlot();
		if(cs != null) {
			db = (DropBomb)((GameObject)Instantiate(dropBombPrefab, dropBombPosition.position, Quaternion.Euler(0, 0, 90))).GetComponent(typeof(DropBomb));
			db.Drop(cs.transform);
		}
	}
	
}
