/*
 * Holds the game's shared data tables (ships, items, level experience, bonus records) and the
 * player's data, and routes changes to that data through one scene object. Other code reaches it
 * through the static Instance lookup. Awake caches the profile, weapon, audio and input managers
 * and starts loading saved data. Changes to coins, fish, stamina and level go through wrapper
 * methods that update PlayerData and then refresh the info menu. Many persistent changes end with
 * Save, which forwards to ProfileManager. It also captures screenshots, sets audio options and
 * answers item, ship and stage lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class Database : MonoBehaviour
{

 	/// <summary>
 	/// Cached singleton, set on the first Instance call and reused afterwards.
 	/// </summary>
 	[NonSerialized] private static Database instance;
	
 	public ShipData[] ships;
	
	public int[] tutorials;

	public PlayerData player;
	
	private ProfileManager pm;

	private WeaponManager wm;
	private AudioManager am;
	private InputManager im;

	public int[] levelExp;
	public LevelBonus[] levelBonus;

	public ShipSkillData[] shipSkills;

	public ItemData[] itemInfos;

	public exSprite ui_Fish;
	public exSprite ui_Coins;
	public exSprite ui_Stamina;
	
	public exSprite pic_Fish;
	public exSprite pic_Coins;

	public int day;
	
	public Texture2D screenShot;
	public GameObject boomCoins;
		
	public UpdateBonusRecord[] bonusRecords;
	
	public exSpriteBorder blueBorder;
	public exSpriteBorder greenBorder;
	public exSpriteBorder orangeBorder;
	public exSpriteBorder redBorder;
	public exSpriteBorder purpleBorder;
	public exSpriteBorder grayBorder;

	public bool  screenShotOn;

	/// <summary>
	/// Fish granted on every level gained; GetLevelBonus reads it.
	/// </summary>
	public int levelupFish = 0;
	
	//Game right preview
	public GameObject[] shipPreview;
	public GameObject[] subshipPrefab;
	public UpgradeItem[] upgradeList;
	/// <summary>
	/// Holds one bool per upgrade level, marked serializable so the public upgradeList array can be
	/// edited in the Inspector.
	/// </summary>
	[Serializable] public class UpgradeItem { public bool[] itemLevel; }

	/// <summary>
	/// Bonus record chosen by CheckUpdateBonus and paid out later by GetReward when the player
	/// confirms the message.
	/// </summary>
	private UpdateBonusRecord tmpBonus;
	
	/// <summary>
	/// Searches the scene only while no instance is cached, and returns null if the scene has none.
	/// </summary>
	public static Database Instance()
	{
        if (instance == null)	
			instance = FindObjectOfType(typeof(Database)) as Database;
        
        return instance;			
	}	
	
	/// <summary>
	/// Linear search by id that returns the first match, or null when nothing matches.
	/// </summary>
	public virtual ItemData GetItemData(string _id)
	{
		for(int i = 0; i < itemInfos.Length; i++)
			if(itemInfos[i].id == _id)
				return itemInfos[i];
				
		return null;
	}
	
	/// <summary>
	/// Returns the first Blueprint item whose shipID matches, or null.
	/// </summary>
	public virtual ItemData GetBlueprintData(int _shipID)
	{
		for(int i = 0; i < itemInfos.Length; i++)
			if(itemInfos[i].item.type == ItemType.Blueprint && itemInfos[i].item.shipID == _shipID)
				return itemInfos[i];
				
		return null;
	}
	
	public virtual ItemData GetCatFossilData(WeaponType _type)
	{
		for(int i = 0; i < itemInfos.Length; i++)
			if(itemInfos[i].item.type == ItemType.Fossil && itemInfos[i].item.catType == _type)
				return itemInfos[i];
				
		return null;
	}


    	/// <summary>
    	/// Waits _delay seconds, then starts the capture coroutine below, which also waits for the
    	/// end of that frame.
    	/// </summary>
    	public virtual System.Collections.IEnumerator TakeScreenShot(float _delay)
    	{
        	yield return new WaitForSeconds(_delay);
        	StartCoroutine(TakeScreenShot());
    	}


    	public virtual void DestroyShotScreen()
    	{
        		if (screenShot != null)
        		{
            			Destroy(screenShot);
            			screenShot = null;
       	 		}
    	}
    	
    	/// <summary>
    	/// Waiting for the end of the frame lets ReadPixels copy the fully rendered image from the
    	/// screen.
    	/// </summary>
    	public virtual IEnumerator TakeScreenShot()
    	{
        	yield return new WaitForEndOfFrame();
		// Nothing is captured unless screenShotOn is set. Start clears it, so capture stays off
		// until other code turns it on.
		if (screenShotOn == true)
		{
	        // Frees the previous texture before replacing it, so repeated captures keep only one.
	        if (screenShot != null)
        	    Destroy(screenShot);

        	int width = Screen.width;
        	int height = Screen.height;
        	// Full-screen RGB texture without mipmaps. Apply uploads the read pixels so the
        	// texture can be drawn.
        	screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        	screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        	screenShot.filterMode = FilterMode.Bilinear;
        	screenShot.Apply();
        }
    	}

    	public virtual Texture2D GetScreenShot()
       	{
       		 return screenShot;
      	 }

	/// <summary>
	/// Manager references are cached before Load because Load uses the profile manager.
	/// </summary>
	public virtual void Awake()
	{
		pm = ProfileManager.Instance ();
		wm = WeaponManager.Instance ();
		am = AudioManager.Instance ();
		im = InputManager.Instance ();
		
		Load ();
	}

	public virtual void Start()
	{
		screenShotOn = false;
	}

	/// <summary>
	/// Callback for the update-bonus message, and it does nothing if no record was chosen.
	/// Otherwise it pays the chosen record's fish and stamina, saves, and plays the upgrade sound.
	/// </summary>
	public virtual void GetReward()
	{
		if (tmpBonus != null)
		{
			AddFish (tmpBonus.fish);
			AddStamina (tmpBonus.stamina);
			
			Instance ().Save ();
			am.PlaySound (am.upgradeClip);
		}
	}

	
	/// <summary>
	/// Finds the first unchecked record. If the player has played at least once, it stores that
	/// record in tmpBonus and shows an OK message whose button calls GetReward. The record is then
	/// marked checked, and the second loop marks every remaining record too. So at most one record
	/// is ever offered, and a first-time player gets none. Example: three unchecked records with
	/// playTimes 2 offer only the first, and then all three are checked.
	/// </summary>
	public virtual void CheckUpdateBonus()
	{
		int i = 0;
		for(i = 0; i < bonusRecords.Length; i++)
		{
			if(!bonusRecords[i].@checked)
			{
				if(player.playTimes > 0)
				{
					tmpBonus = bonusRecords[i];
					string message = string.Format(Language.Get("UpdateBonusMessage","Menu"),tmpBonus.fish, tmpBonus.stamina);
					MessageManager.Instance().AddOKMessage(Language.Get("Message","Menu"),message, new CallableAction(GetReward));
				}
				Instance ().Save ();
				bonusRecords[i].@checked = true;
				break;
			}
		}
		//Mark all record has been used
		for(i = 0; i < bonusRecords.Length; i++)
		{
			if(!bonusRecords[i].@checked)
				bonusRecords[i].@checked = true;
		}
	}

	public virtual void SetPlayerLevel(int _level)
	{
		player.SetLevel (_level);
		MenuSystem.Instance().infoMenu.UpdateLevelText();
	}

	/// <summary>
	/// PlayerData stores a zero-based level and this returns it one-based, so a stored 0 reads as
	/// level 1.
	/// </summary>
	public virtual int GetPlayerLevel()
	{
		return player.GetLevel() + 1;
	}

	/// <summary>
	/// levelExp has one entry per level, so the max level equals its length.
	/// </summary>
	public virtual int GetPlayerMaxLevel()
	{
		return levelExp.Length;
	}

	public virtual float GetPlayerLevelProgress()
	{
		return GetLevelProgress(player.GetLevelExp(), GetPlayerLevel());
	}

	public virtual int GetCurLevelExp()
	{
		return GetLevelExpByLevel(GetPlayerLevel());
	}

	/// <summary>
	/// _level is one-based and must lie between 1 and levelExp.Length, or the array index throws.
	/// </summary>
	public virtual int GetLevelExpByLevel(int _level)
	{
		return levelExp [_level - 1];
	}

	/// <summary>
	/// Adds experience and applies every level-up it pays for. It stops at once if the player is
	/// already at the max level.
	/// </summary>
	public virtual void AddLevelExp(int _exp)
	{
		if(GetPlayerLevel() >= GetPlayerMaxLevel())
			return;

		int addLevel = 0;
		int exp = player.GetLevelExp () + _exp;

		// GetLevelProgress clamps to 1, so this holds while the carried exp reaches the
		// requirement of the level being checked. Example with levelExp {100, 200, 300}, level 1,
		// 50 exp, adding 300: the 350 total pays level 1 (250 left), then level 2 (50 left). Then
		// 50/300 stops the loop, so the player ends at level 3 with 50 exp and two bonuses.
		while (GetLevelProgress (exp, GetPlayerLevel() + addLevel) >= 1) 
		{
			
			exp -= GetLevelExpByLevel(GetPlayerLevel() + addLevel);
			addLevel++;

			// Passing the top level sets the last level with zero exp. It returns without paying
			// that step's bonus or refreshing the level text.
			if(GetPlayerLevel() + addLevel > GetPlayerMaxLevel())
			{

				player.SetLevel (GetPlayerMaxLevel() - 1);
				player.SetLevelExp(0);
				return;
			}
			else
				GetLevelBonus(GetPlayerLevel() + addLevel);
			
			// Each level gained pays the bonus and refills stamina.
			LevelBonus bonus = GetLevelBonus(GetPlayerLevel() + addLevel);
			player.AddCoins(bonus.coins);
			player.AddFish(bonus.fish);
			StaminaManager.Instance().FullStamina();

		}
		// Leftover exp and the level count are written only after the loop.
		player.SetLevelExp (exp);
		player.AddLevel (addLevel);

		MenuSystem.Instance().infoMenu.UpdateLevelText();

	}

	/// <summary>
	/// The result does not depend on _level: it is always 0 coins, levelupFish fish and 1 stamina.
	/// </summary>
	public virtual LevelBonus GetLevelBonus(int _level)
	{
		LevelBonus lb = new LevelBonus ();
		
		lb.coins = 0;
		lb.fish = levelupFish;
		lb.stamina = 1;
		return lb;
	}
	
	/// <summary>
	/// Returns the fraction of the level's requirement, clamped to 0..1, and a requirement of 0 or
	/// less yields 0. Example: 150 exp against a 200 requirement gives 0.75.
	/// </summary>
	public virtual float GetLevelProgress(int _exp, int _level)
	{
		if(GetLevelExpByLevel(_level) > 0)
		{
			float val = (_exp * 1.0f / GetLevelExpByLevel(_level));
			val = Mathf.Clamp01(val);
			return val; 
		}
		return 0;
	}
	
	public virtual CatTeam GetCurTeam()
	{
		return GetCurShip().team;
	}
	
	public virtual ShipData GetCurShip()
	{
		return GetShipByID (player.curShip);
	}
	
	public virtual ShipData GetShipByID(int _id)
	{
		for (int i = 0; i < ships.Length; i++)
		{
			if(ships [i].id == _id)
			{
				return ships[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns a new array one element longer with _id appended, leaving the input array unchanged.
	/// </summary>
	public virtual int[] Add(int[] _array, int _id) 
	{
		int[] newArray = new int[_array.Length + 1];
		
		for (int i = 0; i < _array.Length; i++)		
			newArray [i] = _array [i];
		
		newArray [newArray.Length - 1] = _id;
		
		return newArray;
	}
	
	public virtual void SaveOption()
	{
		pm.SaveOption ();
	}
	
	public virtual void LoadOption()
	{
		pm.LoadOption ();
		am.bgm.volume = am.bgmVol;
	}
	
	public virtual void Save()
	{
		ProfileManager.Instance().SaveData();
	}
	
	/// <summary>
	/// Rerolls the cats' mood once per day, comparing only the day-of-month number. The stored day
	/// defaults to -1, so the first run always rerolls. A reroll also resets the PushTimes count
	/// and saves.
	/// </summary>
	public virtual void UpdateCatsMood()
	{		
		day = PlayerPrefs.GetInt ("MoodDay", -1);
		int curDay = DateTime.Now.Day;

		if(day != curDay)
		{
			day = curDay;
			wm.RandomMood();

			PlayerPrefs.SetInt("MoodDay", curDay);
			PlayerPrefs.SetInt("PushTimes", 0);
			Save();
		}
	}

	
	/// <summary>
	/// Options load immediately, but profile data loads in a coroutine, so it may not be ready when
	/// Awake returns.
	/// </summary>
	public virtual void Load()
	{

		pm.LoadOption ();
		StartCoroutine(pm.LoadData());
	}
	
	#region Level
	public virtual Level GetCurStage()
	{
		return EnemyManager.Instance().levels[player.curStage];
	}

	public virtual Level GetStage(int _stage)
	{
		return EnemyManager.Instance().levels[_stage];
	}

	/// <summary>
	/// Both step methods clamp the stage to the range of EnemyManager levels, so stepping past
	/// either end stays on the end stage.
	/// </summary>
	public virtual void GetPrvStage()
	{
		player.curStage = player.curStage - 1;
		player.curStage = Mathf.Clamp(player.curStage, 0, EnemyManager.Instance().levels.Length - 1);
	}

	public virtual void GetNextStage()
	{
		player.curStage = player.curStage + 1;
		player.curStage = Mathf.Clamp(player.curStage, 0, EnemyManager.Instance().levels.Length - 1);
	}

	public virtual int GetCurStageIndex()
	{
		return player.curStage;
	}

	public virtual string GetCurStageName()
	{
		return EnemyManager.Instance().levels[player.curStage].name;
	}

	/// <summary>
	/// Unlike the step methods, this does not clamp, so an out-of-range stage makes the stage
	/// getters throw.
	/// </summary>
	public virtual void SetCurStage(int _stage)
	{
		player.curStage = _stage;
		MenuSystem.Instance().readyMenu.mapPreview.UpdatePreview();
	}
	

	#endregion

	

	#region Player
	public virtual void AddCoins(int _coins)
	{
		player.AddCoins (_coins);
		MenuSystem.Instance().infoMenu.UpdateCoinsText();
	}
	
	public virtual void AddFish(int _fish)
	{
		player.AddFish (_fish);
		MenuSystem.Instance().infoMenu.UpdateFishText();
	}
	
	/// <summary>
	/// Plays the gain animation for positive amounts, the loss animation for negative ones, and
	/// neither for zero.
	/// </summary>
	public virtual void AddStamina(int _stamina)
	{
		player.AddStamina (_stamina);
		MenuSystem.Instance().infoMenu.UpdateStaminaText();

		if (_stamina > 0)
			MenuSystem.Instance().infoMenu.AddStamina();
		else if (_stamina < 0)
			MenuSystem.Instance().infoMenu.ReduceStamina();
	}

	public virtual void SetStamina(int _stamina)
	{
		player.SetStamina(_stamina);
		MenuSystem.Instance().infoMenu.UpdateStaminaText();
		MenuSystem.Instance().infoMenu.AddStamina();
	}
	#endregion

	#region Flag
	/// <summary>
	/// True if any ship still carries the newGet flag that ShipUnlock sets.
	/// </summary>
	public virtual bool CheckNewShip()
	{
		for (int i = 0; i < ships.Length; i++)
			if (ships [i].newGet == true)
				return true;
		
		return false;
	}
	
	/// <summary>
	/// True if any stage's StageState preference equals 1; missing keys count as 0.
	/// </summary>
	public virtual bool CheckNewLevel()
	{
		for (int i = 0; i < EnemyManager.Instance().levels.Length; i++)
		{
			int a = PlayerPrefs.GetInt ("StageState" + i, 0);
			if(a == 1)
				return true;
		}
		return false;
	}
	
	#endregion
	
	#region Mute
	/// <summary>
	/// Disabling the sources silences them without touching the stored volumes.
	/// </summary>
	public virtual void MuteOn()
	{
		AudioManager.Instance().audio.enabled = false;
		AudioManager.Instance().bgm.enabled = false;
	}
	
	public virtual void MuteOff()
	{
		AudioManager.Instance().audio.enabled = true;
		AudioManager.Instance().bgm.enabled = true;
	}
	
	/// <summary>
	/// Turning music on or off sets the stored volume, applies it to the music source and saves the
	/// options.
	/// </summary>
	public virtual void BgmOn()
	{
		AudioManager.Instance().bgmVol = 0.3f;		
		Database.Instance().SaveOption();
		AudioManager.Instance().bgm.volume = AudioManager.Instance().bgmVol;
		SaveOption();
	}
	
	public virtual void BgmOff()
	{
		AudioManager.Instance().bgmVol = 0;		
		Database.Instance().SaveOption();
		AudioManager.Instance().bgm.volume = AudioManager.Instance().bgmVol;
		SaveOption();
	}
	
	/// <summary>
	/// Sets the effect, menu and voice volumes and saves them; nothing here applies them to a
	/// playing source.
	/// </summary>
	public virtual void SfxOn()
	{
		AudioManager.Instance().fxVol = 0.3f;
		AudioManager.Instance().menuVol = 0.3f;
		AudioManager.Instance().voiceVol = 0.3f;
		
		SaveOption();
	}
	
	public virtual void SfxOff()
	{
		AudioManager.Instance().fxVol = 0;
		AudioManager.Instance().menuVol = 0;
		AudioManager.Instance().voiceVol = 0;
		
		SaveOption();
	}

	#endregion
	
	#region Upgrade
	/// <summary>
	/// Returns the highest HP any ship reaches at its own max level, or 0 for an empty ship list.
	/// </summary>
	public virtual int GetMaxShipHP()
	{
		int _value = 0;
		for(int i = 0; i < ships.Length; i++)
			if(_value < ships[i].GetHPByLevel(ships[i].GetMaxLevel()))
				_value = ships[i].GetHPByLevel(ships[i].GetMaxLevel());
		
		return _value;
	}
	
	public virtual int GetMaxShipDamage()
	{
		int _value = 0;
		for(int i = 0; i < ships.Length; i++)
			if(_value < ships[i].GetDamageByLevel(ships[i].GetMaxLevel()))
				_value = ships[i].GetDamageByLevel(ships[i].GetMaxLevel());
			
		return _value;
	}

	
	/// <summary>
	/// A fossil is owned when its cat weapon is Bought, and a blueprint when its ship is Bought.
	/// Any other item type returns false.
	/// </summary>
	public virtual bool ItemIsOwned(string _itemID)
	{
		WeaponManager wm = WeaponManager.Instance();
		WeaponType _type;
		int		_shipID;
		ItemData _data =null;
		_data = GetItemData(_itemID);
		
		if(_data.item.type == ItemType.Fossil)
		{
			_type = _data.item.catType;
			return wm.GetState(_type) == ItemState.Bought ? true : false;
		}
		else if(_data.item.type ==ItemType.Blueprint)
		{
			_shipID = _data.item.shipID;
			return GetShipByID(_shipID).itemState == ItemState.Bought ? true : false;
		}
		return false;
	}


	public virtual bool ShipIsMaxLevel(int _shipID)
	{
		ShipData _ship = GetShipByID(_shipID);
		return _ship.GetLevel() >= _ship.GetMaxLevel();
	}
	
	public virtual int LevelUpBlueprint(int _shipID)
	{
		ShipData _ship = GetShipByID(_shipID);
		return _ship.GetLevelupCost().blueprint;
	}

	/// <summary>
	/// newGet marks the ship as new for the menu and is what CheckNewShip reports.
	/// </summary>
	public virtual void ShipUnlock(int _shipID)
	{
		GetShipByID(_shipID).itemState = ItemState.Bought;
		//for menu record
		GetShipByID(_shipID).newGet = true;
		MenuSystem.Instance().readyMenu.shipSelectBoard.GetShip();
		Stats.Analytics.LogUnlockShip( _shipID );
	}
	
	public virtual void CatUnlock(WeaponType _weapon)
	{
		WeaponManager.Instance().GetWeapon(_weapon).itemState = ItemState.Bought;
		Stats.Analytics.LogUnlockCat( _weapon.ToString() );
	}

	/// <summary>
	/// Checks that the item id is a blueprint, then compares the bag count with the ship's next
	/// level-up cost. A cost of 0 always returns false. Example: a cost of 3 with 5 in the bag
	/// returns true.
	/// </summary>
	public virtual bool CanUpgradeShipWithBlueprint(string _itemID)
	{
		ItemData _data = GetItemData(_itemID);
		if(_data == null)
		{
			Debug.Log("Invalid Item ID");	
			return false;
		}
		if(_data.item.type != ItemType.Blueprint)
		{
			Debug.Log("Not a ship item id");	
			return false;
		}
		
		int _shipID = _data.item.shipID;
		int _blueprintNeed  = LevelUpBlueprint(_shipID);
		int _number = ItemManager.Instance().GetItemNumInBag(_itemID);
		
		return _blueprintNeed != 0 && _number >= _blueprintNeed;
		
	}

	#endregion
	
}
