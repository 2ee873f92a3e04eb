using UnityEngine;

[System.Serializable]
public class BeamGunController : WeaponController {
	public Beam beam;
	public float shootToggle = 0f;
	public float shootInterval = 1f;
	
	public Transform myTransform;
	public int damage = 50;
	public Entity ent;
	public WeaponFlag flag;
	public exSpriteAnimation beamHalo;
	public exSpriteAnimation beamAnimation;
	public exSprite graphics;
	
	public CatController cat;
	public Transform target;
	
	public Animation beamGunAnimation;
	
	public float shootIntervalFactor = 1;
	public float damageFactor = 1;
	
	public int baseDamage = 0;
	public float baseInterval = 0;
	public AudioClip beamClip;
	
	#region MonoBehaviour's methods
	public override void Awake ()
	{
		beam.flag = flag;
		beam.damage = (int)(damage * damageFactor * PlayerController.Instance().damageFactor);
		if(cat != null)
		{
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
			cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
			if(cat.isCatPreview)
				SetLevel(1);
		}
	}
	
	public override void Start ()
	{
		float interval = shootIntervalFactor*shootInterval;
		shootToggle = interval;
	}
	
	public override void SetLevel(int _level)
	{
		cat.level = _level;
		LevelUp();
	}
	
	public override void Update ()
	{
		float interval = shootIntervalFactor*shootInterval;
		if(shootToggle < interval)
			shootToggle += TimerController.deltaTime;
		
		else
		{
			if(target != null)
			{
				shootToggle += TimerController.deltaTime;
				shootToggle -= interval;
				Fire();
			}
		}
	}
	
	public override void OnTriggerStay(Collider other)
	{
		if(target != null) return;
		
		if(flag == WeaponFlag.Player)
		{
			if(other.CompareTag("Enemy"))
			{
				Entity e = other.GetComponent(typeof(Entity)) as Entity;
				if(e != null && e.CanTarget())
					target = other.transform;
			}
		}
		
		else if(flag == WeaponFlag.Enemy)
		{
			if(other.CompareTag("Player"))
				target = other.collider.transform;
		}
	}
	
	public virtual void Fire ()
	{
		if(cat != null && !cat.isCatPreview)
			AudioManager.Instance().PlaySFX(beamClip);
		beamHalo.PlayDefault();
		beamAnimation.PlayDefault();
		beam.damage = (int)(damage * damageFactor);
		beam.Reset();
		if(beamGunAnimation != null)
			beamGunAnimation.Play();
	}
	
	public override void SetTarget ()
	{
	}
	#endregion
	
	public override void LevelUp ()
	{
		damage = (int)(WeaponManager.Instance().GetCatDps (WeaponType.BeamGun) * baseInterval);
		beam.damage = (int)(damage * damageFactor);
		shootInterval = baseInterval;

		if(cat.level <= 2)
		{
			beamHalo.defaultAnimation = beamHalo.animations[0];
			beamAnimation.defaultAnimation = beamAnimation.animations[0];
		}
		else if(cat.level < 6)
		{
			beamHalo.defaultAnimation = beamHalo.animations[1];
			beamAnimation.defaultAnimation = beamAnimation.animations[1];
		}
		if(cat.level >= 6)
		{
			beamHalo.defaultAnimation = beamHalo.animations[2];
			beamAnimation.defaultAnimation = beamAnimation.animations[2];
		}
	}
	
	public override float GetDamage (int _level)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		return weaponManager.GetCatDps (WeaponType.BeamGun, _level) * baseInterval;
	}
	
	public override float GetDPS(int _level)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		return weaponManager.GetCatDps (WeaponType.BeamGun, _level);
	}
	
	public override float GetSpeed()
	{
		return 1f/baseInterval;
	}
	
	public override int GetRange()
	{
		return (int)((SphereCollider)GetComponent(typeof(SphereCollider))).radius;
	}
	
	public override void RankUp()
	{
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
