/*
 * Holds per-level cat data (dps, upgrade cost, evolve flag) and the Weapon record that owns a
 * levelup table, a level stored as text, and a mood value. Level-based lookups parse `level` and
 * index `levelup` with it, and GetAvailableLevelUpTimes checks running upgrade costs against the
 * player's coins and fish in Database. CatConfigData copies type, levelup and weight out of a
 * Weapon, and LoadConfig writes back only levelup and weight. Mood is derived from moodPoint with
 * thresholds at 0.25 and 0.75.
 */
using UnityEngine;

[System.Serializable]
public class CatLevelup
{
		public float					dps; 
		public LevelupCost		levelupCost;
		public bool 					evolve = false;
}

[System.Serializable]
public class CatConfigData
{
		public WeaponType	type;
		public CatLevelup[] levelup;
		public int 					weight;
		
    public CatConfigData()
    {

		}

		/// <summary>
		/// The levelup array is shared by reference, so editing entries through the config also
		/// edits the weapon's table.
		/// </summary>
		public CatConfigData(Weapon _weapon)
		{
			type = _weapon.type;
			levelup = _weapon.levelup;
			weight = _weapon.weight;
		}
}

[System.Serializable]
public class Weapon 
{
		public string				name;
        public int index;
		public GameObject	prefab;
		public WeaponType	type;

		public ItemState			itemState;
		/// <summary>
		/// Kept as a string; GetLevel parses it on every call, so any non-numeric value makes
		/// int.Parse throw.
		/// </summary>
		public string					level;
		public int						newGet =  0;
		
		public int						mood;                                                     // 心情
		public float					moodPoint;                                             	// 心情指數
		public CatLevelup[] levelup;
		public CatFood				favourite;																							// 猫粮偏好
		public int						weight;                                          	// 權重
		public int						useTimes = 0;																						// 出戰次數
		
		public GameObject[] costume;

				
		public virtual void AddUseTimes()
		{
				useTimes ++;
		}
		
		public virtual void ResetRank()
		{
		}
		
		public virtual void SwtichCostume(int _costumeIndex)
		{
				prefab = costume[_costumeIndex];
		}
		
		public virtual void LoadConfig(CatConfigData _cfg)
		{
				levelup = _cfg.levelup;
				weight = _cfg.weight;
		}
		
		public virtual LevelupCost GetLevelupCost()
		{
				return levelup[GetLevel()].levelupCost;
		}
		
		/// <summary>
		/// At or past the last table index there is no further upgrade, so a zero coin and fish
		/// cost is returned instead of indexing the table.
		/// </summary>
		public virtual LevelupCost GetLevelupCost(int _level)
		{
				if(_level >= GetMaxLevel())
				{
						LevelupCost result = new LevelupCost();
						result.coins = 0;
						result.fish = 0;
						return result;
				}
						
				else
						return levelup[_level].levelupCost;
		}		
		
		/// <summary>
		/// Sums costs from the current level upward and stops at the first level the player cannot
		/// afford. With level 1, max 3, costs of 100 then 200 coins and 250 coins held: i=1 gives a
		/// total of 100, which is affordable; i=2 gives 300, which is too much, so it returns
		/// 2-1=1.
		/// </summary>
		public virtual int GetAvailableLevelUpTimes()
		{
				if(GetLevel() >= GetMaxLevel())
				{
						return 0;
				}
				
				int i = GetLevel();
				LevelupCost totalCost = new LevelupCost();
				totalCost.coins = 0;
				totalCost.fish = 0;
				for(; i < GetMaxLevel(); i ++)
				{
								totalCost.coins += GetLevelupCost(i).coins;
								totalCost.fish += GetLevelupCost(i).fish;
								if(totalCost.coins > Database.Instance().player.GetCoins() || totalCost.fish > Database.Instance().player.GetFish())
								{
										Debug.Log("i - GetLevel" + GetLevel());
										//到達可以升級的上限
										return i - GetLevel();
								}
								
				}
				return GetMaxLevel() - GetLevel();
				
		}
		
		public virtual bool GetEvolve()
		{
				return levelup[GetLevel()].evolve;
		}
			
		public virtual void Levelup()
		{
				int i = GetLevel();
						
				i ++;
				// Caps at the manager's catMaxLevel, not at the end of this weapon's levelup
				// table.
				if(i > WeaponManager.Instance().catMaxLevel)
					i = WeaponManager.Instance().catMaxLevel;
					
				SetLevel(i);
		}
		
		public virtual void LevelupMax()
		{
				SetLevel(WeaponManager.Instance().catMaxLevel);
		}		
		
		public virtual void SetLevel(int _level)
		{
				level = _level.ToString();
		}
		
		public virtual int GetLevel()
		{
				return int.Parse(level);
		}
		
		public virtual int GetNextLevel()
		{
				int level = GetLevel() + 1;
				// Clamped to the table bounds, so at max level the next level equals the current
				// one.
				level = Mathf.Clamp(level, 0, levelup.Length - 1);
				return level;
		}
		
		public virtual int GetMaxLevel()
		{
				return levelup.Length - 1;
		}
		
		public virtual bool IsMaxLevel()
		{
				return GetLevel() == GetMaxLevel() ? true : false;
		}		
		
		public virtual exSprite GetAvatar()
		{
				CatController mgr = prefab.GetComponent(typeof(CatController)) as CatController;
				return mgr.avatar;
		}
		
		public virtual GameObject GetPreview()
		{
				CatController mgr = prefab.GetComponent(typeof(CatController)) as CatController;
				return mgr.preview;
		}
		
		public virtual GameObject GetAttakPreview()
		{
				CatController mgr = prefab.GetComponent(typeof(CatController)) as CatController;
				return mgr.attackPreview;
		}
		
		
		/// <summary>
		/// Only the upper end is capped at 1; negative values pass through and map to Bad. For
		/// example, 0.3 gives Normal and 0.8 gives Good.
		/// </summary>
		public virtual void SetMoodPoint(float _moodPoint)
		{
				moodPoint = _moodPoint;
				if(moodPoint > 1)
						moodPoint = 1;

				if(moodPoint < 0.25f)
						mood = (int)MoodType.Bad;
				else if(moodPoint < 0.75f)
						mood = (int)MoodType.Normal;
				else
						mood = (int)MoodType.Good;

		}
				
		/// <summary>
		/// Adds to the current point with the same cap and thresholds as SetMoodPoint.
		/// </summary>
		public virtual void AddMoodPoint(float _moodPoint)
		{
				moodPoint += _moodPoint;
				if(moodPoint > 1)
						moodPoint = 1;

				if(moodPoint < 0.25f)
						mood = (int)MoodType.Bad;
				else if(moodPoint < 0.75f)
						mood = (int)MoodType.Normal;
				else
						mood = (int)MoodType.Good;
		}
		
		/// <summary>
		/// Recomputes mood from moodPoint without writing the `mood` field.
		/// </summary>
		public virtual int GetMood()
		{
				//dynamic mood
				int tempMood = (int)MoodType.Bad;

				if(moodPoint < 0.25f)
						tempMood = (int)MoodType.Bad;
				else if(moodPoint < 0.75f)
						tempMood = (int)MoodType.Normal;
				else
						tempMood = (int)MoodType.Good;
				
				return tempMood;		
		}
}
