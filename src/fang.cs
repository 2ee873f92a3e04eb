/*
 * Launches pooled "fangs" at enemies in range. Awake finds the CatController on the same
 * GameObject and registers its callbacks. Start builds the pool from the prefab chosen by LevelUp.
 * Fangs are launched from OnTriggerStay, which runs for every collider in range, and from the
 * cat's SetTarget callback. LaunchFang applies the rate limit itself, so Update only advances
 * shootToggle and switches between idle and fight visuals depending on whether CheckFang finds any
 * fang alive. OnDestroy marks live fangs with toDestroy and destroys idle ones.
 */
using UnityEngine;


[System.Serializable]
public class FunnelController  : WeaponController
{
    public WeaponFlag flag;
    public float shootToggle = 0;
    public float shootInterval = 0.1f;
    public Fang[] fangPool;//piont array
    public int fangPoolSize = 10;
    public GameObject fang;//fang
    /// <summary>
    /// Base damage per fang. LevelUp sets it to 38% of the cat's DPS, truncated to an int.
    /// </summary>
    public int damage = 50;
    public Transform myTransform;
    public exSprite graphics;
    public int baseDamage;
    private CatController cat;
    
    public GameObject[] fangObjs;
    public GameObject idleObj;
    public GameObject fightObj;
    
    public exSpriteAnimation idleAnimation;
    public exSpriteAnimation fightAnimation;
    
    /// <summary>
    /// Per-fang damage multiplier: 2 while powered up, 1 otherwise.
    /// </summary>
    public float damageFactor = 1;
    
    public AudioClip fangClip;
	
	// Awake is called when the script instance is being loaded.
	public override void  Awake (){
        myTransform = transform;
        //等级控制
        cat = GetComponent(typeof(CatController)) as CatController;
        if(cat != null) 
        {
            cat.levelUpFunc = LevelUp;
            cat.setTargetFunc = SetTarget;
			
            cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
            if(cat.isCatPreview)SetLevel(1);
		}
        
        if(fightObj != null)
        {
            fightObj.SetActive(false);
            idleObj.SetActive(true);
            
            idleAnimation.Play("FunnelCat_Idle");
            
        }
        
    }
    
    public override void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }
    
    // Use this for initialization
	public override void  Start (){
        //多少个fang
        fangPool = new Fang[fangPoolSize];
        //实例化fang
        for(var i = 0; i < fangPool.Length; i++){
            GameObject fangWithout = (GameObject)GameObject.Instantiate(fang, transform.position, transform.rotation);
            fangPool[i] = fangWithout.GetComponent(typeof(Fang)) as Fang;
            fangPool[i].flag = flag;
            fangWithout.SetActive(false);
        }
    }
    
    /// <summary>
    /// Returns true as soon as any pooled fang's entity is alive. Update uses this to show the
    /// fight visuals.
    /// </summary>
    public virtual bool CheckFang()
    {
        for(var i = 0; i < fangPool.Length; i++){
            if (fangPool[i].ent.alive) return true;
        }
        return false;
    }
    
    public override void  OnTriggerStay ( Collider other  ){
        if(flag == WeaponFlag.Player) {
            if (other.collider.CompareTag("Enemy"))//碰撞蓝色气泡
            {
                // While the cat has a target, every enemy trigger contact fires at that target and
                // not at the enemy that touched the trigger. It returns even when the target
                // cannot be targeted.
                if(cat.target != null)
                {
                    if (cat.target.CanTarget()) LaunchFang(cat.target.transform);
                    return;
                }
                
                Entity ent = other.collider.GetComponent(typeof(Entity)) as Entity;
                if (ent.alive && ent.collider.enabled && ent.CanTarget() && other.collider.enabled) LaunchFang(other.collider.transform);
            }
        }
        else if (flag == WeaponFlag.Enemy) {
            //碰vs碰出 funnel发射针
            if (other.collider.CompareTag("Player"))//碰撞绿色气泡
            {
                // Enemy funnels fire at any collider tagged Player, with no liveness check.
                LaunchFang(other.collider.transform);
            }
        }
    }
    
    // Update is called once per frame
	public override void  Update (){
        // The timer grows only while it is below the interval, so idle time saves up at most about
        // one shot's worth.
        if (shootToggle < shootInterval) shootToggle += TimerController.deltaTime;

        if(flag == WeaponFlag.Player)//player
        {
            if (CheckFang())
			{
                if(!fightObj.activeInHierarchy)
                {
                    if(!fightAnimation.IsPlaying("FunnelCat_Attack")) fightAnimation.Play("FunnelCat_Attack");
                    fightObj.SetActive(true);
                    idleObj.SetActive(false);
                }
			}
			else 
			{
                if(!idleObj.activeInHierarchy)
                {
                    if(!idleAnimation.IsPlaying("FunnelCat_Idle")) idleAnimation.Play("FunnelCat_Idle");
                    fightObj.SetActive(false);
                    idleObj.SetActive(true);
                }
			}
        }
    }
    
    //launching a fang函数
    public virtual void  LaunchFang ( Transform _target  ){
        //interval
        if (shootToggle < shootInterval) return;
        // Subtracting the interval keeps the small overshoot. For example, interval 0.1 and toggle
        // 0.11 leave 0.01. The time is used up even when the loop below finds no free fang.
        shootToggle -= shootInterval;
        
        
        for(var i = 0; i < fangPool.Length; i++){
            if (!fangPool[i].ent.alive){
                
                
                if(audio != null && cat != null && !(cat.isCatPreview || cat.isCatPreview) )AudioManager.Instance().PlaySFX(fangClip);

				
                // Truncated after all factors are multiplied. For example, 50 × 2 × 1.1 gives 110.
                fangPool[i].damage = (int)(damage * damageFactor*PlayerController.Instance().damageFactor);
                // The fang is positioned at this funnel and given it as home, then detached with
                // parent = null so that it moves in world space and not with the cat.
                fangPool[i].Reset(myTransform);
                fangPool[i].SetHome(myTransform);
                fangPool[i].SetTarget(_target);
                fangPool[i].flag = flag;
                fangPool[i].myTransform.parent = null;
                break;
            }
        }
    }
    //折断fangPool
    public override void  OnDestroy (){
        if (fangPool == null) return;
        for(var i = 0; i < fangPool.Length; i++){
            if (fangPool[i].ent.alive) fangPool[i].toDestroy = true;
            else if (fangPool[i] != null) Destroy(fangPool[i].gameObject);
        }
    }
    
    public override void SetTarget()
    {
        // Goes through LaunchFang, so a target handed over by the cat is attacked only if the
        // interval has passed and a fang is free.
        LaunchFang(cat.target.transform);
    }
    
    public override void LevelUp()
    {
        WeaponManager wm = WeaponManager.Instance();
        // Example: a DPS of 100 gives a damage of 38 per fang.
        damage = (int)(wm.GetCatDps( WeaponType.Funnel) * 0.38f);
        fang = fangObjs[cat.level];
    }
    
    public override float GetDamage( int _level)
    {        
        return  WeaponManager.Instance().GetCatDps( WeaponType.Funnel,_level) * 0.38f;
    }
    
     public override float GetDPS( int _level)
    {
        return WeaponManager.Instance().GetCatDps(WeaponType.Funnel,_level);
    }
    public override float GetSpeed()
    {
        // About 2.63 per second. GetDamage × GetSpeed gives back the DPS: 0.38 × DPS × (1/0.38).
        return 1/0.38f;
    }
    public override int GetRange()
    {
        return (int)(GetComponent(typeof(SphereCollider)) as SphereCollider).radius;
    }
    public override void RankUp()
    {
    }
    
	public override void  PowerUp ()
	{
        damageFactor = 2;
	}
	
	public override void  PowerDown ()
	{
        damageFactor = 1;
	}
    
}
