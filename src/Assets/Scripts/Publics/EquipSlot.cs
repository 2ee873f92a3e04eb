/*
 * Holds one equipped cat weapon and wires itself into its DragItem's callbacks at Awake. Tapping a
 * filled slot spawns the weapon prefab's deadBody as a drag ghost, hides the real weaponObj and
 * shows every slot. Release casts at the drop point: over another live slot it either moves the
 * weapon there or swaps weapon, weaponObj, cat and dieFunc between the two slots. Away from every
 * slot it either cancels or discards through Sell, depending on wm.throwEquipCatOff. drag.empty is
 * the only occupancy flag.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EquipSlot : MonoBehaviour
{
	public Weapon weapon;
	public GameObject weaponObj;
	public DragItem drag;
	private int layerMask;
	private Ray ray;
	private RaycastHit hit;
	protected InputManager im;
	protected WeaponManager wm;
	public bool alive = true;
	public CatController cat;
	public SelectUI selectUI;
	
	public virtual void Awake()
	{
		im = InputManager.Instance();
		wm = WeaponManager.Instance();
		// A DragItem on the same object is required; all input reaches this slot through it.
		drag = GetComponent(typeof(DragItem)) as DragItem;
		drag.hoverFunc = new CallableAction(Hover);
		drag.normalFunc = new CallableAction(Normal);
		drag.tapFunc = new CallableAction(Tap);
		drag.releaseFunc = new CallableAction(Release);
		drag.empty = true;
	}
	
	public virtual void Normal()
	{
		if(selectUI != null)
		{
			selectUI.Unselect();
		}
	}
	
	public virtual void Hover()
	{
		if(selectUI != null)
		{
			selectUI.Select();
		}
	}
	
	public virtual void Show()
	{
		if(selectUI != null)
		{
			selectUI.Show();
		}
	}
	
	public virtual void Hide()
	{
		// Empty slots are not hidden, so their empty marker stays visible.
		if(selectUI != null && !IsEmpty())
		{
			selectUI.Hide();
		}
	}
	
	public virtual void Tap()
	{
		if(!drag.empty)
		{
			// weapon.type indexes wm.weapons; that prefab's CatController.deadBody becomes the
			// drag ghost.
			var _cc = wm.weapons[(int)weapon.type].prefab.GetComponent(typeof(CatController)) as CatController;
		 	var b = _cc.deadBody;
			// Spawned off view at y 1000 until DragItem moves it to the pointer.
			drag.dragGraphics = ((GameObject)UnityEngine.Object.Instantiate(b,new Vector3(0,1000,0),Quaternion.identity)).GetComponent(typeof(DragCat)) as DragCat;
			drag.dragGraphics.drag = true;
			im.ShowAllEquipSlots();
			drag.stage = 1;
			// The real weapon is hidden during the drag and reactivated when the drop lands on a
			// layer 8 collider.
			weaponObj.SetActive(false);
		}
	}
	
	public virtual void Update()
	{
		if(IsEmpty())
		{
			if(selectUI != null)
			{
				selectUI.ShowEmpty();
			}
		}
		else
		{
			if(selectUI != null)
			{
				selectUI.HideEmpty();
			}
		}
	}
	
	public virtual bool IsEmpty()
	{
		return drag.empty;
	}
	
	public virtual void Release()
	{
		// An empty slot has nothing to drop, so releasing only hides the slot highlights.
		if(drag.empty)
		{
			im.HideAllEquipSlots();
			return;
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(im.mousePos);
			layerMask = 1 << 8;
			// Same cast as DragItem's hover test, so the drop target matches the highlighted slot.
			if(Physics.SphereCast(ray.origin + new Vector3(0,100,-500),50,new Vector3(0,0,1),out hit,2500,layerMask))
			{
				// Any layer 8 hit destroys the ghost and re-shows the weapon, even if the target
				// turns out not to be a slot.
				if(drag.dragGraphics != null)
				{
					weaponObj.SetActive(true);
					UnityEngine.Object.Destroy(drag.dragGraphics.gameObject);
				}
			
				// Dropping onto itself changes nothing beyond restoring the weapon.
				if(hit.collider.CompareTag("DragItem") && hit.collider.gameObject != gameObject)
				{
					var slot = hit.collider.gameObject.GetComponent(typeof(EquipSlot)) as EquipSlot;
					
					if(slot != null && slot.alive)
					{
						// Reported once per drop onto any live slot, whether it moves or swaps.
						MissionManager.Instance().ReportExchangeCat();
						
						if(slot.IsEmpty())
						{
							//토스!
							slot.weapon = weapon;
							slot.weaponObj = weaponObj;
							slot.cat = cat;
							
							weaponObj.transform.parent = slot.transform;
							weaponObj.transform.localPosition = new Vector3(0,0,-0.5f);
							
							// Rebinding dieFunc makes the cat's death sell the slot it now sits
							// in.
							cat.dieFunc = slot.Sell;
							
							weapon = null;
							weaponObj = null;
							cat = null;
							
							// Occupancy flags flip only after the objects have moved.
							drag.empty = true;
							slot.drag.empty = false;
						}
						else
						{
							//교체
							var temp = slot.weapon;
							slot.weapon = weapon;
							weapon = temp;
							
							var temp2 = slot.weaponObj;
							slot.weaponObj = weaponObj;
							weaponObj = temp2;
							
							var temp3 = slot.cat;
							slot.cat = cat;
							cat = temp3;
							
							// After the swap, weaponObj is the target's former object and is
							// reparented here.
							weaponObj.transform.parent = transform;
							weaponObj.transform.localPosition = new Vector3(0,0,-0.5f);
							
							slot.weaponObj.transform.parent = slot.transform;
							slot.weaponObj.transform.localPosition = new Vector3(0,0,-0.5f);
							
							// Both dieFunc callbacks point at the slot each cat now occupies.
							cat.dieFunc = Sell;
							slot.cat.dieFunc = slot.Sell;
							
							drag.empty = false;
							slot.drag.empty = false;
						}
					}
				}
			}
			else
			{
				// No layer 8 hit: if throwEquipCatOff is set, the drop is cancelled and the weapon
				// restored; otherwise the cat is discarded and sold.
				if (wm.throwEquipCatOff) 
				{
					weaponObj.SetActive (true);
					UnityEngine.Object.Destroy (drag.dragGraphics.gameObject);
					
				} 
				else 
				{
					MissionManager.Instance().ReportCatDiscarded();
					Sell();
				}
			}
			
			// Highlights are hidden after every release of a filled slot.
			im.HideAllEquipSlots();
		}
	}
	
	/// <summary>
	/// Does nothing on an empty slot. The ghost is not destroyed; setting drag false stops DragItem
	/// from moving it, and it is dropped to z 0. The type is captured before weapon is cleared so
	/// CheckCombine can use it.
	/// </summary>
	public virtual void Sell()
	{
		if(IsEmpty()) return;
		
		var _type = weapon.type;
		
		if(drag.dragGraphics != null)
		{
			drag.dragGraphics.drag = false;
			var pos = drag.dragGraphics.transform.position;
			pos.z = 0;
			drag.dragGraphics.transform.position = pos;
		}
		drag.empty = true;
		weapon = null;
		UnityEngine.Object.Destroy(weaponObj);
		im.CheckCombine(_type);
		
		if(im.AIOn) AIManager.Instance().UpdateWeapons(0.1f);
		
		selectUI.Show();
	}
	
	/// <summary>
	/// Same as Sell, but it skips the combine check and does not call selectUI.Show.
	/// </summary>
	public virtual void SellWithoutCheckCombine()
	{
		if(IsEmpty()) return;
		
		var _type = weapon.type;
		
		if(drag.dragGraphics != null)
		{
			drag.dragGraphics.drag = false;
			var pos = drag.dragGraphics.transform.position;
			pos.z = 0;
			drag.dragGraphics.transform.position = pos;
		}
		drag.empty = true;
		weapon = null;
		UnityEngine.Object.Destroy(weaponObj);
		
		if(im.AIOn) AIManager.Instance().UpdateWeapons(0.1f);
	}
	
	public virtual void SetWeapon(){}
	
	public virtual void Main(){}
}
