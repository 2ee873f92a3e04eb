// The missions: the chain of main missions (missionList, curMissionIndex) plus the missions of the loaded level. The game reports
// what happens in a run; a mission whose progress reaches its goal is cleared for this run (SetClearInLevel). The main mission is
// cleared for good at once and gives its reward; the level's missions are cleared for good, with their rewards, by UpdateLevelClear
// after the result board has counted them. Cleared missions are kept in missionStateHash (mid -> 1), saved as JSON.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tracks mission progress for a run. OnGameStart resets the run state and each current mission,
/// Update pushes measured stats into the missions every frame, and the Report methods count events
/// or mark missions failed. SetValue and Complete are the single path to clearing a mission.
/// Missions that forbid something are cleared only by CheckMissionFinished at the level's end, and
/// only if no Fail call listed them. The singleton is looked up once with FindObjectOfType and then
/// cached.
/// </summary>
[System.Serializable]
public class MissionManager : MonoBehaviour
{
	[System.NonSerialized]
	private static MissionManager instance;

	public MissionDetail[] missionList;
	public int curMissionIndex;
	public Hashtable missionStateHash = new Hashtable();
	public GameObject[] missionIcons;	// icon of each EMissionType

	/// <summary>
	/// Run state. It is reset by OnGameStart and read while inGame is true.
	/// </summary>
	Level curLevel;
	bool inGame;
	float runTime;
	int crashCount;
	bool cannonFired;
	float noShootDistance;
	/// <summary>
	/// Missions broken in this run. An Init call can restore them, and CheckMissionFinished skips
	/// them.
	/// </summary>
	List<MissionDetail> failed = new List<MissionDetail>();

	public static MissionManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(MissionManager)) as MissionManager;
		return instance;
	}

	public virtual void LoadMission(Level _level)
	{
		curLevel = _level;
	}

	MissionDetail MainMission()
	{
		if (missionList == null || missionList.Length == 0)
			return null;
		// The index is clamped, so an index of 5 with three missions gives the last one instead of
		// throwing.
		return missionList[Mathf.Clamp(curMissionIndex, 0, missionList.Length - 1)];
	}

	// the daily level's own mission, else the main mission
	public virtual MissionDetail GetCurMission()
	{
		if (curLevel != null && curLevel.mode == GameMode.DailyLevel && curLevel.missionList != null && curLevel.missionList.Length > 0)
			return curLevel.missionList[0];
		return MainMission();
	}

	public virtual List<MissionDetail> GetCurMissions()
	{
		// The main mission comes first, and a level mission that is already in the list is not
		// added twice.
		List<MissionDetail> list = new List<MissionDetail>();
		MissionDetail main = MainMission();
		if (main != null)
			list.Add(main);
		if (curLevel != null && curLevel.missionList != null)
			foreach (MissionDetail d in curLevel.missionList)
				if (d != null && !list.Contains(d))
					list.Add(d);
		return list;
	}

	public virtual string GetCurMissionDescription()
	{
		MissionDetail d = GetCurMission();
		return d == null ? string.Empty : GetMissionDescription(d);
	}

	// sheet "Mission", key = mission type; holes: {0} goal, {1} enemy, {2} cat, {3} ship skill, {4} ship
	public virtual string GetMissionDescription(MissionDetail _d)
	{
		// If the weapon index is outside WeaponManager's list, the enum name is shown instead of
		// the localized cat name.
		string cat = _d.weapon.ToString();
		WeaponManager wm = WeaponManager.Instance();
		if (wm != null && wm.weapons != null && (int)_d.weapon < wm.weapons.Length)
			cat = Language.Get(wm.weapons[(int)_d.weapon].name + "_Name", "Cats");
		ShipData ship = Database.Instance().GetShipByID(_d.shipID);
		return string.Format(Language.Get(_d.type.ToString(), "Mission"), _d.goal, Language.Get(_d.enemyType.ToString(), "Enemy"), cat,
			Language.Get(_d.shipSkill.ToString(), "Item"), ship != null ? Language.Get(ship.name, "Ships") : string.Empty);
	}

	public virtual string GetMissionDescriptionInEditor(MissionDetail _d)
	{
		return string.Format("{0} {1} ({2}, {3}, {4}, {5})", _d.type, _d.goal, _d.enemyType, _d.weapon, _d.shipSkill, _d.shipID);
	}

	public virtual GameObject GetCurMissionIcon()
	{
		MissionDetail d = GetCurMission();
		if (d == null || missionIcons == null || (int)d.type >= missionIcons.Length)
			return null;
		return missionIcons[(int)d.type];
	}

	public virtual float GetProgress(MissionDetail _d)
	{
		// A mission with no positive goal shows as all or nothing. Otherwise, for example,
		// progress 3 of goal 4 gives 0.75, and progress past the goal is clamped to 1.
		if (_d.goal <= 0)
			return Done(_d) ? 1 : 0;
		return Mathf.Clamp01((float)_d.progress / _d.goal);
	}

	public virtual void SetNextMission()
	{
		// Stays on the last mission once reached, but saves in every case.
		if (missionList != null && curMissionIndex < missionList.Length - 1)
			curMissionIndex++;
		Database.Instance().Save();
	}

	public virtual void UpdateMainMission()
	{
		MissionDetail main = MainMission();
		if (main == null)
			return;
		// Clears only the run's progress and the per-run clear mark; a clear made for good is
		// kept.
		main.progress = 0;
		main.SetClearInLevel(false);
	}

	public virtual void UpdateLevelClear()
	{
		if (curLevel == null || curLevel.missionList == null)
			return;
		bool cleared = false;
		// Only missions cleared in this run and not yet cleared for good get their reward, so a
		// mission is rewarded once. The save happens only if one changed.
		foreach (MissionDetail d in curLevel.missionList)
			if (d.IsClearInLevel() && !d.IsClear())
			{
				d.SetClear(true);
				if (!string.IsNullOrEmpty(d.reward))
					d.GetReward();
				cleared = true;
			}
		if (cleared)
			Database.Instance().Save();
	}

	public virtual string SaveMissionState()
	{
		if (missionStateHash == null)
			missionStateHash = new Hashtable();
		return UniParseJSON.JSONHelper.JsonEncode(missionStateHash);
	}

	public virtual void LoadMissionState(string _state)
	{
		try
		{
			// Undecodable or non-table JSON leaves an empty table, so missionStateHash is never
			// null after loading.
			missionStateHash = UniParseJSON.JSONHelper.JsonDecode(_state) as Hashtable;
		}
		catch (System.Exception e)
		{
			Debug.LogWarning(e.ToString());
			missionStateHash = null;
		}
		if (missionStateHash == null)
			missionStateHash = new Hashtable();
	}

	public virtual void OnGameStart()
	{
		inGame = true;
		runTime = 0;
		crashCount = 0;
		cannonFired = false;
		noShootDistance = 0;
		failed.Clear();
		foreach (MissionDetail d in GetCurMissions())
		{
			// Each run starts the missions from zero. Counts do not carry over between runs.
			d.progress = 0;
			d.SetClearInLevel(false);
		}
	}

	public virtual void onGameEnd()
	{
		// A second call after the run has ended does nothing. The last stats are taken before
		// inGame turns false, since Count ignores events once it is false.
		if (!inGame)
			return;
		UpdateRunStats();
		inGame = false;
		Database.Instance().Save();
	}

	public virtual void Update()
	{
		if (!inGame)
			return;
		runTime += TimerController.deltaTime;
		UpdateRunStats();
	}

	void UpdateRunStats()
	{
		ScoreManager sm = ScoreManager.Instance();
		PlayerController player = PlayerController.Instance();
		// noShootDistance follows the distance only until the first cannon shot, and then stays
		// frozen at that value.
		if (!cannonFired)
			noShootDistance = sm.GetDistance();
		foreach (MissionDetail d in GetCurMissions())
		{
			// These missions take a measured total each frame rather than a count of events.
			// SetValue keeps the highest value seen.
			if (d.type == EMissionType.EarnCoins) SetValue(d, sm.GetTotalCoins());
			else if (d.type == EMissionType.FlyDistance) SetValue(d, (int)sm.GetDistance());
			else if (d.type == EMissionType.FlyTime) SetValue(d, (int)runTime);
			else if (d.type == EMissionType.FlyDistanceNoShooting) SetValue(d, (int)noShootDistance);
			else if (d.type == EMissionType.TotalComboCount) SetValue(d, sm.totalCombo);
			else if (d.type == EMissionType.ComboChain) SetValue(d, sm.maxChain);
			else if (d.type == EMissionType.GameoverContinue && player != null) SetValue(d, player.continueCount);
		}
	}

	bool Done(MissionDetail _d)
	{
		// A mission cleared in this run or for good is finished, and later reports leave it
		// untouched.
		return _d.IsClear() || _d.IsClearInLevel();
	}

	void Complete(MissionDetail _d)
	{
		if (Done(_d))
			return;
		// Progress is raised to the goal so GetProgress shows 1 even for missions cleared without
		// counting up. The main mission is cleared for good and rewarded at once, while level
		// missions wait for UpdateLevelClear.
		_d.progress = Mathf.Max(_d.progress, _d.goal);
		_d.SetClearInLevel(true);
		if (_d == MainMission())
		{
			_d.SetClear(true);
			if (!string.IsNullOrEmpty(_d.reward))
				_d.GetReward();
		}
	}

	void SetValue(MissionDetail _d, int _value)
	{
		if (Done(_d))
			return;
		// Progress only rises. For example, with a goal of 500 a value of 520 sets progress to 520
		// and completes the mission, and a later value of 300 changes nothing.
		if (_value > _d.progress)
			_d.progress = _value;
		if (_d.progress >= _d.goal)
			Complete(_d);
	}

	void Count(EMissionType _type, System.Predicate<MissionDetail> _match)
	{
		if (!inGame && _type != EMissionType.NewShip)
			return;	// a run's counts end with it; a ship is bought at the base
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == _type && (_match == null || _match(d)))
				SetValue(d, d.progress + 1);
	}

	void Fail(EMissionType _type, System.Predicate<MissionDetail> _match)
	{
		// A failed mission is listed once however often its forbidden event happens.
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == _type && (_match == null || _match(d)) && !failed.Contains(d))
				failed.Add(d);
	}

	void Unfail(EMissionType _type)
	{
		// Removes every failed mission of that type.
		failed.RemoveAll(d => d.type == _type);
	}

	static bool IsEnemy(MissionDetail _d, EnemyType _type)
	{
		// All or None in the mission matches any enemy. EnemyBossAll matches every enemy type
		// whose name contains "Boss".
		return _d.enemyType == _type || _d.enemyType == EnemyType.All || _d.enemyType == EnemyType.None
			|| (_d.enemyType == EnemyType.EnemyBossAll && _type.ToString().Contains("Boss"));
	}

	public virtual void ReportEnemyKilled(EnemyType _type)
	{
		Count(EMissionType.KillEnemies, d => IsEnemy(d, _type));
	}

	public virtual void ReportEnemyFrozenKilled(EnemyType _type)
	{
		Count(EMissionType.FrozenKillEnemies, d => IsEnemy(d, _type));
	}

	public virtual void ReportEnemyKilledWithWeapon(EnemyType _type, WeaponType _weapon)
	{
		Count(EMissionType.KillEnemiesWithWeapon, d => IsEnemy(d, _type) && (d.weapon == _weapon || d.weapon == WeaponType.None));
	}

	public virtual void ReportFreezeEnemy(EnemyType _type)
	{
		Count(EMissionType.FreezeEnemy, d => IsEnemy(d, _type));
	}

	// an enemy crashed into the ship: counts crashes, and hits the ship survived; LessEnemyCrash fails at goal crashes
	public virtual void ReportEnemyCollision(EnemyType _type)
	{
		Count(EMissionType.CrashEnemies, d => IsEnemy(d, _type));
		PlayerController player = PlayerController.Instance();
		// SurviveShipHit counts a hit only while the ship is still alive after it.
		if (player != null && player.ent != null && player.ent.alive)
			Count(EMissionType.SurviveShipHit, null);
		crashCount++;
		// With a goal of 3, the third crash fails LessEnemyCrash.
		Fail(EMissionType.LessEnemyCrash, d => crashCount >= d.goal);
	}

	public virtual void ReportEnemyRun()
	{
		Fail(EMissionType.AllKill, null);
	}

	public virtual void ReportCannonFired()
	{
		Count(EMissionType.CannonFired, null);
		Fail(EMissionType.NoCannonFired, null);
		// Setting this freezes noShootDistance at the distance reached before the shot.
		cannonFired = true;
	}

	public virtual void ReportCatDie()
	{
		Fail(EMissionType.NoCatDie, null);
	}

	public virtual void ReportCatUsed()
	{
		Count(EMissionType.UseCats, null);
	}

	public virtual void ReportCatDiscarded()
	{
		Count(EMissionType.DiscardCats, null);
	}

	public virtual void ReportExchangeCat()
	{
		Count(EMissionType.ExchangeCat, null);
	}

	public virtual void ReportShipSkill(ShipSkillType _skill)
	{
		// A mission with no skill set counts every skill.
		Count(EMissionType.UseItem, d => d.shipSkill == _skill || d.shipSkill == ShipSkillType.None);
	}

	public virtual void ReportNewShip()
	{
		Count(EMissionType.NewShip, null);
	}

	// number of cats the player owns
	public virtual void ReportNewCat()
	{
		// Counts the weapons in Bought state and sets the NewCat progress to that total, not to
		// one more.
		int owned = 0;
		foreach (Weapon w in WeaponManager.Instance().weapons)
			if (w != null && w.itemState == ItemState.Bought)
				owned++;
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == EMissionType.NewCat)
				SetValue(d, owned);
	}

	public virtual void ReportShipLevel()
	{
		int level = GameManager.Instance().GetCurShipLevel();
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == EMissionType.ShipLevel)
				SetValue(d, level);
	}

	// level of the mission's cat in the team, or of the team's best cat
	public virtual void ReportCatsLevel()
	{
		GameManager gm = GameManager.Instance();
		int best = 0;
		// catConfig values are converted to int, and the highest one is the team's best cat level.
		foreach (DictionaryEntry e in gm.catConfig)
			best = Mathf.Max(best, System.Convert.ToInt32(e.Value));
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == EMissionType.CatsLevel)
				SetValue(d, d.weapon == WeaponType.None ? best : gm.HasCat(d.weapon) ? gm.GetCatLevel(d.weapon) : 0);
	}

	public virtual void ReportNotUseWeapon()
	{
		// NotUseWeapon fails when the forbidden cat is in the team. UseSpecificCat fails when the
		// required cat is missing.
		Fail(EMissionType.NotUseWeapon, d => GameManager.Instance().HasCat(d.weapon));
	}

	public virtual void ReportSpecificCat()
	{
		Fail(EMissionType.UseSpecificCat, d => !GameManager.Instance().HasCat(d.weapon));
	}

	public virtual void ReportSpecificShip()
	{
		Fail(EMissionType.UseSpecificShip, d => GameManager.Instance().GetCurShipID() != d.shipID);
	}

	public virtual void InitLessEnemyCrash()
	{
		// Starts the crash count again, along with lifting the failure.
		crashCount = 0;
		Unfail(EMissionType.LessEnemyCrash);
	}

	public virtual void InitEnemyRun()
	{
		Unfail(EMissionType.AllKill);
	}

	public virtual void InitNoFireCanon()
	{
		Unfail(EMissionType.NoCannonFired);
	}

	public virtual void InitNoCatDie()
	{
		Unfail(EMissionType.NoCatDie);
	}

	public virtual void ReportFinishLevel()
	{
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == EMissionType.FinishLevel)
				Complete(d);
	}

	public virtual void ReportFinishLevelHealthPercentLeft(float _percent)
	{
		// The fraction is turned into a whole percent by truncating, so 0.456 becomes 45.
		foreach (MissionDetail d in GetCurMissions())
			if (d.type == EMissionType.HPPercentLeft)
				SetValue(d, (int)(_percent * 100));
	}

	// at the level's end: the missions that held through the run (nothing they forbid happened) are cleared
	public virtual void CheckMissionFinished()
	{
		// Stats are updated first, so missions measured in the final frame are cleared before the
		// end-of-level checks.
		UpdateRunStats();
		foreach (MissionDetail d in GetCurMissions())
		{
			switch (d.type)
			{
			case EMissionType.NoCatDie:
			case EMissionType.NoCannonFired:
			case EMissionType.NotUseWeapon:
			case EMissionType.UseSpecificCat:
			case EMissionType.UseSpecificShip:
			case EMissionType.AllKill:
			case EMissionType.LessEnemyCrash:
				if (!failed.Contains(d))
					Complete(d);
				break;
			case EMissionType.FinishLevelInTime:
				// runTime is in seconds of game time, so a goal of 120 requires finishing within
				// two minutes.
				if (runTime <= d.goal)
					Complete(d);
				break;
			}
		}
	}
}
