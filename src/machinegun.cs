/*
 * Fires pooled bullets from a gun that turns toward its target. Awake registers the cat callbacks,
 * using SetTarget0 to copy cat.target, and points the gun at -90°. Start builds the pool from the
 * prefab chosen by LevelUp. Each Update either adds frame time to MGshootToggle or, once the
 * interval is reached, checks which side the target is on, snaps the gun to the aim angle and
 * calls Shoot. The gun then eases toward originRotation. Player guns only engage targets to their
 * right and Enemy guns only targets to their left.
 */
using UnityEngine;

[System.Serializable]
public class MachineGunController  : WeaponController
{
    public float MGshootToggle = 0;
    public float MGshootInterval = 0.2f;
    public float bulletSpeed;
    public GameObject bullet;
    private Bullet[] bulletPool;//piont array
    public int bulletPoolSize = 30;
    private Transform myTransform;
    public WeaponFlag flag;
    public float damage = 10;
    public Entity target;
    
    public Transform gun;
    /// <summary>
    /// Angle on z that the gun eases toward. Update sets it from the target, and for a Player gun
    /// with no target it is set to -89.
    /// </summary>
    private float originRotation;
    public exSprite graphics;
    public float baseDamage;
    public float baseInterval;

    public CatController cat;
    
    public bool freezeRotate;
    
    public AudioClip[] mgClip;
    
    public Transform bulletTransform;
    
    public GameObject[] bulletObjs;
    
    public Animation gunAnimation;
    
    /// <summary>
    /// Multiplies MGshootInterval. It is changed by PowerUp, PowerDown or SetShootIntervalFactor.
    /// </summary>
    private float MGshootIntervalFactor = 1.0f;
    
    public GameObject shootingBoom;
	
	// Awake is called when the script instance is being loaded.
	public override void  Awake (){
        myTransform = transform;
        if(cat != null) 
        {
            cat.levelUpFunc = LevelUp;
            cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
			
            cat.setTargetFunc = SetTarget0;
            if(cat.isCatPreview)SetLevel(1);
        }

        if(gun != null)
        {
            int angle = -90;
            gun.eulerAngles = new Vector3(gun.eulerAngles.x, gun.eulerAngles.y, angle);
            originRotation = -90;
        }
	}
    
    public override void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }
    
    // Use this for initialization
    public override void  Start (){
        //多少个bullet
        bulletPool = new Bullet[bulletPoolSize];
        //实例化bullet
        for(var i = 0; i < bulletPool.Length; i++){
            GameObject bulletWithout = (GameObject)GameObject.Instantiate(bullet, transform.position, transform.rotation);
            bulletPool[i] = bulletWithout.GetComponent(typeof(Bullet)) as Bullet;
            bulletWithout.SetActive(false);
        }
        
        // After Start, the gun is never null, so a gun with no separate barrel rotates the whole
        // object.
        if (gun == null) gun = myTransform;
    }
    
    // Update is called once per frame
	public override void  Update (){
        
        float MGshootInterval_now = MGshootIntervalFactor * MGshootInterval;
     
        if (MGshootToggle < MGshootInterval_now) 
        {
            MGshootToggle += TimerController.deltaTime;
        }
	    else if (target != null) {
            if (target.alive && target.collider.enabled) {
                //转向
                if(!freezeRotate)
                {
                    Vector3 diff = target.myTransform.position - myTransform.position;
                    // Vector3.Angle is unsigned. A target straight to the right gives 90, so a
                    // Player gun sets -90. A target straight to the left gives 90 for an Enemy
                    // gun, which sets +90.
                    float angle = Vector3.Angle(diff, Vector3.up);
                    
                    if(flag == WeaponFlag.Player)
                    {
                        if (diff.x > 0) originRotation = -angle;
                        else target = null;
                    }
                    if(flag == WeaponFlag.Enemy)
                    {
                        if (diff.x > 0) target = null;
                        else originRotation = angle;
                    }
                }
                
                float AngleZ = originRotation;
                // The gun is snapped to the aim angle before Shoot, so a bullet fired from
                // bulletTransform leaves along the current aim.
                gun.eulerAngles = new Vector3(gun.eulerAngles.x, gun.eulerAngles.y, AngleZ);
                
                //射
                Shoot();
                // Keeps the overshoot past the interval, the same way as the missile launcher, so
                // the firing rate does not drift.
                MGshootToggle += TimerController.deltaTime;
                MGshootToggle -= MGshootInterval_now;
            }
            else target = null;
        }
        
        // A Player gun with no target goes back to its rest angle. Enemy guns keep their last
        // angle.
        if(target == null && flag == WeaponFlag.Player) originRotation = -89;
        
        if(gun != null)
        {
            // Eases toward originRotation by deltaTime × 15 of the remaining angle. At 60 fps that
            // is about 25% per frame, and LerpAngle takes the short way around 360°.
            float Rotation_z = Mathf.LerpAngle(gun.eulerAngles.z, originRotation, TimerController.deltaTime*15);
            gun.eulerAngles = new Vector3(gun.eulerAngles.x, gun.eulerAngles.y, Rotation_z);
        }
    }

    public override void SetTarget( Entity _target )
    {
        target = _target;
    }

    public override void  OnTriggerStay ( Collider other  ){
        if (target != null )return;
        if (flag == WeaponFlag.Player) {
            if (other.CompareTag("Enemy"))//碰蓝色气泡
            {
                Entity ent = other.collider.GetComponent(typeof(Entity)) as Entity;
                if (ent.CanTarget()) {
                    // Only enemies whose x is greater than the gun's are taken, matching the side
                    // check in Update.
                    if (other.collider.transform.position.x - myTransform.position.x > 0) SetTarget(ent);
                }
            }
        } else if (flag == WeaponFlag.Enemy) {
            //发射子弹
            if (other.CompareTag("Player"))//碰绿色气泡
            {
                SetTarget(other.collider.GetComponent(typeof(Entity)) as Entity);
            }
        }
    }
    
    //shooting 子弹
    public  virtual void  Shoot (){
        if (mgClip.Length > 0) //子弹音效
        {
            AudioManager am = AudioManager.Instance();
			
            // Random.Range with ints excludes the upper bound, so the index is always valid. The
            // sound plays even when no free bullet is found.
            if(cat != null && !cat.isCatPreview)am.PlaySFX(mgClip[Random.Range(0, mgClip.Length)]);
        }
        for(var i = 0; i < bulletPool.Length; i++){
            if (!bulletPool[i].alive){
                if(gunAnimation != null) gunAnimation.Play();
                
                bulletPool[i].Reset(bulletTransform);
                bulletPool[i].flag = flag;
                // Truncated to an int after the player's global factor is applied. For example, 6
                // × 1.5 gives 9.
                bulletPool[i].damage = (int) (damage * PlayerController.Instance().damageFactor);
                bulletPool[i].speed = bulletSpeed;
                if (target != null) bulletPool[i].target = target.gameObject;
                break;
            }
        }
    }
    
    //折断bulletPool
    public override void  OnDestroy (){
        if (bulletPool == null) return;
        for(var i = 0; i < bulletPool.Length; i++){
            if (bulletPool[i].alive) bulletPool[i].toDestroy = true;
            else if (bulletPool[i] != null) Destroy(bulletPool[i].gameObject);
        }
    }
    
    public override void SetTarget0()
    {
        target = cat.target;
    }
    
    public override void LevelUp()
    {
        // GetDamage multiplies DPS by baseInterval, so at one bullet per baseInterval the DPS is
        // matched. For example, DPS 30 and baseInterval 0.2 give 6 per bullet.
        damage = GetDamage(cat.level);
        MGshootInterval = baseInterval;
        // bulletObjs needs an entry at every cat.level index used. The new prefab matters only for
        // a pool built after this call.
        bullet = bulletObjs[cat.level];
    }
    
    public override float GetDamage(int _level)
    {
        WeaponManager wm = WeaponManager.Instance();

        return wm.GetCatDps(WeaponType.MachineGun,_level) * baseInterval;
    }
    
    public override float GetDPS(int _level)
    {
		WeaponManager wm = WeaponManager.Instance();
		return wm.GetCatDps(WeaponType.MachineGun,_level);
    }
    
    public override float GetSpeed()
    {
        return 1/baseInterval;
    }
    public override int GetRange()
    {
        return (int) ( GetComponent(typeof(SphereCollider)) as SphereCollider ).radius;
    }

	public override void  PowerUp ()
	{
        // Shortens the interval by a factor of 1.15. For example, 0.2 s becomes about 0.174 s.
        MGshootIntervalFactor = 1.0f / 1.15f;
	}
	
	public override void  PowerDown ()
	{
        MGshootIntervalFactor = 1;
	}
    
    public virtual void SetShootIntervalFactor( float _factor )
    {
        // Sets the factor directly and replaces any power-up value. For example, 0.5 halves the
        // interval, which doubles the rate of fire.
        MGshootIntervalFactor = _factor;
    }
}
