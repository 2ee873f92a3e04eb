/*
 * Fills a cat description panel from the WeaponManager entry for one WeaponType. Every SetCat
 * overload ends in the three-argument form, which first rebuilds the property group (a stat row
 * and a toy-count row) and then sets the name, level text, star row and the shared description
 * texts in MenuSystem's cats menu. A level delta shifts the levels shown so that an upgrade can be
 * previewed. Cats that are not bought take their own branch: name, level and stars are hidden and
 * draw info is shown in place of stats.
 */
using UnityEngine;

[System.Serializable]
public class CatDescription : MonoBehaviour
{
	public PropertyGroup propertyGroup;
	public exSpriteFont textName;
	public exSpriteFont textLevel;
	public exSpriteFont textSpeed;
	public exSpriteFont textLabel;
	public UICount starNum;
	
	/// <summary>
	/// Shows the cat at its stored level, with no offset and no upgrade flag.
	/// </summary>
	public virtual void SetCat(WeaponType _weapon)
	{
		SetCat(_weapon, 0, false);
	}
	public virtual void SetCat(WeaponType _weapon, int _deltaLevel)
	{
		SetCat(_weapon, _deltaLevel, false);
	}
	/// <summary>
	/// The property group gets the raw delta, while the text step gets delta+1 when _isUpgradeDtail
	/// is set. So with delta 0 and the flag on, the stat rows show the current level, but the level
	/// label and stars show the level above it.
	/// </summary>
	public virtual void SetCat(WeaponType _weapon, int _deltaLevel, bool _isUpgradeDtail)
	{
		UpdatePropertyGroup(_weapon, _deltaLevel, _isUpgradeDtail);
		UpdateSpeed(_weapon);
		UpdateLabel(_weapon, _deltaLevel);
		
		if(_isUpgradeDtail)
			UpdateText(_weapon, _deltaLevel+1);
		else
			UpdateText(_weapon, _deltaLevel);
	}
	
	/// <summary>
	/// Rebuilds the rows from scratch: for a bought cat, one value block holding current, next and
	/// max values, and then always one toy-count row.
	/// </summary>
	void UpdatePropertyGroup(WeaponType _weapon, int _deltaLevel, bool _isUpgradeFlag)
	{
		// Clearing first keeps repeated SetCat calls from stacking rows on top of the old ones.
		propertyGroup.Clear();
		
		WeaponManager weaponManager = WeaponManager.Instance();
		
		GameObject prefab = null;
			prefab = weaponManager.weapons[(int)_weapon].prefab;
		
		// The delta is added before clamping to 0..9, so a level of 8 with delta 3 gives 11 and is
		// clamped to 9. maxLevel gets no delta.
		int level = Mathf.Clamp(weaponManager.weapons[(int)_weapon].GetLevel() + _deltaLevel, 0, 9);
		int nextLevel = Mathf.Clamp(weaponManager.weapons[(int)_weapon].GetNextLevel() + _deltaLevel, 0, 9);
		int maxLevel = Mathf.Clamp(weaponManager.weapons[(int)_weapon].GetMaxLevel(), 0, 9);
		
		// The width handed to AddValueBlock: damage rows use dWidht and heal-rate rows use hWidth.
		float dWidht = 145;
		float hWidth = 140;
		
		// Each branch reads its values from the controller component on the prefab, not from a
		// live instance, and asks it for the value at the three clamped levels. A WeaponType not
		// listed here adds no stat row.
		if(weaponManager.weapons[(int)_weapon].itemState == ItemState.Bought)
		{
			if(_weapon == WeaponType.BarrageLauncher)
			{
				BarrageLauncherController weapon = prefab.GetComponent(typeof(BarrageLauncherController)) as BarrageLauncherController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.BeamGun)
			{
				BeamGunController weapon = prefab.GetComponent(typeof(BeamGunController)) as BeamGunController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.Funnel)
			{
				FunnelController weapon = prefab.GetComponent(typeof(FunnelController)) as FunnelController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.MachineGun)
			{
				MachineGunController weapon = prefab.GetComponent(typeof(MachineGunController)) as MachineGunController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.MissleLauncher)
			{
				MissleLauncherController weapon = prefab.GetComponent(typeof(MissleLauncherController)) as MissleLauncherController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.RepairRobot)
			{
				RepairRobotController weapon = prefab.GetComponent(typeof(RepairRobotController)) as RepairRobotController;
				// Healing cats show heal per second under a HEALRATE label in place of damage.
				propertyGroup.AddValueBlock(Language.Get("HEALRATE", "Cats"), weapon.GetHPS(level), weapon.GetHPS(nextLevel), weapon.GetHPS(maxLevel), hWidth, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.FrozenGun)
			{
				FrozenGunController weapon = prefab.GetComponent(typeof(FrozenGunController)) as FrozenGunController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.LaserGun)
			{
				LaserGunController weapon = prefab.GetComponent(typeof(LaserGunController)) as LaserGunController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.FireGun)
			{
				FireGunController weapon = prefab.GetComponent(typeof(FireGunController)) as FireGunController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.Nurse)
			{
				NurseCat weapon = prefab.GetComponent(typeof(NurseCat)) as NurseCat;
				propertyGroup.AddValueBlock(Language.Get("HEAL", "Cats"), weapon.GetHeal(level), weapon.GetHeal(nextLevel), weapon.GetHeal(maxLevel), weapon.GetHeal(maxLevel), _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.Robot)
			{
				RobotController weapon = prefab.GetComponent(typeof(RobotController)) as RobotController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.Dragonball)
			{
				DragonBallController weapon = prefab.GetComponent(typeof(DragonBallController)) as DragonBallController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.RepairCat)
			{
				RepairCatController weapon = prefab.GetComponent(typeof(RepairCatController)) as RepairCatController;
				propertyGroup.AddValueBlock(Language.Get("HEALRATE", "Cats"), weapon.GetHPS(level), weapon.GetHPS(nextLevel), weapon.GetHPS(maxLevel), hWidth, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.RichCat)
			{
				RichCatController weapon = prefab.GetComponent(typeof(RichCatController)) as RichCatController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
			else if(_weapon == WeaponType.PandaCat)
			{
				PandaController weapon = prefab.GetComponent(typeof(PandaController)) as PandaController;
				propertyGroup.AddValueBlock(Language.Get("DAMAGE", "Cats"), weapon.GetDPS(level), weapon.GetDPS(nextLevel), weapon.GetDPS(maxLevel), dWidht, _isUpgradeFlag);
			}
		}

		// For a cat not yet bought the row reads owned/required, for example "3/10". Once it is
		// bought, only the owned count is shown.
		if(weaponManager.weapons[(int)_weapon].itemState != ItemState.Bought)
			propertyGroup.AddTextBlock(Language.Get("CAT_TOY", "Menu") + @"： ", "" + ItemManager.Instance().GetFossilNumFromCatType(_weapon) + @"/" + ItemManager.Instance().GetFossilRedeemNumFromCatType(_weapon));
		else
			propertyGroup.AddTextBlock(Language.Get("CAT_TOY", "Menu") + @"： ", "" + ItemManager.Instance().GetFossilNumFromCatType(_weapon));
	}
	
	void UpdateSpeed(WeaponType _weapon)
	{
	}
	
	void UpdateLabel(WeaponType _weapon, int _deltaLevel)
	{
	}
	
	/// <summary>
	/// Sets the name, level, stars and description for the cat. In the not-bought branch every
	/// number comes from the stored level with no delta; only the bought branch adds _deltaLevel.
	/// </summary>
	void UpdateText(WeaponType _weapon, int _deltaLevel)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		
		// A cat not yet bought shows a placeholder name and hides its stars and level. The
		// description is then built from its localized _Power and _Combo_Power strings, followed
		// by _DrawInfo after a blank line.
		if(weaponManager.weapons[(int)_weapon].itemState != ItemState.Bought)
		{
			if(textName != null)
				textName.text = "?  ?  ?";

			if(starNum != null)
				starNum.transform.parent.gameObject.SetActive(false);
				
			if(textLevel != null)
				textLevel.gameObject.SetActive(false);
			
			if(_weapon == WeaponType.RichCat || _weapon == WeaponType.RepairCat)
			{
				if(_weapon == WeaponType.RichCat)
				{
					// For RichCat, the _Power string is formatted with the shot count for its
					// stored level.
					MenuSystem.Instance().catsMenu.tDescription.text = string.Format(Language.Get(weaponManager.weapons[(int)_weapon].name+"_Power", "Cats"), GetShootCount(weaponManager.weapons[(int)_weapon].GetLevel())) + "\n" +
																		Language.Get(weaponManager.weapons[(int)_weapon].name+"_Combo_Power", "Cats");
				}
				else
				{
					MenuSystem.Instance().catsMenu.tDescription.text = Language.Get(weaponManager.weapons[(int)_weapon].name+"_Power", "Cats") + "\n" +
																		Language.Get(weaponManager.weapons[(int)_weapon].name+"_Combo_Power", "Cats");
				}
			}
			else if(_weapon == WeaponType.PandaCat)
			{
				PandaController weapon = weaponManager.weapons[(int)_weapon].prefab.GetComponent(typeof(PandaController)) as PandaController;
				// For PandaCat, the same target count is passed for both format arguments, so the
				// localized string can place it twice.
				MenuSystem.Instance().catsMenu.tDescription.text = string.Format(Language.Get(weaponManager.weapons[(int)_weapon].name+"_Power", "Cats"), weapon.GetTargetCount(weaponManager.weapons[(int)_weapon].GetLevel()), weapon.GetTargetCount(weaponManager.weapons[(int)_weapon].GetLevel())) + "\n" +
																	Language.Get(weaponManager.weapons[(int)_weapon].name+"_Combo_Power", "Cats");
			}
			else
			{
				MenuSystem.Instance().catsMenu.tDescription.text = Language.Get(weaponManager.weapons[(int)_weapon].name+"_Power", "Cats") + "\n" +
																	Language.Get(weaponManager.weapons[(int)_weapon].name+"_Combo_Power", "Cats");
			}
			MenuSystem.Instance().catsMenu.tDescription.text += "\n\n"+Language.Get(weaponManager.weapons[(int)_weapon].name+"_DrawInfo", "Cats");
			// Clears the second description field, so text left from a bought cat does not stay on
			// screen.
			MenuSystem.Instance().catsMenu.tDescription1.text = string.Empty;
		}
		else
		{
			// Not clamped here, unlike in UpdatePropertyGroup. The label is 1-based: a level of 4
			// shows "LV.5", and any level at or above catMaxLevel shows "LV.MAX".
			int level = weaponManager.weapons[(int)_weapon].GetLevel() + _deltaLevel;
			
			if(textLevel != null)
			{
				textLevel.gameObject.SetActive(true);
				if(level >= weaponManager.catMaxLevel)
					textLevel.text = "LV.MAX";
				else
					textLevel.text = string.Format("LV.{0}", level+1);
			}
			
			if(textName != null)
				textName.text = Language.Get(weaponManager.weapons[(int)_weapon].name+"_Name", "Cats");
				
			if(starNum != null)
			{
				starNum.transform.parent.gameObject.SetActive(true);
				// Star tiers use integer division. If catMaxLevel were 10, levels 0–4 would get 1
				// star, 5–9 would get 2, and 10 or more would get 3.
				if(level < weaponManager.catMaxLevel/2)
					starNum.ShowGameObejct(1);
				else if(level >= weaponManager.catMaxLevel)
					starNum.ShowGameObejct(3);
				else
					starNum.ShowGameObejct(2);
			}
		}
	}
	
    /// <summary>
    /// Maps a level to a shot count: levels up to 2 (negative ones too) give 2, levels 3–6 give 6,
    /// and 7 or more give 10.
    /// </summary>
    public virtual int GetShootCount(int _level)
    {
		if(_level > 2)
		{
			if(_level >= 7) return 10;
			else 			return 6;
		}
		else
		{
			return 2;
		}
    }
}
