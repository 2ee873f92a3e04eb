// Game class missing from the files (BeamWeaponController): a cat whose several beam guns (BeamWeapon) fire at each interval while it has a
// target, each beam dealing the damage of its level (WeaponManager dps x interval); its attack animation fires them (BeamAnimationReceiver).
using UnityEngine;

public class BeamWeaponController : WeaponController
{
	public BeamWeapon[] beamWeapons;
	public CatController cat;
	public Entity target;
	public float baseInterval = 2;
	public Animation attackAnimation;
	
	float toggle;
	float damage;
	float damageFactor = 1;
	
	public override void Awake ()
	{
		if(cat == null)
			cat = GetComponent(typeof(CatController)) as CatController;
		base.Awake();
		if(cat != null && cat.isCatPreview)
			SetLevel(1);
	}
	
	public override void LevelUp ()
	{
		damage = GetDamage(cat.level);
	}
	
	public override float GetSpeed ()
	{
		return 1 / baseInterval;
	}
	
	public override void Update ()
	{
		if(toggle < baseInterval)
			toggle += TimerController.deltaTime;
		else if(target != null && target.CanTarget())
		{
			toggle -= baseInterval;
			for(int i = 0; i < beamWeapons.Length; i++)
				beamWeapons[i].beam.damage = (int)(damage * damageFactor * PlayerController.Instance().damageFactor);
			if(attackAnimation != null)
				attackAnimation.Play();
			else
				for(int i = 0; i < beamWeapons.Length; i++)
					beamWeapons[i].Fire();
		}
		else
			target = null;
	}
	
	public override void OnTriggerStay (Collider other)
	{
		if(target == null || !target.CanTarget())
			base.OnTriggerStay(other);
	}
	
	public override void SetTarget (Entity _target)
	{
		target = _target;
	}
	
	public override void PowerUp ()
	{
		damageFactor = 2;
	}
	
	public override void PowerDown ()
	{
		damageFactor = 1;
	}
}
