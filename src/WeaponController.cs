/*
 * Awake wires the hooks of a CatController on the same object to this controller's virtual
 * methods, so subclasses only override the empty ones. Damage per shot comes from the
 * WeaponManager DPS divided by GetSpeed. Range is the truncated radius of a SphereCollider.
 */
using System;
using UnityEngine;
[Serializable]
public class WeaponController : MonoBehaviour
{
	// base of the cats' weapons: the cat (CatController on the same object) calls these through its level/power/target hooks
	public virtual void Awake()
	{
		CatController cat = GetComponent(typeof(CatController)) as CatController;
		// Without a cat, none of the hooks are assigned.
		if (cat == null)
			return;
		// Delegates made from virtual methods dispatch to the subclass overrides.
		cat.levelUpFunc = LevelUp;
		cat.powerUpFunc = PowerUp;
		cat.powerDownFunc = PowerDown;
		cat.setTargetFunc = SetTarget;
	}

	public virtual void Start() {}

	public virtual void Update() {}

	public virtual void OnDestroy() {}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Enemy"))
		{
			Entity ent = other.GetComponent(typeof(Entity)) as Entity;
			// Every stay frame may retarget, but the base SetTarget(Entity) does nothing.
			if (ent != null && ent.CanTarget())
				SetTarget(ent);
		}
	}

	public virtual void SetLevel(int _level)
	{
		CatController cat = GetComponent(typeof(CatController)) as CatController;
		if (cat != null)
			cat.level = _level;
		// The level is stored before LevelUp runs, so an override reads the new value.
		LevelUp();
	}

	public virtual void LevelUp() {}

	public virtual void RankUp() {}

	public virtual void PowerUp() {}

	public virtual void PowerDown() {}

	public virtual void SetTarget()
	{
		SetTarget0();
	}

	public virtual void SetTarget(Entity _target) {}

	public virtual void SetTarget0()
	{
		CatController cat = GetComponent(typeof(CatController)) as CatController;
		// Nothing happens when there is no cat or the cat has no target.
		if (cat != null && cat.target != null)
			SetTarget(cat.target);
	}

	// the cat's damage per second from its Weapon entry (the one whose prefab carries this controller)
	public virtual float GetDPS(int _level)
	{
		WeaponManager wm = WeaponManager.Instance();
		for (int i = 0; i < wm.weapons.Length; i++)
		{
			// GetType is the runtime subclass, so the first weapon entry whose prefab carries that
			// subclass wins; 0 is returned when none matches.
			if (wm.weapons[i].prefab != null && wm.weapons[i].prefab.GetComponent(GetType()) != null)
				return wm.GetCatDps(wm.weapons[i].type, _level);
		}
		return 0;
	}

	public virtual float GetDamage(int _level)
	{
		// For example, a DPS of 30 with the base speed of 1 gives 30 per shot, and an override
		// returning 2 gives 15.
		return GetDPS(_level) / GetSpeed();
	}

	public virtual float GetSpeed()
	{
		return 1;
	}

	public virtual int GetRange()
	{
		SphereCollider range = GetComponent(typeof(SphereCollider)) as SphereCollider;
		// The cast truncates, so a radius of 2.7 gives 2.
		return range != null ? (int)range.radius : 0;
	}
}
