/*
 * Fires pooled missiles at one target at a fixed interval. Awake registers the cat callbacks, and
 * for a preview cat it runs LevelUp so that missle holds the prefab for that level. Start then
 * builds the pool from that prefab. Update adds frame time to shootToggle and, once the interval
 * is reached and the target is still valid, LaunchMissle reuses the first missile whose entity is
 * not alive. OnDestroy destroys idle pool missiles and marks in-flight ones with toDestroy.
 */
using UnityEngine;

[System.Serializable]
public class MissleLauncherController  : WeaponController
{
    public GameObject missle;
    private float shootToggle = 0;
    public float shootInterval = 1;
    /// <summary>
    /// Filled once in Start with misslePoolSize missiles. A missile counts as free when its
    /// ent.alive is false.
    /// </summary>
    public Missle[] misslePool;//piont array
    public int misslePoolSize = 10;
    public Transform myTransform;
    public WeaponFlag flag;
    public float damage;
    
    public exSprite graphics;
    
    public float baseDamage;
    public float baseInterval;
    
    public CatController cat;
    
    public Entity target;
    
    public Transform missleTransform;
    
    public GameObject[] missleObjs;
    
    public Animation missCatAnimation;
    
    /// <summary>
    /// Multiplies shootInterval. PowerUp sets it to 1/1.15, which gives 15% more shots per second,
    /// and PowerDown sets it back to 1.
    /// </summary>
    public float shootIntervalFactor = 1;
    
    public AudioClip missileLaunchClip;
    
    public GameObject fireGlow;
	
	// Awake is called when the script instance is being loaded.
	public override void  Awake (){
        myTransform = transform;
        if(cat != null) 
        {
            cat.levelUpFunc = LevelUp;
            cat.setTargetFunc = SetTarget;
            cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
			
            if(cat.isCatPreview)SetLevel(1);
        }
	}
    
    public override void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }
    
    // Use this for initialization
	public override void  Start (){

        //多少个missle
        misslePool = new Missle[misslePoolSize];
        //实例化missle
        for(var i = 0; i < misslePool.Length; i++){
            // Uses whatever prefab missle holds at Start. A later LevelUp changes missle but does
            // not rebuild this pool.
            GameObject missleWithout = (GameObject)GameObject.Instantiate(missle, transform.position, transform.rotation);
            misslePool[i] = missleWithout.GetComponent(typeof(Missle)) as Missle;
            misslePool[i].flag = flag;
            missleWithout.SetActive(false);

        }
    }
    
    // Update is called once per frame
	public override void  Update (){
        float shootInterval_now = shootIntervalFactor*shootInterval;
        // While waiting, the timer keeps growing even when there is no target, so the first shot
        // at a new target can fire at once.
        if (shootToggle < shootInterval_now) shootToggle += TimerController.deltaTime;
	    else if (target != null) {
            if (target.alive && target.collider.enabled) {
                // Adding the frame time and then subtracting the interval keeps the remainder. For
                // example, with interval 1, toggle 1.02 and frame 0.016, the new toggle is 0.036,
                // so the firing rate does not drift.
                shootToggle += TimerController.deltaTime;
                shootToggle -= shootInterval_now;
                LaunchMissle(target.myTransform);
            }
            else target = null;
        }
    }

    public override void  OnTriggerStay ( Collider other  ){
        if (target != null) return;
        if (flag == WeaponFlag.Player) {
            if (other.collider.CompareTag("Enemy"))//碰蓝色气泡
            {
                Entity ent = other.collider.GetComponent(typeof(Entity)) as Entity;
                // Player launchers take only enemies that are alive, have an enabled collider and
                // pass CanTarget. Enemy launchers take any collider tagged Player.
                if (ent.alive && ent.collider.enabled && ent.CanTarget()) target = ent;
            }
        } else if (flag == WeaponFlag.Enemy) {
            //碰vs碰出 发射bullet
            if (other.collider.CompareTag("Player"))//碰绿色气泡
            {
                target = other.collider.GetComponent(typeof(Entity)) as Entity;
            }
        }
    }

    //launch a missle "发射导弹"
    public virtual void  LaunchMissle ( Transform _target  ){
        // The shot interval has already been used up before this scan. If every missile is alive,
        // nothing is launched and that shot is lost.
        for(var i = 0; i < misslePool.Length; i++){
           if (!misslePool[i].ent.alive){
                if(fireGlow != null)Instantiate(fireGlow, missleTransform.position, Quaternion.identity);
                if(missCatAnimation != null) missCatAnimation.Play();
                
                if(cat != null && !cat.isCatPreview) AudioManager.Instance().PlaySFX(missileLaunchClip);
				
                misslePool[i].Reset(missleTransform);
                misslePool[i].SetTarget(_target);
                misslePool[i].flag = flag;
                // Takes the player's global damage factor at launch time, so a missile already in
                // flight keeps the damage it was given.
                misslePool[i].damage = damage * PlayerController.Instance().damageFactor;
                break;
            }
        }
    }
    
    public override void SetTarget()
    {
        target = cat.target.gameObject.GetComponent(typeof(Entity)) as Entity;
    }
    
    //折断misslePool
    public override void  OnDestroy (){
        if (misslePool == null) return;
        for(var i = 0; i < misslePool.Length; i++){
            if (!misslePool[i].ent.alive) {
                if (misslePool[i] != null) Destroy(misslePool[i].gameObject);
            }
            else misslePool[i].toDestroy = true;
        }
    }
    
    public override void LevelUp()
    {
        WeaponManager wm = WeaponManager.Instance();
        // Damage per missile equals DPS times the interval, so one missile every baseInterval
        // seconds matches the DPS. For example, DPS 40 and interval 1.5 give 60 per missile.
        damage = wm.GetCatDps(WeaponType.MissleLauncher) * baseInterval;
        shootInterval = baseInterval;
        // missleObjs needs an entry at every cat.level index used.
        missle = missleObjs[cat.level];
    }
    public override float GetDamage( int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.MissleLauncher,_level)*baseInterval;
    }
    public override float GetDPS( int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.MissleLauncher,_level);
    }
    public override float GetSpeed()
    {
        // Shots per second. A baseInterval of 1.5 gives about 0.67.
        return 1/baseInterval;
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
        shootIntervalFactor = 1.0f / 1.15f;
	}
	
	public override void  PowerDown ()
	{
        shootIntervalFactor = 1;
	}
    
}
