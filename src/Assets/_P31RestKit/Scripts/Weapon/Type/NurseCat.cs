/*
 * Restores energy to the equipped non-nurse cat with the lowest energy, on a repeating cycle.
 * Update alternates between two stages. The waiting stage counts up to interval scaled by
 * intervalFactor, and the heal stage lasts healInterval. The single toggle timer carries its
 * overshoot from one stage into the next. HealAction swaps in the action sprite, Heal picks the
 * target again at the heal stage's midpoint and adds healEnergy, and HealFinish swaps the idle
 * sprite back. The owning cat's callbacks, wired in Awake, drive LevelUp and the PowerUp/PowerDown
 * interval scaling.
 */
using UnityEngine;

[System.Serializable]
public class NurseCat : WeaponController
{
	float toggle=0;
	public float interval=2;
	public float healInterval=.5f;
	public CatController cat;
	
	public float healEnergy=10;
	
	public GameObject actionObj;
	public GameObject idleObj;
	public exSpriteAnimation actionAnimation;
	public CatController targetCat;
	private int stage=0;
	
	private InputManager im;
	public ParticleEmitter heart;
	public GameObject heartPrefab;
	
	/// <summary>
	/// Multiplies interval: PowerUp sets it to 0.5 so heals start twice as often, and PowerDown
	/// restores 1.
	/// </summary>
	private float intervalFactor=1;
	
	public float baseHeal;
	public float baseInterval;
	
	// Use this for initialization
	public override void Awake () {
		im = InputManager.Instance();
		
		if(cat!=null)
		{
			cat.levelUpFunc=LevelUp;
			cat.setTargetFunc=SetTarget;
			cat.powerUpFunc=PowerUp;
			cat.powerDownFunc=PowerDown;
		}
		
		idleObj.SetActive(true);
		actionObj.SetActive(false);
	}
	
	public override void Start () {
	}
	
	// Update is called once per frame
	public override void Update () {
		float tempInterval=interval*intervalFactor;

		if(stage==0)
		{
			if(toggle<tempInterval)
				toggle+=TimerController.deltaTime;
			else if(targetCat!=null)
			{
				toggle+=TimerController.deltaTime;
				// Keeps the overshoot. With tempInterval 2, toggle 2.01 and a delta of 0.02,
				// toggle becomes 0.03 when the heal stage starts.
				toggle-=tempInterval;
				stage=1;
				HealAction();
			}
			else
				SerachCat();
		}
		else if(stage==1)
		{
			if(toggle<healInterval)
			{
				// Calls Heal once, in the frame whose step crosses the midpoint. For example,
				// healInterval 0.5, toggle 0.2 and delta 0.1 give 0.3, which is past 0.25.
				if(toggle<healInterval/2 && (toggle+TimerController.deltaTime)>healInterval/2)
					Heal();
				toggle+=TimerController.deltaTime;
			}
			else
			{
				toggle+=TimerController.deltaTime;
				toggle-=healInterval;
				HealFinish();
			}
		}
	}
	
	public virtual void SerachCat () {
		// Only cats below 100 energy qualify; if none does, targetCat keeps its previous value.
		float minEnergy=100;
		for(int i=0;i<im.equipSlots.Length;i++) if(im.equipSlots[i].weaponObj!=null && im.equipSlots[i].weapon!=null && im.equipSlots[i].weapon.type!=WeaponType.Nurse&& (im.equipSlots[i].cat.GetEnergy()<minEnergy))
			{
				minEnergy = im.equipSlots[i].cat.GetEnergy();
				targetCat = im.equipSlots[i].cat;
			}
	}
	
	public virtual void HealAction () {
		if(!actionObj.activeInHierarchy){
			idleObj.SetActive(false);
			actionObj.SetActive(true);
		}
		
		actionAnimation.Stop();
		actionAnimation.PlayDefault();
	}
	
	public virtual void Heal () {
		SerachCat();
		
		if(targetCat!=null)
		{
			if(!cat.isCatPreview)
			{
				targetCat.AddEnergy(healEnergy);
				targetCat.ShowText("^ ^",.5f,true);
			}
			GenerateHeart(targetCat.transform.position+new Vector3(0,10,-.5f));
		}
		
	}
	
	public virtual void HealFinish () {
		stage=0;
		
		if(!idleObj.activeInHierarchy){
			idleObj.SetActive(true);
			actionObj.SetActive(false);
		}
	}
	
	public virtual void GenerateHeart (Vector3 _pos) {
		Instantiate(heartPrefab, _pos, Quaternion.identity);
	}
	
	public override void LevelUp () {
		// Heal amount per cycle is a per-second rate times baseInterval, for example 4 × 2 = 8.
		healEnergy = WeaponManager.Instance().GetCatDps(WeaponType.Nurse) * baseInterval;
		interval=baseInterval;
	}
	
	public virtual float GetHeal(int _level) {
		return WeaponManager.Instance().GetCatDps(WeaponType.Nurse,_level) * baseInterval;
	}
	
	public override float GetSpeed () {
		return 1/baseInterval;
	}
	
	public override void RankUp () {
	}
	
	public override void PowerUp(){
		intervalFactor=.5f;
	}
	
	public override void PowerDown(){
		intervalFactor=1;
	}
	
	public override void SetTarget () {
	}
}
