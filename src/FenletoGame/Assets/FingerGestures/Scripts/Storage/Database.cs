/*
 * Serializable level data: a Level holds LevelSequence entries, each holding LevelBlockSequence
 * entries whose LevelBlock items set which enemy appears, how many, along which path, when and at
 * what speed. Each class has a copy constructor that builds new arrays and copies every nested
 * element through that element's own copy constructor, so edits to a copy do not reach the
 * source's nested objects. The parameterless constructors each add one default child, so a new
 * level starts with one sequence holding one block. Level also keeps a JSON object in its
 * requirement string, and the Ship and Cats accessors decode and re-encode that string on every
 * call.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelBlock {
	public float time = 0;//sec
	public EnemyType enemy;
	public int count;
	public EnemyPath path;
	public float duration = 0;
	public bool randomPos;
	public Vector3 pos;
	public float speedFactor = 1;

	public float difficultyOffset;
	public float toggle;
	public float interval = 0;
	public int curCount = 0;
	public bool alert = false;
	public bool bossBattle = false;

	/// <summary>
	/// Copies the spawn settings but sets the runtime fields curCount, toggle and interval back to
	/// 0, so a copied block starts counting from scratch.
	/// </summary>
	public LevelBlock (LevelBlock _block) {
		time = _block.time;
		enemy = _block.enemy;
		count = _block.count;
		path = _block.path;
		duration = _block.duration;
		randomPos = _block.randomPos;
		pos = _block.pos;

		curCount = 0;
		toggle = 0;
		interval = 0;
		speedFactor = _block.speedFactor;
		difficultyOffset = _block.difficultyOffset;

		alert = _block.alert;
		bossBattle = _block.bossBattle;
	}
	
	public LevelBlock () {}
}

[System.Serializable]
public class LevelBlockSequence {
	public LevelBlock[] blocks;

	/// <summary>
	/// The source's blocks array and each of its elements must be non-null, or Length or the
	/// element copy throws.
	/// </summary>
	public LevelBlockSequence (LevelBlockSequence _blockSeq) {
		blocks = new LevelBlock[_blockSeq.blocks.Length];
		for (int i = 0; i < blocks.Length; i++)
			blocks[i] = new LevelBlock(_blockSeq.blocks[i]);
	}

	/// <summary>
	/// Starts with one default block, so a new sequence always has an element to edit.
	/// </summary>
	public LevelBlockSequence () {
		blocks = new LevelBlock[1];
		blocks[0] = new LevelBlock();
	}
}

[System.Serializable]
public class LevelSequence {
	public bool bonusLevel = false;
	public int background;
	public int bgm = 0;
	public LevelBlockSequence[] blockSeq;

	/// <summary>
	/// Copies each block sequence through its own copy constructor, so the nested arrays are
	/// rebuilt at every level of nesting.
	/// </summary>
	public LevelSequence (LevelSequence _levelSeq) {
		bonusLevel = _levelSeq.bonusLevel;
		background = _levelSeq.background;
		bgm = _levelSeq.bgm;
		blockSeq = new LevelBlockSequence[_levelSeq.blockSeq.Length];
		for (int i = 0; i < blockSeq.Length; i++)
			blockSeq[i] = new LevelBlockSequence(_levelSeq.blockSeq[i]);
	}

	public LevelSequence () {
		blockSeq = new LevelBlockSequence[1];
		blockSeq[0] = new LevelBlockSequence();
	}
}

[System.Serializable]
public class Level {
	public LevelSequence[] levelSeq;
	public int day;
	public string name;

	public GameMode mode;
	public int background;
	public DayTime dayTime;

	public float difficulty;
	public int requireLevel;
	public LevelBgmEnum bgm;
	public float coinsFactor;
	public float expFactor;
	public float version;
	public MissionDetail[] missionList;
	public string requirement;
	public LevelReward[] rewards;
	
	/// <summary>
	/// levelSeq and missionList on the source must be non-null. When the source has no rewards, the
	/// copy gets a two-slot array in which only slot 0 is filled and slot 1 stays null.
	/// </summary>
	public Level(Level _level) {
		name = _level.name;
		mode = _level.mode;
		background = _level.background;
		dayTime = _level.dayTime;
		difficulty = _level.difficulty;
		requireLevel = _level.requireLevel;
		levelSeq = new LevelSequence[_level.levelSeq.Length];
		bgm = _level.bgm;
		coinsFactor = _level.coinsFactor;
		expFactor = _level.expFactor;
		
		version = _level.version;
		requirement = _level.requirement;
		if(_level.rewards != null){
			rewards= new LevelReward[_level.rewards.Length];
			for (int i = 0; i < rewards.Length; i++)
				rewards[i] = new LevelReward(_level.rewards[i]);
		}
		else{
			rewards= new LevelReward[2];
			rewards[0] = new LevelReward();
		}
		
		for (int i = 0; i < levelSeq.Length; i++)
			levelSeq[i] = new LevelSequence(_level.levelSeq[i]);

		missionList = new MissionDetail[_level.missionList.Length];
		for (int i = 0; i < _level.missionList.Length; i++)
			missionList[i] = new MissionDetail(_level.missionList[i]);
	}

	/// <summary>
	/// rewards is not set here and stays null. The copy constructor turns that into the two-slot
	/// default.
	/// </summary>
	public Level () {
		name = "New Level";
		background = 0;
		dayTime = DayTime.Day;
		difficulty = 0;
		requireLevel = 0;
		levelSeq = new LevelSequence[1];
		levelSeq[0] = new LevelSequence();
		bgm = LevelBgmEnum.Level0;
		coinsFactor = 1;
		expFactor = 1;
		missionList = new MissionDetail[0];
	}

	public virtual GameObject GetPreview()
	{
		// background is used as an index into EnemyManager's bgPreview array, so it must lie
		// within that array's bounds.
		return EnemyManager.Instance().bgPreview[background];
	}

	/// <summary>
	/// Decodes the whole requirement object, sets only the "Ship" key and re-encodes it, so other
	/// keys are kept. For example, {"Cats":"a"} followed by SetShipInfo("b") leaves both "Cats" and
	/// "Ship" in the string.
	/// </summary>
	public virtual void SetShipInfo(string _shipInfo) {
		Hashtable _levelInfo = null;
		
		if (!string.IsNullOrEmpty(requirement)) {
			_levelInfo = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(requirement);
			_levelInfo["Ship"] = _shipInfo;
		}
		else {
			_levelInfo = new Hashtable();
			_levelInfo["Ship"] = _shipInfo;
		}
		
		requirement = UniParseJSON.JSONHelper.JsonEncode(_levelInfo);
	}
	
	/// <summary>
	/// Mirrors SetShipInfo for the "Cats" key and keeps any existing "Ship" entry.
	/// </summary>
	public virtual void SetCatInfo(string _catInfo) {
		Hashtable _levelInfo = null;
		
		if (!string.IsNullOrEmpty(requirement)) {
			_levelInfo = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(requirement);
			_levelInfo["Cats"] = _catInfo;
		}
		else {
			_levelInfo = new Hashtable();
			_levelInfo["Cats"] = _catInfo;
		}
		
		requirement = UniParseJSON.JSONHelper.JsonEncode(_levelInfo);
	}
	
	/// <summary>
	/// Returns an empty string both when requirement is empty and when it has no "Ship" key, so
	/// callers cannot tell these cases apart.
	/// </summary>
	public virtual string GetShipInfo() {
		if (!string.IsNullOrEmpty(requirement)) { 
			Hashtable _info = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(requirement);
			
			if (_info.ContainsKey("Ship")) {
				string _shipInfo = (string)_info["Ship"];
				return _shipInfo;
			}
			else
				return string.Empty;
		}
		return string.Empty;
	}
	
	public virtual string GetCatInfo() {
		if (!string.IsNullOrEmpty(requirement)) { 
			Hashtable _info = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(requirement);
			
			if (_info.ContainsKey("Cats")) {
				string _catInfo = (string)_info["Cats"];
				return _catInfo;
			}
			else
				return string.Empty;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Asks each mission whether it is clear; for example, three missions with two clear give 2,
	/// and an empty list gives 0.
	/// </summary>
	public virtual int GetMissionCompleteNum() {
		int completeCount = 0;
		for (int i = 0; i < missionList.Length; ++i) {
			if (missionList[i].IsClear())
				++completeCount;
		}
		return completeCount;
	}
}

[System.Serializable]
public class LevelReward {
	public string itemID;
	public LevelRewardProbability[] probabilities;

	public LevelReward (LevelReward _reward) {
		itemID = _reward.itemID;
		probabilities= new LevelRewardProbability[_reward.probabilities.Length];
		for (int i = 0; i < _reward.probabilities.Length; i++){
			probabilities[i] = new LevelRewardProbability(_reward.probabilities[i]);
		}
	}
	
	public LevelReward () {
		itemID = string.Empty;
		probabilities= new LevelRewardProbability[1];
		probabilities[0] = new LevelRewardProbability();
	}
}

[System.Serializable]
public class LevelRewardProbability {
	public int num = 0;
	public float weight = 0;

	public LevelRewardProbability (LevelRewardProbability _rewardProbability) {
		num = _rewardProbability.num;
		weight = _rewardProbability.weight;
	}
	
	public LevelRewardProbability () {
		num = 0;
		weight =0;
	}
}

[System.Serializable]
public class LevelSaveData {
	public Level[] levels;
}


[System.Serializable]
public class EnemyStatus {
	public int status;
}
