/*
 * Holds one ship's configuration and progress and derives its stats from its level. The level is
 * kept as a string and parsed on each read. The maximum level equals the number of levelupCost
 * entries, and any level at or past it gets a zero cost or a zero stat bonus. HP, damage and
 * capacity add per-level bonuses from levelupShip to base values, and the sub-ship queries match
 * catsAndSubShips against the crew in team.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShipData {
	public int id;
	public string name;
	public GameObject prefab;
	
	public ItemState itemState;
	
	public float speed;
	public int coins;
	public int fish;
	public int cats;
	public int slots;
	public float coldDown;
	public string level;
	
	public CatTeam team;
	
	public string description;
	
	public LevelupCost[] levelupCost;
	public LevelupShip[] levelupShip;
	
	public int levelHP;
	public int levelMaxHP;
	public int HP;
	public int levelDamage;
	public int levelMaxDamage;
	public int levelCapacity;
	public int levelMaxCapacity;
	
	public int requireLevel;
	
	public int previewIndex;
	
	public bool newGet;
	
	public int useTimes;
	
	public CatAndSubShip[] catsAndSubShips;
	
	/// <summary>
	/// Picks from Database's shared preview list by previewIndex.
	/// </summary>
	public virtual GameObject GetPreview(){
		GameObject r = Database.Instance().shipPreview[previewIndex];
		return (GameObject)(r);
	}
	
	public virtual void AddUseTimes(){
		useTimes += 1;
	}
	
	/// <summary>
	/// Arrays are assigned, not copied, so this ship shares them with the config object.
	/// </summary>
	public virtual void LoadConfig(ShipConfigData _shipData){
		coins = _shipData.coins;
		fish = _shipData.fish;
		cats = _shipData.cats;
		slots = _shipData.slots;
		coldDown = _shipData.coldDown;
		levelupCost = _shipData.levelupCost;
		
		levelupShip = _shipData.levelupShip;
		
		requireLevel = _shipData.requireLevel;
		
		levelHP = _shipData.levelHP;
		levelMaxHP = _shipData.levelMaxHP;
		levelDamage = _shipData.levelDamage;
		levelMaxDamage = _shipData.levelMaxDamage;
		levelCapacity = _shipData.levelCapacity;
		levelMaxCapacity = _shipData.levelMaxCapacity;
	}
	public virtual void SetLevel(int _level){
		level = _level.ToString();
	}
	
	/// <summary>
	/// Throws if level is null or not numeric; SetLevel always stores a decimal integer string.
	/// </summary>
	public virtual int GetLevel(){
		return int.Parse(level);
	}
	
	public virtual int GetMaxLevel(){
		return levelupCost.Length;
	}
	
	public virtual LevelupCost GetLevelupCost(){
		LevelupCost r = GetLevelupCost(GetLevel());
		return (LevelupCost)(r);
	}
	
	/// <summary>
	/// Returns a zero cost at or beyond the max level, so a fully upgraded ship can still be asked
	/// for its next cost.
	/// </summary>
	public virtual LevelupCost GetLevelupCost( int _level  ){
		if (_level >= GetMaxLevel())
		{
			LevelupCost lc = new LevelupCost();
			lc.coins = 0;
			lc.fish = 0;
			lc.blueprint = 0;
			return (LevelupCost)(lc);
		}
		else
		{
			return (LevelupCost)(levelupCost[_level]);
		}
	}
	/// <returns>available lvelup times</returns>
	public virtual int GetAvailableLevelUpTimes()
	{
		// Adds up costs from the current level onward and stops at the first running total that
		// exceeds the player's coins or fish or this ship's blueprint count. Example: at level 1
		// with max 3, costs of 100 and 200 coins, and 250 coins held, the total of 100 fits but
		// 300 does not, so it returns 2 - 1 = 1.
		if (GetLevel() >= GetMaxLevel())
		{
			return 0;
		}
		int i;
		i = GetLevel();
		LevelupCost lc = new LevelupCost();
		lc.coins = 0;
		lc.fish = 0;
		lc.blueprint = 0;
		
		do
		{
			lc.coins += GetLevelupCost(i).coins;
			lc.fish += GetLevelupCost(i).fish;
			lc.blueprint += GetLevelupCost(i).blueprint;
			if (lc.coins > Database.Instance().player.GetCoins() ||
				lc.fish > Database.Instance().player.GetFish() ||
					lc.blueprint > Database.Instance().GetBlueprintData(id).item.num)
			{
				return i - GetLevel();
			}
			i++;
		}while(i < GetMaxLevel());
		return GetMaxLevel() - GetLevel();
	}
	
	public virtual void Levelup(){
		int level;
		level = GetLevel();
		level++;
		// prevent over stage
		if (level > GetMaxLevel()) level = GetMaxLevel();
		SetLevel(level);
	}
	
	public virtual void LevelupMax()
	{
		SetLevel(GetMaxLevel());
	}
	
	public virtual int GetHPByLevel( int _level  ){
		int hp;
		int i;
		i = default(int);
		hp = levelHP;
		// Sums the bonuses for levels 0 to _level-1; example: a base of 100 with bonuses 10 and 20
		// gives 130 at level 2.
		for(i=0; i<_level;i+=1){
			hp += GetLevelupShip(i).levelHP;
		}
		
		
		return hp;
	}
	
	public virtual int GetDamageByLevel( int _level  ){
		int dm;
		int i;
		i = default(int);
		dm = levelDamage;
		for(i=0; i<_level;i+=1){
			dm += GetLevelupShip(i).levelDamage;
		}
		return dm;
	}
	public virtual int GetDamage(){
		return GetDamageByLevel(GetLevel());
	}
	
	public virtual int GetHP(){
		return GetHPByLevel(GetLevel());
	}
	
	public virtual int GetCapacity(){
		int cp;
		int i;
		i = default(int);
		cp = levelCapacity;
		for(i=0; i<GetLevel();i+=1){
			cp += GetLevelupShip(i).levelCapacity;
		}
		
		return cp;
	}
	
	
	public virtual LevelupShip GetLevelupShip(){
		LevelupShip r = GetLevelupShip(GetLevel());
		return (LevelupShip)(r);
	}
	
	public virtual LevelupShip GetLevelupShip( int _level  ){
		if (_level >= GetMaxLevel())
		{
			LevelupShip lc = new LevelupShip();
			lc.levelHP = 0;
			lc.levelDamage = 0;
			lc.levelCapacity = 0;
			return (LevelupShip)(lc);
		}
		else
		{
			return (LevelupShip)(levelupShip[_level]);
		}
	}
	
	/// <summary>
	/// Counts pairs of the given type whose cat appears in team.weapons, once per matching team
	/// slot, so a cat listed twice in the team counts twice.
	/// </summary>
	public virtual int GetSubShipNum( SubshipType _subShipType  ){
		int i;
		int j;
		int count ;
		count = 0;
		for(i=0; i<catsAndSubShips.Length; i+=1){
			if (catsAndSubShips[i].subShip == _subShipType) {
				for(j=0; j<team.weapons.Length; j+=1){
					if (catsAndSubShips[i].cat == team.weapons[j]){
						count += 1;
					}
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Counts the pairs of this sub-ship type regardless of the team.
	/// </summary>
	public virtual int GetTotalSubShipNum( SubshipType _subShipType  ){
		int i;
		int count;
		count = 0;
		for(i=0; i<catsAndSubShips.Length; i+=1){
			if (catsAndSubShips[i].subShip == _subShipType) {
				count += 1;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Returns true when any pair names this weapon as its cat; the team loop only gates the check,
	/// so an empty team.weapons gives false.
	/// </summary>
	public virtual bool CatInSubship( WeaponType _weapon  ){
		int i;
		int j;
		for(i=0; i<catsAndSubShips.Length; i+=1){
			for(j=0; j<team.weapons.Length; j+=1){
				if (catsAndSubShips[i].cat == _weapon){
					return true;
				}
			}
		}
		return false;
	}
}
