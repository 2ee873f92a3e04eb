// Game class missing from the files (RichCatController): the rich cat's weapon: at each interval its guard throws coins (CoinsBullet, pooled)
// at the target, 2, 6 or 10 by level (as CatDescription tells), sharing the damage of its level (WeaponManager dps x interval).
using UnityEngine;

/// <summary>
/// Throws a spread of pooled coins at its target on a timer: Update counts the interval (halved
/// while powered up) and, while the target can still be targeted, starts the guard animation or
/// calls LaunchShell itself. LaunchShell reuses the coins that Start pools and splits the level's
/// damage evenly among the coins due. OnDestroy releases the pool.
/// </summary>
public class RichCatController : WeaponController
{
	public CatController cat;
	public Entity target;
	public GameObject coin;
	public int coinPoolSize = 10;
	public Transform shootTransform;
	public float baseInterval = 2;
	public Animation guardAnimation;
	public AudioClip throwClip;
	
	CoinsBullet[] coinPool;
	float toggle;
	float damage;
	float intervalFactor = 1;
	
	public override void Awake ()
	{
		if(cat == null)
			cat = GetComponent(typeof(CatController)) as CatController;
		base.Awake();
		if(cat != null && cat.isCatPreview)
			SetLevel(1);
		if(shootTransform == null)
			shootTransform = transform;
	}
	
	public override void Start ()
	{
		// The pool is filled in Start, not Awake, so until then LaunchShell returns at its null
		// check.
		coinPool = new CoinsBullet[coinPoolSize];
		for(int i = 0; i < coinPool.Length; i++)
		{
			GameObject c = (GameObject)Instantiate(coin, transform.position, transform.rotation);
			coinPool[i] = c.GetComponent(typeof(CoinsBullet)) as CoinsBullet;
			c.SetActive(false);
		}
	}
	
	public override void LevelUp ()
	{
		damage = GetDamage(cat.level);
	}
	
	public override float GetSpeed ()
	{
		return 1 / baseInterval;
	}
	
	public virtual int GetShootCount (int _level)
	{
		// Levels 1 and 2 give 2 coins, 3 to 6 give 6, and 7 and up give 10.
		if(_level > 2)
			return _level >= 7 ? 10 : 6;
		return 2;
	}
	
	public override void Update ()
	{
		float interval = baseInterval * intervalFactor;
		if(toggle < interval)
			toggle += TimerController.deltaTime;
		else if(target != null && target.CanTarget())
		{
			// Subtracting keeps the overshoot. Without a target the count waits at the interval,
			// so the next valid target is hit at once.
			toggle -= interval;
			// the guard's attack animation calls LaunchShell (RichCatGuardAnimation)
			if(guardAnimation != null)
				guardAnimation.Play();
			else
				LaunchShell();
		}
		else
			target = null;
	}
	
	public virtual void LaunchShell ()
	{
		if(target == null || coinPool == null)
			return;
		int count = GetShootCount(cat.level);
		if(throwClip != null && !cat.isCatPreview)
			AudioManager.Instance().PlaySFX(throwClip);
		// Coins still alive are skipped. With 60 damage at level 3, each coin carries 10 (before
		// the player's factor), and if only 4 coins are free, just 40 is thrown.
		for(int i = 0; i < coinPool.Length && count > 0; i++)
		{
			if(coinPool[i].ent.alive)
				continue;
			coinPool[i].Init(shootTransform);
			coinPool[i].SetDamage(damage / GetShootCount(cat.level) * PlayerController.Instance().damageFactor);
			coinPool[i].SetTargetPos(target.transform.position + new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), 0));
			count--;
		}
	}
	
	public override void OnDestroy ()
	{
		if(coinPool == null)
			return;
		for(int i = 0; i < coinPool.Length; i++)
		{
			if(coinPool[i] == null)
				continue;
			if(coinPool[i].ent.alive)
				coinPool[i].ToDestroy();
			else
				Destroy(coinPool[i].gameObject);
		}
	}
	
	public override void OnTriggerStay (Collider other)
	{
		if(target == null || !target.CanTarget())
			base.OnTriggerStay(other);
	}
	
	public override void SetTarget (Entity _target)
	{
		target = _target;
	}
	
	public override void PowerUp ()
	{
		// Halves the wait, for example from 2 s to 1 s. GetSpeed still reports 1 / baseInterval.
		intervalFactor = 0.5f;
	}
	
	public override void PowerDown ()
	{
		intervalFactor = 1;
	}
}
