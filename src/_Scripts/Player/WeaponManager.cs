/*
 * Scene singleton holding every cat's Weapon record and the equipped list, and driving the in-game
 * weapon slots owned by MenuSystem's inGameUI. Several methods index `weapons` by (int)WeaponType,
 * which relies on the array order matching the enum, while GetWeapon searches by type instead.
 * GameStart sizes and times the slots from the current ship's data. Other calls count bought cats,
 * read dps from the level tables, and build level-adjusted attack previews.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponManager : MonoBehaviour
{
		[System.NonSerialized]
		static WeaponManager instance;

		public Weapon[] 					weapons;
		
		public List<WeaponType>  equipedWeapons;
		public TempWeaponSlot 		tempws;

		public WeaponType 				test;
		public bool 			 				testing;
				
		public bool 							damageTest;
		public float							catLife;
		
		public int								upgradeExp = 0;

		public bool 							catsMoodOn;
		public GameObject 				rankUpParticle;
		
		public int 							catMaxLevel;									//目前僅在editor 設定貓升等的上限
		
		AudioManager 						am;
		InputManager						im; 
		EnemyManager 			  	em;
		Database							data;
		TutorialManager				tm;

		public bool                                                          levelLock = false;
		public bool 															throwCatOff;
		public bool 															replaceCatOff;
		public bool                                                             throwEquipCatOff;
		
		/// <summary>
		/// Found lazily with FindObjectOfType on first call and cached; returns null if no
		/// WeaponManager exists in the scene.
		/// </summary>
		public static WeaponManager Instance()
		{
				if(instance == null)
						instance = FindObjectOfType(typeof(WeaponManager)) as WeaponManager;
				return instance;
		}
		
		void Awake()
		{
				am = AudioManager.Instance();
				im = InputManager.Instance();
				em = EnemyManager.Instance();
				data = Database.Instance();
				tm = TutorialManager.Instance();
		}
	
		void Start()
		{
		}

		public virtual ItemState GetState(WeaponType _type)
		{
				return weapons[(int)_type].itemState;
		}
		
		
		/// <summary>
		/// First disables every slot, then empties and enables slots from index 0 until the ship's
		/// slot count runs out. With 3 ship slots and 5 slot objects, slots 0 to 2 are enabled with
		/// the ship's cool-down and slots 3 to 4 stay disabled. The decrement comes after enabling,
		/// so slot 0 is enabled even when slots is 0 or less.
		/// </summary>
		public virtual void GameStart()
		{				
				int curShipId = GameManager.Instance().GetCurShipID();
				ShipData shipData = data.GetShipByID(curShipId);
				int tempSlotNum = shipData.slots;
				
				WeaponSlot[] sots = MenuSystem.Instance().inGameUI.weaponSlots;
				if(sots == null)
						return;
				for(int i = 0; i < sots.Length; i ++)
						sots[i].SetEnabled(false);
				
				for(int i = 0; i < sots.Length; i ++)
				{
						sots[i].Empty();
						sots[i].SetEnabled(true);
						sots[i].interval = shipData.coldDown;
						sots[i].toggle = sots[i].interval;
						if(--tempSlotNum <= 0)
								return;
				}
		}
		
		public virtual void GameOver()
		{
				WeaponSlot[] sots = MenuSystem.Instance().inGameUI.weaponSlots;
				if(sots == null) return;
				
				for(int i = 0; i < sots.Length; i++)
				{
						sots[i].Empty();
						sots[i].alive = false;
				}
		}
		
		
		void Update()
		{
				// Keeps EnemyManager.alive false on every frame while damageTest is set.
				if(damageTest)
						em.alive = false;

		}
		
		
		public virtual void DamageTest()
		{
				// Overwrites each equipped entry with consecutive WeaponType values starting at 9.
				int weaponIndex = 9;
				for(int i = 0; i < this.equipedWeapons.Count; i++)
				{
						equipedWeapons[i] = (WeaponType)weaponIndex++;
				}
		}
		
		public virtual void RandomMood()
		{
				for(int i = 0; i < weapons.Length; i ++)
				{
						// Random.value is in the range 0 to 1, so each cat lands uniformly across
						// Bad, Normal and Good.
						float tempMood = Random.value;
						weapons[i].SetMoodPoint(tempMood);
				}
		}
		
		public virtual int GetCatRemain()
		{
				return weapons.Length - GetCatCount();
		}
		
		public virtual int GetCatCount()
		{
				int count = 0;
				for(int i = 0; i < weapons.Length; i ++)
						if(weapons[i].itemState == ItemState.Bought)
								count ++;
				return count;
		}

		public virtual float GetCatDps(WeaponType _type, int _level)
		{
				return weapons[(int)_type].levelup[_level].dps;
		}
		
		public virtual float GetCatDps(WeaponType _type)
		{
				return weapons[(int)_type].levelup[weapons[(int)_type].GetLevel()].dps;
		}	

		/// <summary>
		/// Clamps to catMaxLevel rather than to the table length, so the table must have at least
		/// catMaxLevel+1 entries.
		/// </summary>
		public virtual float GetCatNextDps(WeaponType _type)
		{
				//升級後戰力
				int level = weapons[(int)_type].GetLevel() + 1;
				
				level = Mathf.Clamp(level, 0, catMaxLevel);
				
				return weapons[(int)_type].levelup[level].dps;
		}				
		
		public virtual void RefreshSlots()
		{
				WeaponSlot[] sots = MenuSystem.Instance().inGameUI.weaponSlots;
				if(sots == null) return;
				
				
				// Only slots active in the hierarchy are refreshed; disabled ones keep their old
				// display.
				for(int i = 0; i < sots.Length; i++)
						if(sots[i].gameObject.activeInHierarchy)
								sots[i].Refresh();
		}
		
		/// <summary>
		/// True when any bought cat still has a nonzero newGet.
		/// </summary>
		public virtual bool CheckNew()
		{
				//從陣列裡面一個個判別是不是有已買還沒使用過的貓
				for(int i = 0; i < weapons.Length; i ++)
						if(weapons[i].itemState == ItemState.Bought && weapons[i].newGet != 0)
								return true;
				return false;
		}	


		public virtual Weapon GetWeapon(WeaponType _type)
		{
	    	for(int i = 0; i < weapons.Length; i ++)
				if(weapons[i].type == _type)
						return weapons[i];
	    	return null;
		}		
		
		/// <summary>
		/// Instantiates the cat's attack preview and levels only the first CatController found
		/// among its children; the caller owns the returned object.
		/// </summary>
		public virtual GameObject CreateWeaponPreview(WeaponType _type, int _level)
		{
				int level = _level;
				
				
				GameObject catEvolvePreview = Instantiate(weapons[(int)_type].GetAttakPreview()) as GameObject;

				Component[] cats = catEvolvePreview.transform.GetComponentsInChildren(typeof(CatController));
				CatController cc = (CatController)cats[0];
				cc.LevelUp(level);

				return catEvolvePreview;
		}	

		/// <summary>
		/// After clearing every newGet, CheckNew returns false.
		/// </summary>
		public virtual void Reset()
		{
				for(int i = 0; i < weapons.Length; i ++)
				{
						weapons[i].newGet = 0;
				}	
		}
}
