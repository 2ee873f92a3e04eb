/*
 * Runs a shell-lobbing weapon that fires on a timer at the spot a target holds at launch. Start
 * fills a small pool of inactive shells and makes the first shot ready at once. Update counts
 * fireToggle up to the scaled interval and, when a valid target lies to the right, plays the
 * attack animation. The shell itself leaves only when LaunchShell runs, which FrozenShellAnimEvent
 * forwards, and it uses the first idle pooled shell. Targets come from OnTriggerStay or from the
 * cat through SetTarget, and PowerUp and PowerDown halve or restore the interval.
 */
using System;
using UnityEngine;

[Serializable]
public class FrozenGunController : WeaponController
{
    /// <summary>
    /// Seconds since the last shot; it carries the overshoot and stays at or above the interval
    /// while no shot is taken.
    /// </summary>
    private float fireToggle;
    public float fireInterval;
    public FrozenShell[] shellPool;
    public int shellPoolSize;
    public Transform myTransform;
    public GameObject forzenShell;
    public WeaponFlag flag;
    private int stage;
    public Entity target;
    public int damage;
    public float explosionDamage;
    public int explosionRange;
    public exSprite graphics;
    public int baseDamage;
    public float baseExpDamage;
    public float baseInterval;
    public int baseRange;
    private CatController cat;
    public Animation catAnimation;
    public Transform missleTransform;
    /// <summary>
    /// Scales fireInterval: 0.5 after PowerUp, 1 after PowerDown.
    /// </summary>
    public float fireIntervalFactor;
    /// <summary>
    /// Shell prefabs indexed by cat level in LevelUp, so there must be an entry for each level up
    /// to the highest.
    /// </summary>
    public GameObject[] frozenShellObj;
    public AudioClip frozenShellClip;

    public FrozenGunController()
    {
        fireInterval = 6;
        shellPoolSize = 2;
    }

    public virtual void Awake()
    {
        // Finds the CatController on the same GameObject by type name; if none is attached it
        // stays null and no callbacks are set.
        cat = GetComponent("CatController") as CatController;
        myTransform = transform;
        if ((cat != null))
        {
            cat.levelUpFunc = LevelUp;
            cat.setTargetFunc = SetTarget;
            cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
            if (cat.isCatPreview)
                SetLevel(1);
        }
    }

    public virtual void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }

    /// <summary>
    /// The pool is built from whichever prefab forzenShell holds at this point; later LevelUp calls
    /// change forzenShell but not the shells already created here.
    /// </summary>
    public virtual void Start()
    {
        shellPool = new FrozenShell[shellPoolSize];
        GameObject o = null;
        int i = 0;
        while (i < shellPool.Length)
        {
            o = (GameObject)UnityEngine.Object.Instantiate(forzenShell, transform.position, transform.rotation);
            shellPool[i] = (FrozenShell)o.GetComponent(typeof(FrozenShell));
            shellPool[i].flag = flag;
            o.SetActive(false);
            i++;
        }
        float _fireInterval = fireIntervalFactor * fireInterval;
        // Starting full means a shot is ready as soon as a valid target appears.
        fireToggle = _fireInterval;
    }

    public virtual void Update()
    {
        float fi = fireIntervalFactor * fireInterval;
        if ((fireToggle < fi))
        {
            fireToggle += TimerController.deltaTime;
        }
        else
        {
            // When the interval is reached but no target with an enabled collider exists,
            // fireToggle stops growing and waits.
            if (target != null && target.collider.enabled)
            {
                // A target now to the left (x below zero) is dropped without firing, and the
                // idle-animation check below is skipped for this frame.
                if (!((target.transform.position-myTransform.position).x >= 0))
                {
                    target = null;
                    return;
                }
                fireToggle += TimerController.deltaTime;
                // Keeps the overshoot: interval 6 with factor 0.5 gives 3, so fireToggle 3.01 plus
                // a 0.02 frame leaves 0.03.
                fireToggle -= fi;
                LaunchShellAnim();
            }
        }
        // With no target the idle animation is restarted whenever it is not playing.
        if (((target == null) && !catAnimation.IsPlaying("FrozenCat_idle_Animation")))
            catAnimation.Play("FrozenCat_idle_Animation");
    }

    /// <summary>
    /// Searches only while the current target is missing or its collider is disabled.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (!((target != null)&&target.collider.enabled))
        {
            if ((flag == WeaponFlag.Player))
            {
                if (other.collider.CompareTag("Enemy"))
                {
                    // On the player side, the trigger picks a target only when the cat has no
                    // active target of its own, and only a targetable enemy strictly to the right.
                    if (!((cat.target != null) && cat.target.collider.enabled))
                    {
                        Vector3 dir = (other.collider.transform.position - myTransform.position);
                        Entity e = other.collider.GetComponent(typeof(Entity)) as Entity;
                        if (!(dir.x <= 0) && e.CanTarget())
                            target = e;
                    }
                    else if(target != null && target.collider.enabled)
                    {
                        if (!((other.transform.position-myTransform.position).magnitude >= (target.transform.position-myTransform.position).magnitude))
                        {
                            if (((Entity)other.collider.GetComponent(typeof(Entity))).CanTarget())
                                target = other.collider.GetComponent(typeof(Entity)) as Entity;
                        }else
                            return;
                    }
                }
            }
            else
            {
                if ((flag == WeaponFlag.Enemy))
                {
                    // On the enemy side any Player-tagged collider becomes the target, with no
                    // CanTarget check.
                    if (other.collider.CompareTag("Player"))
                        target = other.collider.GetComponent(typeof(Entity)) as Entity;
                }
            }
        }
    }

    public virtual void SetTarget()
    {
        if (!((cat.target.transform.position - myTransform.position).x <= 0))
            target = cat.target;
    }

    /// <summary>
    /// Idle shells are destroyed now, and shells still alive get ToDestroy instead.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (shellPool != null)
        {
            for (int i = 0; i < shellPool.Length; i++)
            {
                if (!shellPool[i].ent.alive)
                {
                    if ((shellPool[i] != null))
                        UnityEngine.Object.Destroy(shellPool[i].gameObject);
                }
                else
                {
                    shellPool[i].ToDestroy();
                }
            }
        }
    }

    /// <summary>
    /// Only starts the attack animation; it does not spawn a shell.
    /// </summary>
    public virtual void LaunchShellAnim()
    {
        if (!catAnimation.IsPlaying("FrozenCat_attack_Animation"))
            catAnimation.Play("FrozenCat_attack_Animation");
    }

    /// <summary>
    /// Sends the first idle pooled shell from missleTransform toward the target's current position.
    /// With no target, no target transform or every shell busy, nothing is launched.
    /// </summary>
    public virtual void LaunchShell()
    {
        if (target == null)
            return;
        if ((target.myTransform==null))
            return;
        Vector3 pos = target.myTransform.position;
        for (int i = 0; i < shellPool.Length; i++)
        {
            if (!shellPool[i].ent.alive)
            {
                AudioManager.Instance().PlaySFX(frozenShellClip);
                shellPool[i].Reset(missleTransform);
                shellPool[i].SetTargetPos(pos);
                shellPool[i].flag = flag;
                shellPool[i].explosionRange = explosionRange;
                // Explosion damage is scaled by the player's damage factor at launch; for example,
                // 40 with factor 1.5 gives 60.
                shellPool[i].explosionDamage = explosionDamage * PlayerController.Instance().damageFactor;
                break;
            }
        }
    }

    /// <summary>
    /// Explosion damage is the cat's DPS for this weapon, and the range grows by 20 per level; for
    /// example, baseRange 100 at level 3 gives 160.
    /// </summary>
    public virtual void LevelUp()
    {
        baseExpDamage = WeaponManager.Instance().GetCatDps(WeaponType.FrozenGun);
        explosionDamage = baseExpDamage;
        explosionRange = baseRange + cat.level * 20;
        fireInterval = baseInterval;
        forzenShell = frozenShellObj[cat.level];
    }

    /// <summary>
    /// Same range formula as LevelUp, for any level.
    /// </summary>
    public virtual float GetExplosionRange(int _level)
    {
        return baseRange + _level * 20;
    }

    /// <summary>
    /// Returns the damage set by the last LevelUp, whatever _level is.
    /// </summary>
    public override float GetDamage(int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return baseExpDamage;
    }

    public override float GetDPS(int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.FrozenGun, _level);
    }

    /// <summary>
    /// Shots per second; for example, baseInterval 6 gives about 0.17.
    /// </summary>
    public override float GetSpeed()
    {
        return 1 / baseInterval;
    }

    public override int GetRange()
    {
        return (int)((SphereCollider)GetComponent(typeof(SphereCollider))).radius;
    }

    public virtual void RankUp()
    {
    }

    /// <summary>
    /// Halves the time between shots; for example, 6 s becomes 3 s.
    /// </summary>
    public virtual void PowerUp()
    {
        fireIntervalFactor = 0.5f;
    }

    public virtual void PowerDown()
    {
        fireIntervalFactor = 1;
    }
}
