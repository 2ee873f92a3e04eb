/*
 * Spawns and tracks enemies for the current level by stepping through its sequences of spawn
 * blocks. GameStart records the level, resets the sequence index and loads the first block
 * sequence; each Update advances every block's timer and calls GenerateEnemy when a block's
 * interval elapses. Every spawned enemy goes into enemyList. Once all blocks have spawned their
 * count and the list is empty, the game mode decides the next step: move to the next sequence,
 * restart harder in Endless, or run a finish coroutine. Boosting swaps path-driven movement for
 * plain leftward velocity and pauses spawning.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class EnemyManager : MonoBehaviour
{

	/// <summary>
	/// Filled lazily by Instance() with the first EnemyManager found in the scene.
	/// </summary>
	[System.NonSerialized]
	private static EnemyManager instance;	
		
	public Level[] levels;
	public AudioClip[] levelBgm;
	public exSprite[] levelPreview;
	public GameObject[] bgPreview;
	
	private LevelSequence[] levelSequences;
	
	private LevelBlockSequence curBlockSequence;
	
	public CollisionLine[] customPath;
	
	public bool alive;
	
	private Database data;
	public EnemyDamageTest et;		//enemy damage testing
	public GameObject[] enemies;
	public Transform map;
	public WarningAlert alert;
	
	public float difficulty;
	public int blockIndex;
	public bool testLevel;
	public bool testSeq;
	public int testLevelIndex;
	public int testSeqIndex;
	
	private PlayerController player;
	private ScoreManager sm;
	private List<Enemy> enemyList;
	
	public Transform mouthTarget;
	public exSpriteFont textDifficulty;
	
	public bool boosting;
	
	public float timeScale = 1;
	public float startDist;
	public EnemyDetailPanel enemyDetailPanel;
	public CustomButton enemyDetailBtn;
	public Transform enemyDetailParent;
	public GameObject enemyIconObj;
	public Animator levelClearAnim;
	
	/// <summary>
	/// Status 0 marks a type whose detail panel has not been shown yet; ShowNewEnemy sets it to 1
	/// so each type is presented once.
	/// </summary>
	public Dictionary<EnemyType, EnemyStatus> enemyStatusDict;
	
	private Level curLevel;
	public int typeIndex = 0;
	
	public static EnemyManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		return instance;
	}
	

	
	public virtual void Awake()
	{
		enemyList = new List<Enemy>();
		sm = ScoreManager.Instance();
		data = Database.Instance();
		player = PlayerController.Instance();
	}

	public virtual void Start()
	{
		enemyDetailBtn.releaseFunc = new CallableAction(enemyDetailPanel.ShowDetail);
	}
	
	public virtual void SetupCurLevel(Level _level)
	{
		curLevel = _level;
	}
	
	public virtual Level GetCurLevel()
	{
		return curLevel;
	}
	
	public virtual void GameStart()
	{
		// The difficulty badge and new-enemy details are cleared before play starts.
		HideNewEnemy();
		alive = true;	
		var hash = new Dictionary<string,object>();
		var wm = WeaponManager.Instance();
		if(curLevel.mode == GameMode.Endless) {
			hash.Add("Stage", data.GetCurStage().name.ToString());
			if(DataAnalytics.Instance()!=null)DataAnalytics.Instance().AddEvent(new Boo.Lang.Hash { { "Event", "PlayGame" } });	//analysis event
			Stats.Analytics.LogEvent("PlayGame", hash);
			wm.catsMoodOn = true;			//cat skin
		}
		else if(curLevel.mode == GameMode.DailyLevel)
		{
			hash.Add("Day", curLevel.name);
			if(DataAnalytics.Instance()!=null)DataAnalytics.Instance().AddEvent(new Boo.Lang.Hash { { "Event", "PlayDailyLevel" } });	//analysis event
			Stats.Analytics.LogEvent("PlayDailyLevel", hash);
			wm.catsMoodOn = false;			//cat skin
		}
		else if(curLevel.mode == GameMode.Story)
		{
			wm.catsMoodOn = true;
		}
		
		// The test override comes after the analytics events, so those events still use the level
		// passed to SetupCurLevel.
		if(testLevel)
			curLevel = levels[testLevelIndex];
		if(testSeq)
			blockIndex = testSeqIndex;
		else
			blockIndex = 0;
		// LoadLevel must run before LoadBlockSequence, because it fills levelSequences, which that
		// method indexes.
		LoadLevel(curLevel);
		
		
		GameManager.Instance().gameBGM = GetCurLevelBgm();
		GameManager.Instance().bgm.clip = GameManager.Instance().gameBGM;
		GameManager.Instance().bgm.Play();
		LoadBlockSequence(blockIndex);
		// Only the stored factor is reset here; Time.timeScale is left unchanged.
		timeScale = 1;
		
		if(textDifficulty != null)
			textDifficulty.text = string.Empty;
	}
	
	public virtual void LoadLevel(Level _level)
	{
		levelSequences = _level.levelSeq;				//load seq
		difficulty = _level.difficulty;					//set difficulty		
	}
	
	public virtual GameMode GetCurGameMode()
	{
		return GetCurLevel().mode;
	}
	
	public virtual void LoadBlockSequence(int _index)
	{
		int index;
		if(testSeq)
			index = testSeqIndex;
		else
			index = _index;	
		// Random.Range with ints excludes the upper bound, so one of the sequence's block variants
		// is picked at random on each load.
		curBlockSequence = new LevelBlockSequence(levelSequences[index].blockSeq[UnityEngine.Random.Range(0,levelSequences[index].blockSeq.Length)]);
		for(int i = 0; i < curBlockSequence.blocks.Length; i++)
		{	
			// The first wait adds the block's start offset to its even spacing, e.g. duration 10,
			// count 5, time 2 gives a first spawn after 4 s; the interval is reset to 2 s after
			// that spawn.
			curBlockSequence.blocks[i].interval = curBlockSequence.blocks[i].duration / curBlockSequence.blocks[i].count + curBlockSequence.blocks[i].time;
			curBlockSequence.blocks[i].curCount = 0;
			curBlockSequence.blocks[i].toggle = 0;
		}
		if(levelSequences[index].bonusLevel)
			CameraController.Instance().CloudBackground();
	}
	

	/// <summary>
	/// Runs the spawn timers each frame while alive is true; BoostEnemy and the finish coroutines
	/// clear that flag to stop spawning.
	/// </summary>
	public virtual void Update ()
	{
		if(Input.GetKeyDown("h"))
			StartCoroutine(LevelFinish());
		if(alive == false)
			return;
		
		bool finish = true;
		// finish stays true only if every block has already spawned its full count.
		for(int i = 0; i < curBlockSequence.blocks.Length; i++)
		{
			if(curBlockSequence.blocks[i].curCount >= curBlockSequence.blocks[i].count)
				continue;
			
			finish = false;
			if(curBlockSequence.blocks[i].toggle < curBlockSequence.blocks[i].interval)
			{
				// Time is taken from TimerController rather than from Unity's Time class.
				curBlockSequence.blocks[i].toggle += TimerController.deltaTime;
			}
			else
			{
				// After the first spawn the start offset is dropped, leaving even spacing of
				// duration / count.
				curBlockSequence.blocks[i].interval = curBlockSequence.blocks[i].duration / curBlockSequence.blocks[i].count;
				curBlockSequence.blocks[i].toggle = 0;
				GenerateEnemy(curBlockSequence.blocks[i].enemy, curBlockSequence.blocks[i].pos, curBlockSequence.blocks[i].path, curBlockSequence.blocks[i].randomPos, curBlockSequence.blocks[i].difficultyOffset, curBlockSequence.blocks[i].speedFactor);
				// A boss or warning alert fires only on the first spawn of a block; a boss block
				// also stops the player and switches it to boss mode.
				if(curBlockSequence.blocks[i].curCount == 0)
				{
					if(curBlockSequence.blocks[i].bossBattle)
					{
						alert.Alert();
						player.Stop();
						player.bossBattle = true;
					}
					else if(curBlockSequence.blocks[i].alert)
						alert.NormalAlert();
				}
				curBlockSequence.blocks[i].curCount ++;
			}
		}

		// A sequence ends only once every spawned enemy has also been removed from the list, not
		// merely spawned.
		if(finish == true && enemyList.Count == 0)	
		{
			if(!TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
			{
				if(GetCurLevel().mode == GameMode.Endless)
				{				
					if(levelSequences[blockIndex].bonusLevel)
						CameraController.Instance().CloudToBackground(levelSequences[blockIndex].background,levelSequences[blockIndex].bgm);
					
					if(blockIndex + 1 < levelSequences.Length)
					{
						blockIndex ++;
						LoadBlockSequence(blockIndex);
					}
					else
					{
						// After the last Endless sequence the loop restarts from the first one and
						// gets harder: difficulty 5 becomes 6 (capped at 100) and the time scale
						// rises by 0.2 per loop, 1 → 1.2 → 1.4.
						sm.GenerateBunesShip();
						difficulty += 1f;
						difficulty = Mathf.Clamp(difficulty, 0, 100f);
						AddTimeScale();
						Time.timeScale = GetTimeScale();
						
						blockIndex = 0;
						LoadBlockSequence(blockIndex);
					}
				}
				else if(GetCurLevel().mode == GameMode.DailyLevel)
				{
					if(blockIndex + 1 < levelSequences.Length)
					{
						blockIndex ++;
						LoadBlockSequence(blockIndex);
					}
					else
					{
						StartCoroutine(DailyLevelFinish());
					}
				}
				else if(GetCurLevel().mode == GameMode.Story)
				{
					if(blockIndex + 1 < levelSequences.Length)
					{
						blockIndex ++;
						LoadBlockSequence(blockIndex);
					}
					else
					{
						StartCoroutine(LevelFinish());
					}
				}
			}
			else//tutorial reset
			{
				// While the gameplay tutorial is running, the same sequence replays in Tutorial
				// mode instead of advancing.
				if(GetCurLevel().mode == GameMode.Tutorial)
					LoadBlockSequence(blockIndex);
			}
		}
	}
	
	/// <summary>
	/// Disables the player's collider and stops spawning first, then plays the clear animation
	/// before handing control to GameManager.
	/// </summary>
	public virtual IEnumerator DailyLevelFinish()
	{
		MissionManager.Instance().CheckMissionFinished();
		MissionManager.Instance().ReportFinishLevel();
		PlayerController.Instance().ship.DisableCollider();
		alive = false;
		levelClearAnim.Play("WarningBoard");
		PlayerController.Instance().Stop();
		yield return new WaitForSeconds(0.5f);
		// WaitForSeconds counts scaled time, so the 1 s slow-motion pause at 0.4 lasts about 2.5 s
		// of real time.
		Time.timeScale = 0.4f;
		yield return new WaitForSeconds(1);
		Time.timeScale = 1;
		yield return new WaitForSeconds(2);
		GameManager.Instance().DailyLevelFinish();
	}
	
	/// <summary>
	/// Does the same as DailyLevelFinish, and also reports the health fraction left to
	/// MissionManager.
	/// </summary>
	public virtual IEnumerator LevelFinish()
	{		
		PlayerController player = PlayerController.Instance();			
		MissionManager.Instance().CheckMissionFinished();
		MissionManager.Instance().ReportFinishLevel();
		MissionManager.Instance().ReportFinishLevelHealthPercentLeft(player.ship.HP/player.ship.maxHP);
		player.ship.DisableCollider();
		alive = false;
		levelClearAnim.Play("WarningBoard");
		PlayerController.Instance().Stop();
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 0.4f;
		yield return new WaitForSeconds(1);
		Time.timeScale = 1;
		yield return new WaitForSeconds(2);
		GameManager.Instance().LevelFinish();
	}
	
	/// <summary>
	/// Only the stored value changes; the caller applies it to Time.timeScale.
	/// </summary>
	public virtual float AddTimeScale()
	{
		timeScale += 0.2f;
		return timeScale;
	}
	
	public virtual float GetTimeScale()
	{
		return timeScale;
	}

	public virtual void ShowNewEnemy(EnemyType _type)
	{		
		//block enemy detail
		if(enemyDetailPanel.enemyType == _type) return;
		
		if(enemyStatusDict == null) return;
		if(!enemyStatusDict.ContainsKey(_type)) return;
		
		var enemyStatus = enemyStatusDict[_type];
		// Only a type that has not been seen yet opens the panel.
		if(enemyStatus.status == 0)
		{
			enemyDetailBtn.gameObject.SetActive(true);
			
			// The panel is placed off to the side at x = 300 and then tweened in to its centred
			// local position.
			const int x = 300;
			Vector3 parentPos = enemyDetailParent.localPosition;
			parentPos.x = x;
			enemyDetailParent.localPosition = parentPos;
			
			iTween.MoveTo(enemyDetailParent.gameObject, iTween.Hash("islocal", true, "position", new Vector3(-85,6,0)));		//center align
			
			var mm = MissionManager.Instance();				
			// A fresh instance of the enemy prefab, loaded from Resources by the type name,
			// supplies the panel's data.
			var enemyObj = (GameObject)Instantiate(Resources.Load("Enemy/"+_type,typeof(GameObject)));
			var newEnemy = enemyObj.GetComponent(typeof(Enemy)) as Enemy;
			
			enemyDetailPanel.SetEnemy(newEnemy, enemyStatus.status);
			
			enemyStatus.status = 1;
		}
	}
	
	public virtual void HideNewEnemy()
	{
		//block enemy detail
		enemyDetailPanel.enemyType = EnemyType.None;
		enemyDetailBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Compares horizontal distance only; the y and z positions are ignored.
	/// </summary>
	public virtual bool CheckDistance (Transform _t, float _dist)
	{
		PlayerController player = PlayerController.Instance ();
		float dist = Mathf.Abs (_t.position.x - player.transform.position.x);

		return dist > _dist ? true : false;
	}

	/// <summary>
	/// Same test, using the startDist field as the threshold.
	/// </summary>
	public virtual bool CheckDistance (Transform _t)
	{
		PlayerController player = PlayerController.Instance ();
		float dist = Mathf.Abs (_t.position.x - player.transform.position.x);

		return dist > startDist ? true : false;
	}
	
	public virtual bool CheckCenterDistance (Transform _t, float _offset)
	{
		// Measures against the world x at the horizontal centre of the main camera's view; the
		// threshold is 800 plus _offset.
		Vector3 cam = Camera.main.ViewportToWorldPoint (new Vector3(0.5f, 0,Camera.main.nearClipPlane));		
		float dist = Mathf.Abs (_t.position.x - cam.x);
		
		return dist > 800+_offset ? true : false;
	}		

	public virtual GameObject GenerateEnemy (EnemyType _type, Vector3 _pos, EnemyPath _path, bool _random, float _difficultyOffset, float _speedFactor)
	{
		if(!TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
			ShowNewEnemy(_type);
		
		// Spawn positions are relative to this manager's transform.
		Vector3 pos = transform.position;
		if(_random)
		{
			// The int overload gives -12..11, so random spawns land on 30-unit rows from -360 to
			// +330 in y, with x left unchanged.
			int offset = UnityEngine.Random.Range(-12,12);
			pos.y += offset * 30;
		}
		else
		{
			pos.x += _pos.x;
			pos.y += _pos.y;
		}
		// The small random z offset gives overlapping sprites different depths.
		pos.z += UnityEngine.Random.Range(-1f,1f);			//random z
		
		return GenerateEnemy(_type, pos, _path, _difficultyOffset, _speedFactor);
	}

	public virtual GameObject GenerateEnemy (EnemyType _type, Vector3 _pos, EnemyPath _path, float _difficultyOffset, float _speedFactor)
	{
		GameObject newEnemy = null;
		if(_type != EnemyType.All || _type != EnemyType.EnemyBossAll || _type != EnemyType.None)
			newEnemy = Instantiate (Resources.Load("Enemy/" + _type, typeof(GameObject)), _pos, Quaternion.identity) as GameObject;
		
		Enemy e = newEnemy.GetComponent (typeof(Enemy)) as Enemy;
		e.type = _type;
		// The enemy's level is the manager's current difficulty plus the block's offset, so
		// Endless loops raise every later spawn.
		e.LevelUp (difficulty + _difficultyOffset);
		e.SetCoinsFactor(curLevel.coinsFactor);
		
		if(e.icon!=null)
		{
			// The minimap icon is moved under map and drawn at z -1.
			e.icon.parent = map;
			Vector3 iconPos = e.icon.localPosition;
			iconPos.z = -1;
			e.icon.localPosition = iconPos;
		}
		AddEnemy (e);
		
		// A speed factor of zero or less falls back to 1.
		if(_speedFactor > 0)
			e.SetSpeedFactor(_speedFactor);
		else
			e.SetSpeedFactor(1);
		
		CustomPath customP = null;
		// While boosting, the enemy is left unparented with no path component and is only given a
		// leftward velocity at its own speed.
		if (!boosting) {
			newEnemy.transform.parent = transform;
			if (_path == EnemyPath.Straight)
				newEnemy.AddComponent (typeof(StraightPath));
			else if (_path == EnemyPath.Sin)
				newEnemy.AddComponent (typeof(SinPath));
			else if(_path == EnemyPath.Boss01)
			{
				customP = newEnemy.AddComponent (typeof(CustomPath)) as CustomPath;
				// Boss01 always uses path 7 and loops between its points 1 and 3; the other custom
				// paths index customPath by the enum's numeric value.
				customP.path = customPath[7];
				customP.loop = true;
				customP.loopFrom = 1;
				customP.loopTo = 3;
			}
			else if(_path == EnemyPath.FleetPath)
			{
				customP = newEnemy.AddComponent (typeof(FleetPath)) as FleetPath;
				customP.path = customPath[(int)_path];
			}
			else if(_path == EnemyPath.FleetPath2)
			{
				customP = newEnemy.AddComponent (typeof(FleetPath2)) as FleetPath2;
				customP.path = customPath[(int)_path];
			}
			else if(_path == EnemyPath.BombPath)
			{
				customP = newEnemy.AddComponent (typeof(BombPath)) as BombPath;
				customP.path = customPath[(int)_path];
			}
			else
			{
				customP = newEnemy.AddComponent (typeof(CustomPath)) as CustomPath;
				customP.path = customPath[(int)_path];
			}
		} else {
			e.ent.velocity.x = -e.GetSpeed ();
		}
		
		if (et.test)
			et.AddEnemey(e);
		
		return newEnemy;
	}

	public virtual List<Enemy> GetEnemyList ()
	{
		return enemyList;
	}

	public virtual void AddEnemy (Enemy _e)
	{
		enemyList.Add (_e);
	}

	/// <summary>
	/// Also destroys the enemy's GameObject, so callers must not use the enemy after this call.
	/// </summary>
	public virtual void RemoveEnemy (Enemy _e)
	{
		enemyList.Remove (_e);
		Destroy (_e.gameObject);
	}

	public virtual int GetEnemyCount ()
	{
		return enemyList.Count;
	}
	
	public virtual void Reset ()
	{
		Debug.Log("b");
		boosting = false;
		DestroyAllEnemies ();
	}

	/// <summary>
	/// Searches the whole scene, so it also removes Enemy objects that never entered enemyList.
	/// </summary>
	public virtual void DestroyAllEnemies ()
	{
		Enemy[] enemies = (Enemy[])FindObjectsOfType (typeof(Enemy));
		for (int i = 0; i < enemies.Length; i++)
			RemoveEnemy (enemies [i]);
	}

	public virtual AudioClip GetBgm (int _index)
	{
		return levelBgm [_index];
	}

	public virtual AudioClip GetCurLevelBgm()
	{
		return levelBgm[(int)GetCurLevel().bgm];
	}
	
	public virtual void GetLevelData (int _levelIndex, string _levelData)
	{
		// The data is decrypted, deserialized into the given level slot, and then saved through
		// ProfileManager.
		XmlSaver xmlSaver = new XmlSaver ();
		_levelData = XmlSaver.Decrypt (_levelData);
		levels[_levelIndex] = (Level)XmlSaver.DeserializeObject (_levelData, typeof(Level));
		ProfileManager.Instance().SaveLevelData(_levelIndex);
	}
	
	/// <summary>
	/// Strips the path component from each tracked enemy, detaches it, and sends it straight left;
	/// clearing alive stops new spawns until BoostFinish.
	/// </summary>
	public virtual void BoostEnemy ()
	{
		for (int i = 0; i < enemyList.Count; i++) 
		{
			Destroy (enemyList [i].GetComponent (typeof(CustomPath)) as CustomPath);
			enemyList [i].transform.parent = null;
			enemyList [i].ent.velocityOff = false;
			enemyList [i].ent.velocity.x = -enemyList [i].GetSpeed ();
		}
		boosting = true;
		alive = false;
	}
	
	public virtual void BoostFinish ()
	{
		Debug.Log("c");
		boosting = false;
		alive = true;
	}

	public virtual LevelSequence[] GetLevelSequences ()
	{
		return levelSequences;
	}
	
	public virtual bool GetStoryLevelUnlocked(int _level)
	{
		// Level 0 is always unlocked; any other level opens once the first mission of the previous
		// story level is clear.
		return _level == 0 ? true : GetStoryLevel(_level-1).missionList[0].IsClear();
	}
	
	public virtual bool GetStoryLevelFinished(int _level)
	{
		return GetStoryLevel(_level).missionList[0].IsClear();
	}
	
	public virtual Level GetStoryLevel(int _level)
	{
		// Story levels sit at levels 14–43: story level 3 maps to 17, and out-of-range values
		// clamp, so 40 gives 43 and -5 gives 14.
		int index = Mathf.Clamp(_level+14, 14, 43);
		return levels[index];
	}
	
	public virtual Level GetEndlessLevel(int _level)
	{
		// Endless levels occupy slots 0–2.
		int index = Mathf.Clamp(_level, 0, 2);
		return levels[index];
	}
	
	public virtual int GetCurLevelChapter()	//get level 0, 1, 2
	{
		if(curLevel == null)
			return -1;

		// If curLevel is not found in levels, index stays 0 and chapter 0 is returned.
		int index = 0;
		for(int i = 0; i < levels.Length; i++)
			if(curLevel == levels[i])
			{
				index = i;
				break;
			}
		
		// Endless level 0 and story slots 14–23 form chapter 0; 1 and 24–33 form chapter 1; 2 and
		// 34–43 form chapter 2.
		if(index == 0 || (index >= 14 && index < 24))
			return 0; 
		else if(index == 1 || (index >= 24 && index < 34))
			return 1; 
		else if(index == 2 || (index >= 34 && index < 44))
			return 2; 
		
		return -1; 
	}
}
