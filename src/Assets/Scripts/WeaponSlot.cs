/*
 * Cat dispenser slot in the game. While alive and empty it counts interval seconds of game time,
 * filling the door light. When the time is up it draws a random equipped weapon and opens the
 * door. DragItem callbacks drive a drag: Tap spawns a drag body and shows the equip slots. Release
 * sphere-casts under the pointer and either places the cat into an EquipSlot, hands it to a
 * TempWeaponSlot, or discards it. Empty resets the slot and its timer, which restarts the cycle.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSlot : MonoBehaviour
{
	public DragItem								drag;
	private int									layerMask;
	private Ray									ray;
	private RaycastHit							hit;
	public Weapon								weapon;
	public float								toggle;
	/// <summary>
	/// Seconds of TimerController.deltaTime before an empty slot refills.
	/// </summary>
	public float								interval						= 5;
	public exSprite								graphics;
	private InputManager						im;
	private Database							data;
	private WeaponManager						wm;
	public bool									alive;
	public CatDoor								catDoor;
	public DoorLight							catDoorLight;
	public FlashBar								flash;
	public GameObject[]							catRank;
	public GameObject							effect;
	
	public virtual void Awake()
	{
		wm										= WeaponManager.Instance();
		im										= InputManager.Instance();
		data									= Database.Instance();

		// Awake needs a DragItem on the same object; the drag's tap and release callbacks point at
		// this slot.
		drag									= GetComponent(typeof(DragItem)) as DragItem;
		drag.tapFunc 							= new CallableAction(Tap);
		drag.releaseFunc						= new CallableAction(Release);
	}
	
	public virtual void Tap()
	{
		if(!drag.empty)
		{
			CatController							catCtrl						= wm.weapons[(int)weapon.type].prefab.GetComponent(typeof(CatController)) as CatController;
			GameObject								dragPrefab					= catCtrl.deadBody;
			// The drag body is spawned at y 1000, far from the play area, and marked as dragging.
			// The slot's own sprite is hidden while the drag lasts.
			drag.dragGraphics						= ((GameObject)Instantiate(dragPrefab, new Vector3(0, 1000, 0), Quaternion.identity)).GetComponent(typeof(DragCat)) as DragCat;

			drag.dragGraphics.drag					= true;

			im.ShowAllEquipSlots();
			
			graphics.gameObject.SetActive(false);
		}
	}
	
	public virtual void Release()
	{
		// An empty slot, or a release without a drag body, only hides the equip slots again.
		if(drag.empty || drag.dragGraphics == null)
		{
			im.HideAllEquipSlots();
			return;
		}
		  
		ray											= Camera.main.ScreenPointToRay(im.mousePos);
		// The mask selects physics layer 8 only.
		layerMask									= 1 << 8;
		
		// The sphere (radius 50) starts 100 up and 500 back from the pointer ray's origin and
		// sweeps along +z for 2500 units.
		if (Physics.SphereCast(ray.origin + new Vector3(0, 100, -500), 50, new Vector3(0, 0, 1), out hit, 2500, layerMask))
		{
			if(hit.collider.CompareTag("DragItem"))
			{
				EquipSlot								catSlot						= hit.collider.gameObject.GetComponent(typeof(EquipSlot)) as EquipSlot;
				TempWeaponSlot 							tempSlot					= hit.collider.gameObject.GetComponent(typeof(TempWeaponSlot)) as TempWeaponSlot;
				if (catSlot != null)
				{
					// The cat is placed only in a live slot, and only if it is empty or replacing
					// is not switched off.
					if(catSlot.alive && ( !wm.replaceCatOff || catSlot.IsEmpty()))
					{
						MissionManager.Instance().ReportCatUsed();

						// The new cat is spawned 0.5 toward the camera from the slot and keeps the
						// slot's rotation.
						GameObject							go							= (GameObject)Instantiate(weapon.prefab, catSlot.transform.position + new Vector3(0, 0, -0.5f), catSlot.transform.rotation);
						CatController						cat							= go.GetComponent(typeof(CatController)) as CatController;
						cat.Init(weapon.type);

						if(!catSlot.IsEmpty())
						{
							WeaponType							last						= catSlot.weapon.type;
							if(last != weapon.type)
								catSlot.cat.Replaced();
							else
							{
								// When the type matches, the old cat's dieFunc is cleared before
								// Replaced, so its death callback does not run.
								catSlot.cat.dieFunc									= null;
								catSlot.cat.Replaced();
							}
						}
						
						go.transform.parent										= catSlot.transform;
						catSlot.cat												= cat;
												
						GameManager								gm							= GameManager.Instance();
						// The level comes from GameManager's cat config when present, otherwise
						// from the weapon's own level.
						if(gm.HasCat(weapon.type))
							cat.LevelUp(GameManager.Instance().GetCatLevel(weapon.type));
						else
						{
							Debug.Log("cat not in cat config");
							cat.LevelUp(wm.weapons[(int)weapon.type].GetLevel());
						}
						
						// The cat's death sells the slot it sits in.
						cat.dieFunc												= catSlot.Sell;
						
						cat.SetTarget(im.target);
						
						catSlot.weaponObj										= go;
						catSlot.weapon											= weapon;
						
						catSlot.drag.empty										= false;
						
						// Empty restarts this slot's refill timer. CheckCombine then runs for the
						// placed type.
						Empty();	
						
						im.CheckCombine(weapon.type);
					}
				}
				else if (tempSlot != null)
				{
					Empty();
					tempSlot.PutWeaponIntoSlot(weapon);
				}
				
				if(drag.dragGraphics != null)
				{
					graphics.gameObject.SetActive(true);
					Destroy(drag.dragGraphics.gameObject);
				}
			}
			else if (!wm.throwCatOff)
				Empty();
		}//fall in air
		else
		{
			// A miss with throwing switched off restores the slot sprite; otherwise the cat is
			// reported as discarded and the slot empties.
			if(wm.throwCatOff)
			{
				graphics.gameObject.SetActive(true);
				Destroy(drag.dragGraphics.gameObject);
			}
			else
			{
				MissionManager.Instance().ReportCatDiscarded();

				Empty();
			}
		}
		
		if(wm.throwCatOff)
		{
			graphics.gameObject.SetActive(true);
			Destroy(drag.dragGraphics.gameObject);
		}
		else if(drag.dragGraphics != null)
		{
			// Otherwise the drag body stops following the pointer and is set to z 0 where it was
			// dropped.
			drag.dragGraphics.drag					= false;
			
			float									temp						= 0;
			Vector3									slotPos					= drag.dragGraphics.transform.position;
			slotPos.z								= temp;
			drag.dragGraphics.transform.position	= slotPos;
		}
		
		im.HideAllEquipSlots();
	}
	
	public virtual void Update()
	{
		if(!alive) return;
		
		// The timer runs only while empty. Example: toggle 2.5 with interval 5 shows 0.5 on the
		// door light.
		if(drag.empty )
		{
			if(toggle >= interval)
			{
				NewWeapon();
				catDoor.Open();
				toggle									= 0;
			}
			else
				toggle 									+= TimerController.deltaTime;
			catDoorLight.SetProgress(toggle/interval);
		}
	}
	
	public virtual void FlashOn()
	{
		flash.PingPongFlash();
	}
	
	public virtual void FlashOff()
	{
		flash.Stop();
	}
	
	public virtual void Revert()
	{
		if(drag.dragGraphics != null)
		{
			graphics.gameObject.SetActive(true);
			Destroy(drag.dragGraphics.gameObject);
		}
	}
	
	public virtual void NewWeapon()
	{				
		if(effect != null)
			effect.SetActive(true);

		graphics.gameObject.SetActive(true);
		
		flash.Flash();
		
		// Random.Range with ints excludes the upper bound, so the index lies in 0 to Count-1. At
		// least one equipped weapon is needed.
		int										index						= Random.Range(0, wm.equipedWeapons.Count);
		
		weapon									= wm.weapons[(int)wm.equipedWeapons[index]];
		
		// In testing mode the random draw is replaced by wm.test.
		if(wm.testing)
			weapon								= wm.weapons[(int)wm.test];
		
	    
		WeaponManager							manager						= WeaponManager.Instance();
		
		CatController							settings					= manager.weapons[(int)weapon.type].prefab.GetComponent(typeof(CatController)) as CatController;
		graphics.SetSprite(settings.avatar.atlas, settings.avatar.index, true);
		
		Color									color						= graphics.color;
		// Alpha 1 undoes the transparency set by Empty.
		color.a									= 1;
		graphics.color							= color;
		
		// Marking the slot full stops the refill timer in Update.
		drag.empty								= false;
			
		if(im.AIOn)
			AIManager.Instance().UpdateWeapons(0.5f);
	}
	
	public virtual bool IsDoorOpen()
	{
		// The door counts as open when its up part is inactive in the hierarchy.
		return !(catDoor.up.gameObject.activeInHierarchy);
	}
	
	public virtual void Renew()
	{
		NewWeapon();
	}
	
	public virtual bool IsDragging()
	{
		return (drag.dragGraphics != null);
	}
	
	public virtual void Empty()
	{
		flash.Stop();
		
		if(effect != null)
			effect.SetActive(false);
		
		catDoor.Close();
		
		Color									color						= graphics.color;
		color.a									= 0;
		graphics.color							= color;
		
		drag.empty								= true;
		
		// The sprite is made transparent rather than deactivated, and the timer restarts from 0.
		toggle									= 0;
	}
	
	public virtual void Refresh()
	{
		// NewWeapon is passed as the door's callback instead of being called directly here.
		catDoor.CloseOpen(new CallableAction(NewWeapon));
	}
	
	public virtual void SetEnabled(bool _enable)
	{
		// alive follows the active state, and Update does nothing while it is false.
		if(_enable)
		{
			gameObject.SetActive(true);
			alive								= true;			
		}
		else 
		{
			gameObject.SetActive(false);
			alive								= false;
		}
	}
}
