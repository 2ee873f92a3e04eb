/*
 * Helper ship. When Battle is called, it fills its equip slot with a freshly spawned cat weapon of
 * its type, replacing any current one. It then stays active until the slot is emptied.
 */
using UnityEngine;

[System.Serializable]
public class FriendShip : MonoBehaviour
{
	public EquipSlot equip;
	public WeaponType type;
	
	public WeaponManager wm;
	public InputManager im;
	
	public int stage=0;
	
	public virtual void Start(){}
	
	// initialize...
	public virtual void Reset()
	{
		stage = 0;
		Destroy(equip.weaponObj);
		gameObject.SetActive(false);
	}
	
	public virtual void Battle()
	{
		Weapon w = wm.weapons[(int)type];
		WeaponType wt;
		
		// is there any difffenrent on equppied weapon to replace?
		if(equip.weaponObj!=null)
		{
			// is it the same type? if yes, don't need it.
			
			wt = equip.weapon.type;
			// For a different weapon, the combine check runs and the old cat dies normally. For
			// the same type, dieFunc is cleared first, so the old cat's Die has no dieFunc to
			// call.
			if(wt != w.type)
			{
				im.CheckCombine(w.type);
				equip.cat.Die();
				
				
			}
			else
			{
				equip.cat.dieFunc = null;
				equip.cat.Die();
			}
		}
		
		// equipment.
		GameObject weapon = Instantiate(w.prefab, equip.transform.position, equip.transform.rotation) as GameObject;
		weapon.transform.parent = equip.transform;
		
		CatController wc = weapon.GetComponent(typeof(CatController)) as CatController;
		equip.cat = wc;
		// The new cat lives for wm.catLife, calls equip.Sell through dieFunc when it dies, aims at
		// the input manager's target, and takes the stored level for its weapon type.
		wc.LifeTime = wm.catLife;
		
		wc.dieFunc = equip.Sell;
		
		//targeting..
		wc.SetTarget(im.target);
		
		wc.LevelUp(wm.weapons[(int)w.type].GetLevel());
		
		equip.weaponObj = weapon;
		equip.weapon = w;
		
		equip.drag.empty = false;
		
		im.CheckCombine(w.type);
		
		stage =  1;
	}
	
	public virtual void Update()
	{
		if(stage ==0)return;
		if(stage == 1)
		{
			// When the slot is emptied, the ship goes idle and hides itself.
			if(equip.drag.empty)
			{
				stage = 0;
				gameObject.SetActive(false);
			}
		}
	}
	
	public virtual void Main(){}
}
