/*
 * Drives a weapon that fires volleys of barrages drawn from a fixed pool. Update cycles through
 * three stages: 0 reloads for loadInterval, and 1 waits for a target set by OnTriggerStay or
 * SetTarget. Stage 2 fires one barrage per fireInterval until barrageCount runs out. Awake hands
 * the owning cat its level, target and power callbacks, and restFunc, readyFunc and fireFunc
 * report stage changes to whoever assigned them.
 */
using UnityEngine;

[System.Serializable]
public class BarrageLauncherController : WeaponController {
	private float fireToggle;
	public float fireInterval = 0.1f;
	
	private float loadToggle;
	public float loadInterval = 3f;
	
	Barrage[] barragePool;
	public int barragePoolSize = 20;
	public GameObject barrage;
	public WeaponFlag flag;
	
	int stage = 0;
	
	public Entity target;
	
	public int barrageCount = 0;
	public int barrageCountMax = 5;
	
	public float explosionDamage = 0;
	public exSprite graphics;
	public float barrageSpeed = 0;
	
	public float baseExpDamage = 0;
	public int baseCount = 0;
	public float baseInterval = 0;
	public CatController cat;
	public GameObject[] barrageObjs;
	public exSpriteAnimation catAnimation;
	
	private float explosionDamageFactor = 1;
	private float barrageSpeedFactor = 1;
	public AudioClip barrageLaunchClip;
	
	public Boo.Lang.ICallable restFunc;
	
	public Boo.Lang.ICallable readyFunc;
	
	public Boo.Lang.ICallable fireFunc;
	
	#region MonoBehaviour's methods
	public override void Awake()
	{
		if(cat != null)
		{
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
			cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
		}
	}
	
	// Use this for initialization
	public override void Start ()
	{
		// Every pool instance starts inactive; LaunchBarrage reuses the first one whose entity is
		// not alive instead of instantiating a new one per shot.
		barragePool = new Barrage[barragePoolSize];
		for (int i = 0; i < barragePool.Length; i++)
		{
			GameObject barrageObj = (GameObject)Instantiate(barrage, transform.position, transform.rotation);
			barragePool[i] = (Barrage) barrageObj.GetComponent(typeof(Barrage));
			barragePool[i].flag = flag;
			barrageObj.SetActive(false);
		}
		if(readyFunc != null)
			readyFunc.Call(new object[0]);
		// Starting the timer at loadInterval makes the first Update skip the reload and go
		// straight to stage 1.
		loadToggle = loadInterval;
	}
	
	public override void Update()
	{
		if(stage == 0)
		{
			if(loadToggle < loadInterval)
				loadToggle += TimerController.deltaTime;
			else
			{
				barrageCount = barrageCountMax;
				loadToggle = 0;
				stage = 1;
				if(readyFunc != null)
					readyFunc.Call(new object[0]);
			}
			if(catAnimation != null)
				catAnimation.SetFrame("BarrageCatAnimation", 0);
		}
		
		else if(stage == 1)
		{
			if(catAnimation != null)
				catAnimation.SetFrame("BarrageCatAnimation", 0);
			if(target != null)
			{
				stage = 2;
				if(fireFunc != null)
					fireFunc.Call(new object[0]);
			}
		}
		
		else if(stage == 2)
		{
			if(catAnimation != null)
				catAnimation.SetFrame("BarrageCatAnimation", 1);
			
			if(fireToggle < fireInterval)
				fireToggle += TimerController.deltaTime;
			else
			{
				fireToggle = 0;
				// The last tick only finds the count at zero, so a volley takes one interval more
				// than its shots, e.g. 5 shots at 0.1 need about 0.6 seconds before the weapon
				// returns to reload.
				if(barrageCount > 0)
				{
					barrageCount--;
					LaunchBarrage();
				}
				else
				{
					stage = 0;
					if(restFunc != null)
						restFunc.Call(new object[0]);
				}
			}
		}
	}
	
	public override void OnTriggerStay(Collider other)
	{
		// Targets are only taken while ready; during reload or firing, colliders are ignored.
		if(stage != 1) return;
		if(flag == WeaponFlag.Player)
		{
			if(other.collider.CompareTag("Enemy"))
			{
				if(cat != null)
				{
					// A player weapon keeps its cat's own target while that target's collider is
					// enabled, and only picks a new one when there is none.
					if(cat.target == null || !cat.target.collider.enabled)
					{
						stage = 2;
						target = other.collider.GetComponent(typeof(Entity)) as Entity;
					}
				}
				else
				{
					stage = 2;
					target = other.collider.GetComponent(typeof(Entity)) as Entity;
				}
			}
		}
		
		else if(flag == WeaponFlag.Enemy)
		{
			if(other.collider.CompareTag("Player"))
			{
				stage = 2;
				target = other.collider.GetComponent(typeof(Entity)) as Entity;
			}
		}
	}
	
	public override void SetTarget()
	{
		target = cat.target;
		// Unlike OnTriggerStay, this starts firing from any stage, including during reload.
		stage = 2;
	}
	
	public override void OnDestroy()
	{
		if(barragePool == null) return;
		for (int i = 0; i < barragePool.Length; i++)
		{
			// Idle barrages are destroyed now, while those in flight are only marked toDestroy.
			if (barragePool[i].ent.alive == false)
			{
				if(barragePool[i] != null)
					Destroy((barragePool[i]).gameObject);
				continue;
			}
			barragePool[i].toDestroy = true;
		}
	}
	#endregion
	
	public virtual void LaunchBarrage()
	{
		if(target != null)
		{
			Vector3 T = target.myTransform.position;
			for (int i = 0; i < barragePool.Length; i++)
			{
				if (barragePool[i].ent.alive == false)
				{
					if(cat != null && !cat.isCatPreview)
						AudioManager.Instance().PlaySFX(barrageLaunchClip);
					barragePool[i].Reset(transform);
					barragePool[i].flag = flag;
					barragePool[i].SetTargetPos(T);
					// The int cast truncates, e.g. 12.4 damage with a 1.2 player factor gives
					// 14.88 and stores 14.
					barragePool[i].explosionDamage = (int)(explosionDamage * explosionDamageFactor * PlayerController.Instance().damageFactor);
					barragePool[i].barrageSpeed = barrageSpeed*barrageSpeedFactor;
					break;
				}
			}
		}
	}
	
	public override void LevelUp()
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		// Spreads one reload period of DPS over the volley: DPS 10, baseInterval 3 and 5 shots
		// give 6 per barrage, 30 per volley.
		explosionDamage = weaponManager.GetCatDps (WeaponType.BarrageLauncher) * baseInterval / barrageCountMax;
		loadInterval = baseInterval;
		
		barrage = barrageObjs[cat.level];
	}
	
	public override float GetDamage (int _level)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		// Damage of one full volley at that level, which is DPS times the reload period.
		return weaponManager.GetCatDps (WeaponType.BarrageLauncher, _level) * baseInterval;
	}
	
	public override float GetDPS(int _level)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		return weaponManager.GetCatDps (WeaponType.BarrageLauncher, _level);
	}
	
	public override float GetSpeed()
	{
		// Volleys per second, e.g. a baseInterval of 3 gives about 0.33.
		return 1f/baseInterval;
	}
	
	public override int GetRange()
	{
		// The radius is truncated, so 7.8 reports as 7.
		return (int)((SphereCollider)GetComponent(typeof(SphereCollider))).radius;
	}
	
	public override void RankUp()
	{
	}
	
	public override void PowerUp()
	{
		explosionDamageFactor = 1;
		barrageSpeedFactor = 1;
	}
	
	public override void PowerDown()
	{
		explosionDamageFactor = 1;
		barrageSpeedFactor = 1;
	}
}
