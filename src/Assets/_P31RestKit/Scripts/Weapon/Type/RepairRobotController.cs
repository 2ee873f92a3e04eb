// Game class missing from the files (RepairRobotController): the repair robot cat's weapon: at each interval it repairs the player's ship
// by its heal rate (GetHPS: WeaponManager dps of its level, per second) times the interval.
using UnityEngine;

[System.Serializable]
public class RepairRobotController : WeaponController
{
	public CatController cat;
	public WeaponType weaponType = WeaponType.RepairRobot;
	public float baseInterval = 1;
	public Animation repairAnimation;
	public AudioClip repairClip;
	
	protected bool ready = true;
	float toggle;
	float intervalFactor = 1;
	
	public override void Awake () {
		if(cat == null)
			cat = GetComponent(typeof(CatController)) as CatController;
		base.Awake();
		if(cat != null && cat.isCatPreview)
			SetLevel(1);
	}
	
	public virtual float GetHPS (int _level) {
		return WeaponManager.Instance().GetCatDps(weaponType, _level);
	}
	
	public override float GetSpeed () {
		return 1 / baseInterval;
	}
	
	public override void Update () {
		float interval = baseInterval * intervalFactor;
		if(toggle < interval)
			toggle += TimerController.deltaTime;
		else if(ready)
		{
			toggle -= interval;
			Repair(interval);
		}
	}
	
	protected virtual void Repair (float _interval) {
		if(repairAnimation != null)
			repairAnimation.Play();
		PlaySound();
		if(!cat.isCatPreview)
			PlayerController.Instance().Heal(GetHPS(cat.level) * _interval);
	}
	
	public virtual void PlaySound () {
		if(repairClip != null && !cat.isCatPreview)
			AudioManager.Instance().PlaySFX(repairClip);
	}
	
	public override void SetTarget () {
	}
	
	public override void PowerUp () {
		intervalFactor = 0.5f;
	}
	
	public override void PowerDown () {
		intervalFactor = 1;
	}
}
