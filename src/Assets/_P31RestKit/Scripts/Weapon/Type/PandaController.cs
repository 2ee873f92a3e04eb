/*
 * Fires pooled QigongBall projectiles at up to maxTargetCount enemies. LevelUp runs from Awake for
 * previews, or through the cat's level-up callback, and must set ballObj and ballPoolSize before
 * Start builds the pool. Update does nothing until the Ready animation event. After that it counts
 * up to attackInterval and then plays the attack animation, whose Attack event gives one idle ball
 * to each target. Targets come from enemies inside the trigger or from the cat's chosen target.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PandaController : WeaponController
{
	private CatController cat;
	public Animator anim;
	List<Entity> target=new List<Entity>();
	int maxTargetCount=2;
	
	private Transform myTransform;
	
	QigongBall[] ballPool;
	int  ballPoolSize=10;
	
	GameObject ballObj;
	
	public GameObject[] ballPrefab;
	public Transform ballTransform;
	
	private bool ready=false;
	
	private float damage;
	
	private float attackInterval=4f;
	private float attackToggle;
	
	public AudioClip fireClip;
	
	// Use this for initialization
	public override void Awake() {
		myTransform= transform;
		
		cat = GetComponent("CatController") as CatController;
		
		if(cat!=null)
		{
			cat.levelUpFunc=LevelUp;
			cat.powerUpFunc=PowerUp;
			cat.powerDownFunc=PowerDown;
			cat.setTargetFunc=SetTarget0;
			
			if(cat.isCatPreview)
				SetLevel(1);
		}
	}
	
	public override void Start () {
		// Sized by ballPoolSize, which LevelUp sets to 4 or 6; ballObj must already be set here.
		ballPool=new QigongBall[ballPoolSize];
		if(target==null)	target=new List<Entity>();
		
		for(var i=0;i<ballPoolSize;i++){
			ballPool[i]=((GameObject)Instantiate(ballObj)).GetComponent(typeof(QigongBall)) as QigongBall;
			ballPool[i].gameObject.SetActive(false);
		}
		
		attackToggle=attackInterval;
	}
	
	public override void SetLevel (int _level) {
		cat.level=_level;
		
		LevelUp();
	}
	
	public override void OnDestroy () {
		if(ballPool==null)	return;
		for(var i=0;i<ballPool.Length;i++){
			// Balls still in flight are flagged to destroy themselves, and idle ones are destroyed
			// now.
			if(ballPool[i].ent.alive)
				ballPool[i].toDestroy=true;
			else if(ballPool[i]!=null)
				Destroy(ballPool[i].gameObject);
		}
	}
	
	public virtual void Attack () {
		if(cat!=null && !cat.isCatPreview)	AudioManager.Instance().PlaySFX(fireClip);
		
		List<QigongBall> availableBall=new List<QigongBall>();
		
		for(var i=0;i<ballPool.Length;i++)
		{
			if(!ballPool[i].ent.alive)
			{
				availableBall.Add(ballPool[i]);
				// Takes no more idle balls than the target cap, so when fewer balls are free than
				// targets, the extra targets get none.
				if(availableBall.Count>=maxTargetCount)
					break;
			}
		}
	
		for(var t=0;t<target.Count;t++)
		{
			for(var n=0;n<availableBall.Count;n++)
			{
				if(!availableBall[n].HasTarget())
				{
					availableBall[n].Init(ballTransform);
					availableBall[n].SetTarget(target[t]);
					availableBall[n].SetDamage(damage * PlayerController.Instance().damageFactor);
					// The timer resets only if a ball was assigned; otherwise Update keeps
					// requesting the attack animation every frame.
					attackToggle=0;
					break;
				}
			}
		}
	}
	
	public virtual void Ready () {
		ready=true;
	}
	
	
	// Update is called once per frame
	public override void Update () {
		if(!ready)
			return;
		
	    for(var i=0;i<target.Count;i++)
			if(target[i]==null)
				target.Remove(target[i]);
	

		if(attackToggle<attackInterval)
			attackToggle+=TimerController.deltaTime;
		else if(target.Count>0)	anim.Play("CAT13_attack");
	}


	public override void OnTriggerStay (Collider other) {
		if(other.CompareTag("Enemy")){
			var ent = other.GetComponent(typeof(Entity)) as Entity;
			if(ent!=null && ent.CanTarget())
				SetTarget(ent);
		}
	}
	
	public virtual bool CheckInTarget (Entity _ent) {
		if(target.Contains(_ent)) return true; return false;
	}
	
	
	public override void SetTarget (Entity _target) {
		// Caps targets found by the trigger; CheckInTarget skips duplicates.
		if(target.Count>=maxTargetCount)
			return;
		
		if(!CheckInTarget(_target))
			target.Add(_target);
	}
	
	public override void SetTarget0 () {
		// Replaces all trigger-found targets with the cat's own target, without the cap check.
		target.Clear();
		if(!CheckInTarget(cat.target))	target.Add(cat.target);
	}
	
	public override void PowerUp(){
		anim.speed=1;
		PlayerController.Instance().HealBuffOn();
	}
	
	public override void PowerDown(){
		anim.speed=1;
	}
	
	public virtual int GetTargetCount (int _level) {
		// Levels 1–2 give one target, 3–6 give two, and 7 and up give three.
		if(_level>2)
		{
			if(_level>=7)
				return 3;
			else
				return 2;
		}
		else
			return 1;
	}
	
	public override float GetDamage (int _level) {
		WeaponManager weaponManager = WeaponManager.Instance();
		return weaponManager.GetCatDps(WeaponType.PandaCat,_level);
	}
	
	public override float GetDPS (int _level) {
		WeaponManager weaponManager = WeaponManager.Instance();
		return weaponManager.GetCatDps(WeaponType.PandaCat,_level);
	}
	
	public override void LevelUp () {
		// For example, a DPS of 120 becomes 2 per frame, which Attack then scales by the player's
		// damageFactor.
		damage=GetDamage(cat.level)/60;	// 1 second 60 frame
	
		maxTargetCount=GetTargetCount(cat.level);
		
		// Level picks the prefab and pool size: level 2 or below uses the first prefab and 4
		// balls, 3–5 the second and 6, and 6 or above the third and 6.
		if(cat.level<=2){
			ballObj=ballPrefab[0];
			ballPoolSize=4;
		}
		else if(cat.level<6){
			ballPoolSize=6;
			ballObj=ballPrefab[1];
		}
		else{
			ballPoolSize=6;
			ballObj=ballPrefab[2];
		}
	}
}
