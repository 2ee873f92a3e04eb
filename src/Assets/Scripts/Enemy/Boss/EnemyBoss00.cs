/*
 * A boss that follows its path until the distance check against 850 fails, then stops, slides its
 * door open and keeps spawning minions. The string field stage carries the flow. Start sets
 * "Moving", Update switches to "OpenDoor" on arrival, and OpenDoor starts a three-second tween
 * whose completion callback CallStage switches to "GeneratingEnemy" and spawns the first minion.
 * Update then spawns one more every generateInterval seconds. Stage changes other than arrival and
 * all spawning on the timer happen only while the player's entity is alive.
 */
using UnityEngine;


[System.Serializable]
public class EnemyBoss00 : Enemy {

	public GameObject door;
	public ParticleEmitter lightning;
	
	public MachineGunController machineGun;
	public MissleLauncherController missileLauncher;
	
	/// <summary>
	/// Spawn point for minions; each spawn adds a random z offset between 0.5 and 1.5.
	/// </summary>
	public Transform generateEnemyPosition;
	
	/// <summary>
	/// Seconds between spawns once stage is "GeneratingEnemy", measured with toggle.
	/// </summary>
	public float generateInterval = 2;
	public float missileBaseDamage = 120; 
	public float mgBaseDamage = 40; 
	
	
	/// <summary>
	/// One of "Moving", "OpenDoor", "OpeningDoor" or "GeneratingEnemy"; Update compares these exact
	/// strings.
	/// </summary>
	private string stage;
	private GameObject enemyPrefab;
	

	private float toggle = 0.0f;
	private float callToggle = 0.0f;
	private float chargeToggle = 0.0f;
	
	/// <summary>
	/// Finds the config entry whose type matches this enemy and scales stats linearly with _level,
	/// without calling base.LevelUp. If no entry matches, nothing is changed. Example: baseHP 1000,
	/// growHP 0.5, level 2 gives maxHP 1000 * (1 + 2 * 0.5) = 2000.
	/// </summary>
	public override void LevelUp(float _level) 
	{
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
		
		// Weapon damage uses this class's own base values rather than the config's baseDamage,
		// e.g. 40 * (1 + 2 * 0.1) = 48.
		machineGun.damage = mgBaseDamage * (1 + _level * growDamage);
		missileLauncher.damage = missileBaseDamage * (1 + _level * growDamage);
		
		maxHP = baseHP * (1 + _level * growHP);
		originSpeed = baseSpeed * (1 + growSpeed * _level);
	}
		
	public override void Start () 
	{
		base.Start();
		
		// 문을 닫습니다.
		var x = -100;
		// Puts the door at the same closed position that CloseDoor tweens to, so the first
		// OpenDoor always starts from there.
		var temp = door.transform.localPosition;
		temp.x = x;
		door.transform.localPosition = temp;
		
		// 다음 스테이지로 넘어갑니다.
		stage = "Moving";
		
		// The minion prefab is loaded once here and reused by every GenerateEnemy call.
		enemyPrefab = (GameObject)Resources.Load("Enemy/" + EnemyType.EnemyMSGun.ToString(), typeof(GameObject));
		
	}

	public override void Update () 
	{
		base.Update();
		Debug.Log(stage);
		
		// The arrived flag makes this fire once, so later frames cannot force stage back to
		// "OpenDoor".
		if(!(EnemyManager.Instance().CheckDistance(ent.myTransform, 850)) && !arrived)  {
			StopPath();
			arrived = true;
			stage = "OpenDoor";
		}
		
		// While the player is dead, stage is frozen and the spawn timer does not advance.
		if(PlayerController.Instance().ent.alive) {
			// Lightning switches on once HP falls below half; nothing here switches it off again.
			if(HP < 0.5f * maxHP) {
				lightning.emit = true;
			}
			
			if(stage == "Moving") {
				
			} else if(stage == "OpenDoor") {
				
				OpenDoor();
				// Moving straight to "OpeningDoor" keeps the tween from being restarted every
				// frame; the stage only advances when CallStage fires.
				stage = "OpeningDoor";
			} else if(stage == "OpeningDoor") {
				
			} else if(stage == "GeneratingEnemy") {
				if(toggle < generateInterval) {
					// Spawns on the frame after toggle reaches the interval, keeping the
					// overshoot. Example: interval 2, toggle 1.98, frame times 0.05: the first
					// frame gives 2.03, the next 2.08 - 2 = 0.08 and spawns.
					toggle += TimerController.deltaTime;
				} else {
					toggle += TimerController.deltaTime;
					toggle -= generateInterval;
					
					GenerateEnemy();
				}
			}
		}
	}
	
	public override void OnDestroy() 
	{
		base.OnDestroy();
		// Stops tweens still running on the door so they do not carry on after the boss is gone.
		iTween.Stop(door);
	}

	public virtual void OpenDoor() 
	{ 
		// Opens the door to local x 0 over 3 seconds, then iTween calls CallStage on this object
		// by name; renaming that method breaks the callback.
		iTween.MoveTo(door, iTween.Hash("x",0,"islocal",true,"time",3, "oncompletetarget", gameObject, "oncomplete", "CallStage"));
			
	}
	
	public virtual void CloseDoor() 
	{ 
		// Closes the door back to x -100 over 3 seconds with no completion callback.
		iTween.MoveTo(door, iTween.Hash("x", -100, "islocal", true, "time", 3));
			
	}
	
	public virtual void CallStage() 
	{
		// Stage must be set first, because GenerateEnemy returns without spawning in any other
		// stage.
		stage = "GeneratingEnemy";
		GenerateEnemy();
	
	}
	
	


	public virtual void GenerateEnemy() 
	{
		if(stage != "GeneratingEnemy")
			return;
		
		GameObject ge = (GameObject) Instantiate(enemyPrefab, generateEnemyPosition.position + new Vector3(0, 0,Random.Range(0.5f, 1.5f)), Quaternion.identity);
		Enemy enemy = ge.GetComponent(typeof(Enemy)) as Enemy;
		
		// The minion is parented under the manager, levelled to the current difficulty and
		// registered, like the other spawners here.
		ge.transform.parent = EnemyManager.Instance().transform;
		enemy.LevelUp(EnemyManager.Instance().difficulty);
		EnemyManager.Instance().AddEnemy(enemy);
		// The minion's map icon is moved onto the manager's map with z set to -1.
		if(enemy.icon != null) {
			enemy.icon.parent = EnemyManager.Instance().map;
			enemy.icon.localPosition = new Vector3(enemy.icon.localPosition.x, enemy.icon.localPosition.y, -1);
		}
		
		// The minion first follows customPath[8] and then switches to "FleetPath".
		CustomPath cp = (CustomPath)ge.AddComponent(typeof(CustomPath));
		cp.path = EnemyManager.Instance().customPath[8];
		cp.SetNextPath("FleetPath");
	}
}
