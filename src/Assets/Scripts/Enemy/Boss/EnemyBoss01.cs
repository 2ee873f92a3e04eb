/*
 * A boss that, after arriving, cycles its door to release one "MG2" minion at a time, while
 * dropping bombs on a separate timer. Arrival sets stage to "OpenDoor"; the door tween ends in
 * CallStage, which spawns the minion into MG2Up and sets "GeneratingEnemy". The next Update closes
 * the door and goes "Idle". In "Idle" the wait for the next opening only counts once MG2Up reads
 * as null, which for a Unity object includes a destroyed one. A bomb spawns every
 * bombGenerateInterval seconds in every stage, and all of this runs only while the player's entity
 * is alive.
 */
using UnityEngine;


[System.Serializable]
public class EnemyBoss01 : Enemy {

	public GameObject door;
	public ParticleEmitter lightning;
	
	public MachineGunController machineGun;
	public MissleLauncherController missileLauncher;
	
	public Transform MG2GeneratePosition;
	public Transform bombGeneratePosition;
	
	/// <summary>
	/// Seconds "Idle" waits after the current minion is gone before the door opens again.
	/// </summary>
	public float MG2GenerateInterval = 10;
	/// <summary>
	/// Seconds between bombs; this timer runs independently of stage.
	/// </summary>
	public float bombGenerateInterval = 5;
	public float missileBaseDamage = 120; 
	public float mgBaseDamage = 40; 
	
	
	/// <summary>
	/// One of "Moving", "OpenDoor", "OpeningDoor", "GeneratingEnemy" or "Idle".
	/// </summary>
	private string stage;
	private GameObject MG2Prefab;
	private GameObject bombPrefab;
	/// <summary>
	/// The minion currently out; the next door cycle waits until this reads as null.
	/// </summary>
	private GameObject MG2Up;
	private GameObject MG2Down;
	
	/// <summary>
	/// Reset to 0 rather than reduced, so each wait starts fresh after a minion is gone.
	/// </summary>
	private float MG2Toggle = 0.0f;
	
	private int count = 0;
	
	private float bombToggle = 0.0f;
	
	
	private float chargeToggle = 0.0f;
	
	/// <summary>
	/// Same lookup and linear scaling as the other bosses, weapon damage coming from mgBaseDamage
	/// and missileBaseDamage; with no matching config entry nothing changes.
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
		// The door starts closed at x -100, the value that CloseDoor also uses.
		var temp = door.transform.localPosition;
		temp.x = x;
		door.transform.localPosition = temp;
		
		// 다음 스테이지로 넘어갑니다.
		stage = "Moving";
		
		MG2Prefab = (GameObject)Resources.Load("Enemy/" + EnemyType.EnemyMGGun2.ToString(), typeof(GameObject));
		bombPrefab = (GameObject)Resources.Load("Enemy/" + EnemyType.EnemyBomb.ToString(), typeof(GameObject));
		
	}

	public override void Update () 
	{
		base.Update();
		
		// The arrived flag makes this fire once, starting the first door cycle.
		if(!(EnemyManager.Instance().CheckDistance(ent.myTransform, 850)) && !arrived)  {
			StopPath();
			arrived = true;
			stage = "OpenDoor";
		}
		
		if(PlayerController.Instance().ent.alive) {
			if(HP < 0.5f * maxHP) {
				lightning.emit = true;
			}
			
			if(stage == "Moving") {
				
			} else if(stage == "OpenDoor") {
				
				OpenDoor();
				stage = "OpeningDoor";
			} else if(stage == "OpeningDoor") {
				
			} else if(stage == "GeneratingEnemy") {
				
				// "GeneratingEnemy" lasts one frame, because CallStage has already spawned the
				// minion and this closes the door right away.
				CloseDoor();
				stage = "Idle";
				
			} else if(stage == "Idle") {
				// Example: interval 10 means the door reopens about 10 seconds after the minion
				// dies, and the next minion appears 3 seconds later when the tween ends.
				if(MG2Up == null) {
					if(MG2Toggle < MG2GenerateInterval) {
						MG2Toggle += TimerController.deltaTime;
					} else {
						MG2Toggle = 0;
		
		
						stage = "OpenDoor";
					}
				}
				
			}
			
			
			if(bombToggle < bombGenerateInterval) {
				bombToggle += TimerController.deltaTime;
			} else {
				// Subtracting the interval keeps the overshoot, so the bomb rhythm does not drift
				// with frame time.
				bombToggle -= bombGenerateInterval;
				bombToggle += TimerController.deltaTime;
				
				GenerateBomb();
			}
		}
	}
	
	public override void OnDestroy() 
	{
		base.OnDestroy();
		iTween.Stop(door);
	}

	public virtual void OpenDoor() 
	{ 
		// On completion iTween calls CallStage by name on this object, which drives the next
		// stage.
		iTween.MoveTo(door, iTween.Hash("x",0,"islocal",true,"time",3, "oncompletetarget", gameObject, "oncomplete", "CallStage"));
			
	}
	
	public virtual void CloseDoor() 
	{ 
		iTween.MoveTo(door, iTween.Hash("x",-100,"islocal",true,"time",3));
			
	}
	
	public virtual void CallStage() 
	{
		stage = "GeneratingEnemy";
		GenerateEnemy();
	
	}
	
	


	/// <summary>
	/// Stores the spawned minion so that "Idle" can tell when it is gone.
	/// </summary>
	public virtual void GenerateEnemy() 
	{
		MG2Up = GenerateMG2();
	}
	
	/// <summary>
	/// Spawns a minion near MG2GeneratePosition with a z offset of 1 ± 0.5, levels and registers
	/// it, and returns it so the caller can track it.
	/// </summary>
	private GameObject GenerateMG2() {
		
		GameObject me = (GameObject)Instantiate(MG2Prefab, MG2GeneratePosition.position + new Vector3(0, 0, 1 + Random.Range(-0.5f, 0.5f)), Quaternion.identity);
		Enemy enemy = me.GetComponent(typeof(Enemy)) as Enemy;
		
		me.transform.parent = EnemyManager.Instance().transform;
		enemy.LevelUp(EnemyManager.Instance().difficulty);
		EnemyManager.Instance().AddEnemy(enemy);
		if(enemy.icon != null) {
			enemy.icon.parent = EnemyManager.Instance().map;
			enemy.icon.localPosition = new Vector3(enemy.icon.localPosition.x, enemy.icon.localPosition.y, -1);
		}
		
		CustomPath cp = (CustomPath)me.AddComponent(typeof(CustomPath));
		cp.path = EnemyManager.Instance().customPath[8];
		// The minion follows customPath[8] and then "UpDownPath".
		cp.SetNextPath("UpDownPath");
		
		return me;
	}
	
	
	/// <summary>
	/// Spawns a bomb enemy the same way, but it moves by a StraightPath component added by type
	/// name instead of a CustomPath.
	/// </summary>
	public virtual void GenerateBomb() 
	{
		GameObject ge = (GameObject) Instantiate(bombPrefab, bombGeneratePosition.position + new Vector3(0, 0,1 + Random.Range(-0.5f, 0.5f)), Quaternion.identity);
		Enemy enemy = ge.GetComponent(typeof(Enemy)) as Enemy;
		
		ge.transform.parent = EnemyManager.Instance().transform;
		enemy.LevelUp(EnemyManager.Instance().difficulty);
		EnemyManager.Instance().AddEnemy(enemy);
		if(enemy.icon != null) {
			enemy.icon.parent = EnemyManager.Instance().map;
			enemy.icon.localPosition = new Vector3(enemy.icon.localPosition.x, enemy.icon.localPosition.y, -1);
		}
		
		ge.AddComponent("StraightPath");
	}
}
