/*
 * Drag source that holds one cat weapon waiting to be placed. PutWeaponIntoSlot shows the weapon's
 * avatar, and a tap spawns a dragged dead-body graphic and shows all equip slots. On release, a
 * sphere cast from the pointer looks for a live equip slot. A hit spawns and levels a new cat
 * there, retires any cat already in it, and empties this slot. A miss discards the cat unless
 * throwing is switched off. Each release path finishes by hiding the equip slots.
 */
using System;
using UnityEngine;


[Serializable]
public class TempWeaponSlot : MonoBehaviour
{
    public DragItem drag;
    private int layerMask;
    private Ray ray;
    private RaycastHit hit;
    public Weapon weapon;

    public float toggle;

    public float interval = 5;

    public exSprite graphics;

    private InputManager im;

    private Database data;

    private WeaponManager wm;

    public bool alive;

    public CatDoor catDoor;

    public DoorLight catDoorLight;

    public FlashBar flash;

    public GameObject[] catRank;

    public GameObject effect;

    public virtual void Awake()
    {
        wm = WeaponManager.Instance();
        im = InputManager.Instance();
        data = Database.Instance();
        drag = GetComponent(typeof(DragItem)) as DragItem;
        drag.tapFunc = new CallableAction(Tap);
        drag.releaseFunc = new CallableAction(Release);
    }

    public virtual void Tap()
    {
        // An empty slot ignores taps, so no drag graphic is created and Release only hides the
        // slots.
        if (!drag.empty)
        {
            CatController weapon = (CatController)(wm.weapons[(int)this.weapon.type].prefab.GetComponent(typeof(CatController)));
            GameObject deadBody = weapon.deadBody;
            // The graphic is spawned out of the way at y 1000 and flagged as dragging, and the
            // slot's own avatar is hidden meanwhile.
            drag.dragGraphics = (DragCat)((GameObject)Instantiate(deadBody, new Vector3(0, 1000, 0), Quaternion.identity)).GetComponent(typeof(DragCat));
            drag.dragGraphics.drag = true;

            im.ShowAllEquipSlots();
            graphics.gameObject.SetActive(false);
        }
    }

    public virtual void Release()
    {
        if (drag.empty || drag.dragGraphics == null)
        {
            im.HideAllEquipSlots();
            return;
        }

        ray = Camera.main.ScreenPointToRay((Vector3)im.mousePos);
        // Hits only layer 8. The cast starts 100 up and 500 back from the pointer ray's origin and
        // sweeps a radius-50 sphere 2500 along +z, so drops that land near a slot still hit it.
        layerMask = 1 << 8;
        if (Physics.SphereCast(ray.origin + new Vector3(0, 100, -500), 50, new Vector3(0, 0, 1), out hit, 2500, layerMask))
        {
            if (hit.collider.CompareTag("DragItem"))
            {
                EquipSlot slot = (EquipSlot)(hit.collider.gameObject.GetComponent(typeof(EquipSlot)));

                // With replaceCatOff set only empty slots accept the cat; otherwise an occupied
                // slot is taken too.
                if (slot != null && slot.alive && (!wm.replaceCatOff || slot.IsEmpty()))
                {
                    MissionManager.Instance().ReportCatUsed();

                    GameObject weaponGameObj = ((GameObject)Instantiate(
                                                    this.weapon.prefab,
                                                    slot.transform.position + new Vector3(0, 0, -0.5f),
                                                    slot.transform.rotation
                                                ));

                    CatController weaponCtrler = ((CatController)(weaponGameObj.GetComponent(typeof(CatController))));

                    weaponCtrler.Init(this.weapon.type);

                    // If the existing cat is the same type, its die callback is cleared before
                    // Replaced runs; a cat of a different type keeps it.
                    if (!slot.IsEmpty())
                    {
                        var slotWeaponType = slot.weapon.type;
                        if (slotWeaponType != this.weapon.type) slot.cat.Replaced(); else
                        {
                            slot.cat.dieFunc = null;
                            slot.cat.Replaced();
                        }
                    }

                    weaponGameObj.transform.parent = slot.transform;
                    slot.cat = weaponCtrler;

                    GameManager gameManager = GameManager.Instance();
                    // The level comes from the game manager's saved level when it knows this cat
                    // type, and from the weapon manager's level otherwise.
                    if (gameManager.HasCat(this.weapon.type))
                    {
                        weaponCtrler.LevelUp(GameManager.Instance().GetCatLevel(this.weapon.type));
                    }
                    else
                    {
                        Debug.Log("cat not in cat config");
                        weaponCtrler.LevelUp(wm.weapons[(int)this.weapon.type].GetLevel());
                    }

                    weaponCtrler.LifeTime = wm.catLife;
                    // When the placed cat dies, the slot's Sell runs.
                    weaponCtrler.dieFunc = slot.Sell;
                    weaponCtrler.SetTarget(im.target);
                    slot.weaponObj = weaponGameObj;
                    slot.weapon = this.weapon;
                    slot.drag.empty = false;
                    // Empty reopens the door and clears this slot before the combine check runs on
                    // the placed type.
                    Empty();
                    im.CheckCombine(this.weapon.type);
                }

                // Ends the drag whether or not the slot accepted the cat, restoring the avatar.
                if (drag.dragGraphics != null)
                {
                    graphics.gameObject.SetActive(true);
                    Destroy(drag.dragGraphics.gameObject);
                }
            }
            else
            {
                // Hitting something other than a drag item discards the cat unless throwing is
                // disabled.
                if (!wm.throwCatOff)
                    Empty();
            }
        }
        else
        {
            // If the cast hits nothing and throwing is disabled, the cat stays and its avatar
            // returns; otherwise the discard is reported and the slot is emptied.
            if (wm.throwCatOff)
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

        if (wm.throwCatOff)
        {
            graphics.gameObject.SetActive(true);
            Destroy(drag.dragGraphics.gameObject);
        }
        else if (drag.dragGraphics != null)
        {
            // Any drag graphic that is left stops dragging and is placed at z 0.
            drag.dragGraphics.drag = false;
            int depth = 0;
            Vector3 dragPos = drag.dragGraphics.transform.position;
            dragPos.z = depth;
            drag.dragGraphics.transform.position = dragPos;
        }

        im.HideAllEquipSlots();
    }

    public virtual void Update()
    {
        if (!alive) return;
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
        if (drag.dragGraphics != null)
        {
            graphics.gameObject.SetActive(true);
            Destroy(drag.dragGraphics.gameObject);
        }
    }

    public virtual void NewWeapon()
    {
    }

    public virtual void PutWeaponIntoSlot(Weapon _weapon)
    {
        weapon = _weapon;
        CatController ctrler = ((CatController)(wm.weapons[(int)_weapon.type].prefab.GetComponent(typeof(CatController))));
        drag.empty = false;

        graphics.gameObject.SetActive(true);

        graphics.SetSprite(ctrler.avatar.atlas, ctrler.avatar.index, true);
        // Alpha 1 makes the avatar fully visible again after Empty has set it to 0.
        int alpha = 1;
        Color graphicsColor = graphics.color;
        graphicsColor.a = alpha;
        graphics.color = graphicsColor;
    }

    public virtual bool IsDoorOpen()
    {
        // The door counts as open while its up part is inactive.
        return !catDoor.up.gameObject.activeInHierarchy;
    }

    public virtual void Renew()
    {
    }

    public virtual bool IsDragging()
    {
        return drag.dragGraphics != null ? true : false;
    }

    /// <summary>
    /// Resets the slot for a new weapon: it stops flashing, hides the rank marks and effect, opens
    /// the door, makes the avatar transparent and zeroes toggle.
    /// </summary>
    public virtual void Empty()
    {
        flash.Stop();
        
        int i = default(int);
        i = 0;
        for (; i < catRank.Length; i++) catRank[i].SetActive(false);
        if (effect != null) effect.SetActive(false);
        catDoor.Open();
        int alpha = 0;
        Color graphicsColor = graphics.color;
        graphicsColor.a = alpha;
        graphics.color = graphicsColor;
        drag.empty = true;
        toggle = 0;
    }

    public virtual void Refresh()
    {
    }

    public virtual void SetEnabled(bool _enable)
    {
        if (_enable)
        {
            gameObject.SetActive(true);
            alive = true;
        }
        else
        {
            gameObject.SetActive(false);
            alive = false;
        }
    }

    public virtual void Main()
    {
    }
}
