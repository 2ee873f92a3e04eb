/*
 * Describes one mission by its enemy type, weapon, ship skill and ship id, plus its progress
 * toward a goal and a reward stored as a JSON string. It has two clear flags. One is a per-level
 * flag held on the object. The other is persistent and kept in MissionManager's missionStateHash
 * under the mission id mid. GetReward decodes the reward and credits the player's fish, coins,
 * experience, stamina and bag items.
 */
using System;
using System.Collections;
using UniParseJSON;

[Serializable]
public class MissionDetail {
	public string mid;
	public EMissionType type;
	public EnemyType enemyType;
	public WeaponType weapon;
	public ShipSkillType shipSkill;
	public int shipID;
	
	public float percent;
	public int goal;
	public int progress;
	public int exp;
	public string reward;
	public bool clear;

	public MissionDetail() {

	}

	/// <summary>
	/// Copies every field one by one, so the new instance's progress and clear flag can change
	/// without touching the source.
	/// </summary>
	public MissionDetail(MissionDetail _detail) {
		mid = _detail.mid;
		type = _detail.type;
		enemyType = _detail.enemyType;
		weapon = _detail.weapon;
		shipSkill = _detail.shipSkill;
		percent = _detail.percent;
		goal = _detail.goal;
		exp = _detail.exp;
		progress = _detail.progress;
		reward = _detail.reward;
		clear = _detail.clear;
		shipID = _detail.shipID;
	}

	/// <summary>
	/// Reads only the per-instance flag; unlike SetClear, it never touches missionStateHash.
	/// </summary>
	public virtual bool IsClearInLevel (){
		return clear;
	}

	public virtual void SetClearInLevel (bool _clear){
		clear = _clear;
	}
	
	public virtual bool IsClear (){
		// False for an empty id or an id missing from the hash; true only when the stored value
		// equals 1.
		return mid != string.Empty && MissionManager.Instance().missionStateHash.ContainsKey(mid) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MissionManager.Instance().missionStateHash[mid], 1);
	}

	public virtual void SetClear (bool _clear){
		// Marking clear stores 1 and reports the mission to analytics twice, once as an event and
		// once as a finished level. Unclearing stores 0 without logging, which makes IsClear
		// return false.
		if (_clear){
			MissionManager.Instance().missionStateHash[mid] = 1;
			Stats.Analytics.LogEvent("MissionClear", "MissionName", mid + ":" + MissionManager.Instance().GetMissionDescriptionInEditor(this));			
			Stats.Analytics.FinishLevel(mid + ":" + MissionManager.Instance().GetMissionDescriptionInEditor(this));
		}
		else
			MissionManager.Instance().missionStateHash[mid] = 0;
	}
	
	public virtual void GetReward (){
		Hashtable readData = null;
		
		if (reward != string.Empty)
		{
			// Every key is optional. For example, {"coins":50,"item":"x","num":2} adds 50 coins
			// and two of item x, and "cookies" is credited as stamina.
			readData = UniParseJSON.JSONHelper.JsonDecode(reward) as Hashtable;
			
			if (readData.ContainsKey("fish"))
				Database.Instance().player.AddFish(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(readData["fish"]));
			if (readData.ContainsKey("coins"))
				Database.Instance().player.AddCoins(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(readData["coins"]));
			if (readData.ContainsKey("exp"))
				Database.Instance().player.AddLevelExp(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(readData["exp"]));
			if (readData.ContainsKey("cookies"))
				Database.Instance().player.AddStamina(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(readData["cookies"]));
			if (readData.ContainsKey("item")){
				// An item with no num key is added once.
				int itemCount = 1;
				if (readData.ContainsKey("num"))
					itemCount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(readData["num"]);
				
				ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData((string)readData["item"]).item, itemCount);
			}
		}
	}
}
