/*
 * Runs a continuous beam weapon that deals damage every frame while it holds a target, instead of
 * firing projectiles. Awake hands LevelUp, SetTarget, PowerUp and PowerDown to the CatController
 * as callbacks and starts the idle visuals. OnTriggerStay and SetTarget choose the target. Update
 * ramps a 0→1 toggle that raises both the beam's alpha and its damage, and aims the sprite and the
 * LineRenderer through LaserToTarget. LevelUp has to run before a Player-flagged Update finds a
 * target, because it fills minDamage and picks the LineRenderer stored in line.
 */
using UnityEngine;

[System.Serializable]
public class LaserGunController : MonoBehaviour {
    
    public exSprite laser;
    public WeaponFlag flag;

    /// <summary>
    /// Damage per second, recomputed each frame from toggle. Update multiplies it by deltaTime
    /// before calling Hurt.
    /// </summary>
    public float damage;//傷害一秒
    public float maxDamage;
    public Entity ent;

    /// <summary>
    /// Ramp from 0 to about 1 since the current target was taken. It is set back to 0 whenever the
    /// target changes or is lost.
    /// </summary>
    private float toggle = 0;
    public float speed = 1;
    
    public CatController cat;

    public Enemy target;
    public PlayerController target0;

    public float baseMaxDamage = 1;
    public float baseSpeed = 0.3f;

    public exSprite graphics;
    public Transform myTransform;

    public GameObject idleObj;
	public GameObject fightObj;

    public exSpriteAnimation idleAnimation;
    
    public float damageFactor = 1;
    /// <summary>
    /// Has no initializer. The Player ramp moves only while it is non-zero: PowerDown sets it to 1
    /// and PowerUp sets it to 1.2.
    /// </summary>
    public float speedFactor;
    
    public AudioClip laserClip;
	
	
    public GameObject hit;
    public LineRenderer laserRainbow;
    public LineRenderer laserRed;
    public LineRenderer laserBlue;

    private LineRenderer line;
    
    private float minDamage;
    /// <summary>
    /// Width of the damage ramp. LevelUp sets minDamage to maxDamage minus this value, so a fully
    /// ramped beam reaches maxDamage.
    /// </summary>
    private float DAMAGE_SPACE = 20f;
    
    
	public void  Awake (){
        if(cat != null) {
            cat.levelUpFunc = LevelUp;
            cat.setTargetFunc = SetTarget;
			
            cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
            // A preview cat is forced to level 1, so the beam scale and the line are set up even
            // without a normal level-up.
            if(cat.isCatPreview)SetLevel(1);
        }
        if(fightObj != null)
        {
            fightObj.SetActive(false);
            idleObj.SetActive(true);
            
            idleAnimation.Play("LaserCatAnimation");
            
        }
    }
    
    public void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }
    // Update is called once per frame
	public void Update (){
        if (flag == WeaponFlag.Player) 
        {
            // The collider check lets the beam drop an enemy whose collider has been turned off
            // even though it is still alive.
            if (target != null && target.ent.alive && target.collider.enabled) //if equals gun "aim" "shoot"
		  {
                // The ramp stops once toggle reaches 1, but the last step can overshoot. For
                // example, 0.95 + 0.1 gives 1.05, which puts damage a little above maxDamage.
                if (toggle < 1) 
                {
                    toggle += TimerController.deltaTime * speed * speedFactor;//把etime给成本身系统时间
                    // Scaling by 0.9 keeps the Player beam slightly translucent at full charge.
                    float alpha = toggle * 0.9f;
                    Color newColor = laser.color;
                    newColor.a = alpha;
                    laser.color = newColor;
                }
                LaserToTarget(target.transform);
                // Example with maxDamage 50: minDamage is 30, so the damage is 30 at toggle 0, 40
                // at 0.5 and 50 at 1, all times damageFactor.
                damage = (minDamage + DAMAGE_SPACE*toggle)*damageFactor;
                
                target.Hurt(damage*TimerController.deltaTime*PlayerController.Instance().damageFactor, HurtType.Beam,WeaponType.LaserGun);
                
                // Visuals are swapped only when the state differs, so SetActive is not called
                // every frame.
                if(!fightObj.activeInHierarchy)
                {
                    fightObj.SetActive(true);
                    idleObj.SetActive(false);
                }
                line.gameObject.SetActive(true);
		  }
		  else 
		  {
                // Sets the ramp and the alpha back to zero and hides the hit effect and the line,
                // so the next target starts at minimum damage.
                toggle = 0;
                float alpha = toggle;
                Color newColor = laser.color;
                newColor.a = alpha;
                laser.color = newColor;
                
                hit.gameObject.SetActive(false);
                line.gameObject.SetActive(false);
                
                
                
                // The idle animation is restarted only when it is not already playing, so it does
                // not jump back to its first frame.
                if(!idleObj.activeInHierarchy)
                {
                    if(!idleAnimation.IsPlaying("LaserCatAnimation")) idleAnimation.Play("LaserCatAnimation");
                    fightObj.SetActive(false);
                    idleObj.SetActive(true);
                }
		      }
        }
        else if (flag == WeaponFlag.Enemy) 
        {
            if (target0 != null) //if equals gun "aim" "shoot"
            {
                if (toggle < 1) 
                {
                    // The Enemy branch has no speedFactor and no 0.9 alpha cap, and its damage
                    // goes from 0 up to maxDamage, not from minDamage.
                    toggle += TimerController.deltaTime * speed;//把etime给成本身系统时间
                    float alpha = toggle;
                    Color newColor = laser.color;
                    newColor.a = alpha;
                    laser.color = newColor;
                }
                LaserToTarget(target0.myTransform);
                damage = maxDamage * toggle;
                target0.Hurt(damage*TimerController.deltaTime, HurtType.Beam);
            }
            else 
            {
                toggle = 0;
                float alpha = toggle;
                Color newColor = laser.color;
                newColor.a = alpha;
                laser.color = newColor;
            }
        }
    }
    
    public void LaserToTarget ( Transform _target  ){
        // Random.value adds an offset of 0 to 1 on x and y, which makes the beam end jitter around
        // the target. The z value is shifted by -1.
        Vector3 target2 = _target.position+new Vector3(Random.value,Random.value,-1);
        Vector3 diff = target2-myTransform.position;
        
        hit.gameObject.SetActive(true);
		
        hit.transform.position=target2;
        
        // Vector3.Angle gives an unsigned angle from 0 to 180, so the branch below picks the sign:
        // a target on the left (diff.x <= 0) rotates the sprite by +angle, and one on the right by
        // -angle.
        float angle0 = Vector3.Angle(diff,Vector3.up);
        if(line != null)
        {
            line.SetPosition(0,laser.transform.position);
            line.SetPosition(1,target2);
        }
        
        
        if (diff.x <= 0) 
        {
            laser.transform.eulerAngles = new Vector3(laser.transform.eulerAngles.x, laser.transform.eulerAngles.y, angle0);
        }
        else 
        {
            laser.transform.eulerAngles = new Vector3(laser.transform.eulerAngles.x, laser.transform.eulerAngles.y, -angle0);
        }
        
        // Stretches the sprite along y to reach the target. For example, a distance of 100 gives
        // scale.y = 48.
        float newScaleY = diff.magnitude * 0.48f;//0.48 願意96+48
        Vector2 newScale = laser.scale;
        
        newScale.y = newScaleY; 
        laser.scale = newScale;
    }
    
    public void LevelUp()
    {
        WeaponManager wm = WeaponManager.Instance();
        maxDamage = wm.GetCatDps( WeaponType.LaserGun);
        minDamage = maxDamage - DAMAGE_SPACE;
        // Beam width grows with level and is capped at 10. Level 1 gives 4, level 3 gives 8, and
        // level 4 or above gives 10.
        float newScaleX = (cat.level+1)*2;
        newScaleX = Mathf.Clamp(newScaleX,0,10);
        Vector2 newScale = laser.scale;
        newScale.x = newScaleX;
        laser.scale = newScale;
        
        // Levels up to 2 use the red line, levels 3 to 5 the blue one, and level 6 and above the
        // rainbow one.
        if(cat.level<=2) line = laserRed;
        else if(cat.level<6) line = laserBlue;
        if(cat.level>=6) line = laserRainbow;
    }
    public float GetDPS( int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.LaserGun,_level);
    }
    public int GetRange()
    {
        // The sphere collider's radius is truncated to an int. For example, 4.9 gives 4.
        return (int) ( GetComponent(typeof(SphereCollider)) as SphereCollider ).radius;
    }
    public void RankUp()
    {
    }

    public void SetTarget() {
        // Restarts the ramp so that a target handed over by the cat starts taking minimum damage.
        toggle = 0;
        Entity t = cat.target;
        target = t.gameObject.GetComponent(typeof(Enemy)) as Enemy;
    }

    public void  OnTriggerStay ( Collider other  ){
        if (flag == WeaponFlag.Player) {
            if (other.collider.CompareTag("Enemy"))//碰撞蓝色气泡
            {
                // Keeps the current target while its collider is enabled, so other enemies in
                // range do not pull the beam away.
                if (target != null && target.collider.enabled) return;
                // The ramp is reset before the CanTarget check, so an untargetable enemy still
                // clears the charge.
                toggle = 0;
                if((other.collider.GetComponent(typeof(Entity)) as Entity).CanTarget())
                {
                    target = other.collider.GetComponent(typeof(Enemy)) as Enemy;
				
                    // A preview cat stays silent, but it still locks on to targets.
                    if(cat != null && !cat.isCatPreview)AudioManager.Instance().PlaySFX(laserClip);
                }
            }
        } else if (flag == WeaponFlag.Enemy) {
            //碰vs碰出 funnel发射针
            if ( target0 != null && target0.collider.enabled) return;
            if (other.collider.CompareTag("Player"))//碰撞绿色气泡
            {
                toggle = 0;
                target0 = other.collider.GetComponent(typeof(PlayerController)) as PlayerController;
            }
        }
    }

    public void  PowerUp (){
        damageFactor = 1;
        // A power-up only speeds up the ramp by 20%. damageFactor stays at 1 in both power states.
        speedFactor = 1.2f;
    }

    public void  PowerDown (){
        damageFactor = 1;
        speedFactor = 1;
    }
}
