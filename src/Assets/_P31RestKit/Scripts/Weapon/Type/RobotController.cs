// Game class missing from the files (RobotController): the robot cat's weapon: at each interval it strikes its target (the cat's, else the
// first enemy in its range) for the damage of its level (WeaponManager dps x interval).
using UnityEngine;

[System.Serializable]
public class RobotController : WeaponController
{
	public CatController cat;
	public Entity target;
	public float baseInterval = 1;
	public Animation attackAnimation;
	public AudioClip attackClip;
	public GameObject hitEffect;
	
	float toggle;
	float damage;
	float intervalFactor = 1;
	
	public override void Awake () {
		if(cat == null)
			cat = GetComponent(typeof(CatController)) as CatController;
		base.Awake();
		if(cat != null && cat.isCatPreview)
			SetLevel(1);
	}
	
	public override void LevelUp () {
		damage = GetDamage(cat.level);
	}
	
	public override float GetSpeed () {
		return 1 / baseInterval;
	}
	
	public override void Update () {
		float interval = baseInterval * intervalFactor;
		if(toggle < interval)
			toggle += TimerController.deltaTime;
		else if(target != null && target.CanTarget())
		{
			toggle -= interval;
			Attack();
		}
		else
			target = null;
	}
	
	void Attack () {
		Enemy enemy = target.GetComponent(typeof(Enemy)) as Enemy;
		if(attackAnimation != null)
			attackAnimation.Play();
		if(attackClip != null && cat != null && !cat.isCatPreview)
			AudioManager.Instance().PlaySFX(attackClip);
		if(hitEffect != null)
			Instantiate(hitEffect, target.transform.position, Quaternion.identity);
		if(enemy != null)
			enemy.Hurt(damage * PlayerController.Instance().damageFactor, HurtType.Beam, WeaponType.Robot);
	}
	
	public override void OnTriggerStay (Collider other) {
		if(target == null || !target.CanTarget())
			base.OnTriggerStay(other);
	}
	
	public override void SetTarget (Entity _target) {
		target = _target;
	}
	
	public override void PowerUp () {
		intervalFactor = 0.5f;
	}
	
	public override void PowerDown () {
		intervalFactor = 1;
	}
}
