/*
 * Drives a charge-and-release weapon for a cat. While idle it builds a charge level from elapsed
 * time. Once a target is set and the charge is above zero, it waits a delay that depends on the
 * charge, then switches to the action visuals. Fire spawns a projectile from one of three
 * pre-built pools, one per charge level. Update charges in stage 0 and counts down in stage 1,
 * after which FireAction sets stage 2; FireStage, called every frame a target is set, moves a
 * nonzero-charge weapon back to stage 1. ActionFinish returns it to stage 0 with the charge
 * emptied. DragonBallFireAction forwards calls to Fire and ActionFinish here, and LevelUp, hooked
 * onto the cat in Awake, sets per-shot damage and the charge cap.
 */
using System;
using UnityEngine;

[Serializable]
public class DragonBallController : WeaponController
{
    public GameObject actionObj;
    public GameObject idleObj;
    /// <summary>
    /// Seconds spent charging in stage 0; Update divides it by the effective interval to pick the
    /// charge level, and ActionFinish resets it.
    /// </summary>
    private float toggle;
    /// <summary>
    /// 0 = charging, 1 = counting down to the action, 2 = set after FireAction; Update's stage
    /// branches skip 2, but FireStage can move it back to 1.
    /// </summary>
    private int stage;
    public float damage;
    public float interval;
    public float fireInterval;
    public CatController cat;
    public exSpriteAnimation actionAnimatino;
    /// <summary>
    /// Multiplies interval when Update works out the charge thresholds; set to 1 here and not
    /// changed in this class.
    /// </summary>
    private float intervalFactor;
    public Transform target;
    public Transform gun;
    /// <summary>
    /// One pool per charge level 1, 2 and 3, filled in Start from ballPrefab[0], [1] and [2]; Fire
    /// reuses the first entry whose entity is not alive.
    /// </summary>
    private DragonBall[] ballPool;
    private DragonBall[] ballPool2;
    private DragonBall[] ballPool3;
    public int ballPoolSize;
    public int ballPoolSize2;
    public int ballPoolSize3;
    /// <summary>
    /// Needs at least three entries, one per pool built in Start.
    /// </summary>
    public GameObject[] ballPrefab;
    /// <summary>
    /// SetChargeStage scales this object to show the current charge.
    /// </summary>
    public GameObject ball;
    /// <summary>
    /// Current charge, 0..maxChargeStage; it only rises through SetChargeStage, except in
    /// ActionFinish, which drops it to -1 so that SetChargeStage(0) is accepted.
    /// </summary>
    private int chargeStage;
    /// <summary>
    /// Upper clamp for chargeStage, set by LevelUp; it stays 0 until LevelUp runs, so every charge
    /// is clamped to 0 before then.
    /// </summary>
    private int maxChargeStage;
    public float baseDamage;
    public float baseInterval;
    /// <summary>
    /// Countdown accumulator for stage 1; it keeps the leftover after each action instead of being
    /// reset.
    /// </summary>
    private float fireToggle;

    public DragonBallController()
    {
        interval = 1;
        fireInterval = 0.2f;
        intervalFactor = 1;
        ballPoolSize = 5;
        ballPoolSize2 = 5;
        ballPoolSize3 = 5;
    }

    /// <summary>
    /// Registers this weapon's callbacks on the cat, and a preview cat is put at level 1 at once,
    /// which runs LevelUp. The weapon starts with the idle visuals showing.
    /// </summary>
    public virtual void Awake()
    {
        if ((cat != null))
        {
            cat.levelUpFunc = LevelUp;
            cat.setTargetFunc = SetTarget;
            cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
            if (cat.isCatPreview)
                SetLevel(1);
        }
        idleObj.SetActive(true);
        actionObj.SetActive(false);
    }

    /// <summary>
    /// Stores the level on the cat and recomputes damage and the charge cap; cat must be set.
    /// </summary>
    public virtual void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }

    /// <summary>
    /// Pre-instantiates every projectile at this object's position and deactivates it, so firing
    /// only reuses objects; pool sizes are read here, so later changes to them have no effect.
    /// </summary>
    public virtual void Start()
    {
        ballPool = new DragonBall[ballPoolSize];
        GameObject o = null;
        int i = 0;
        while (i < ballPool.Length)
        {
            o = (GameObject)UnityEngine.Object.Instantiate(ballPrefab[0], transform.position, transform.rotation);
            ballPool[i] = o.GetComponent(typeof(DragonBall)) as DragonBall;
            o.SetActive(false);
            i++;
        }
        ballPool2 = new DragonBall[ballPoolSize2];
        i = 0;
        while (i < ballPool2.Length)
        {
            o = (GameObject)UnityEngine.Object.Instantiate(ballPrefab[1], transform.position, transform.rotation);
            ballPool2[i] = o.GetComponent(typeof(DragonBall)) as DragonBall;
            o.SetActive(false);
            i++;
        }
        ballPool3 = new DragonBall[ballPoolSize3];
        i = 0;
        while (i < ballPool3.Length)
        {
            o = (GameObject)UnityEngine.Object.Instantiate(ballPrefab[2], transform.position, transform.rotation);
            ballPool3[i] = o.GetComponent(typeof(DragonBall)) as DragonBall;
            o.SetActive(false);
            i++;
        }
    }

    /// <summary>
    /// Starts the countdown only when there is some charge; with chargeStage 0 the weapon keeps
    /// charging even with a target.
    /// </summary>
    public virtual void FireStage()
    {
        if ((chargeStage == 0))
            return;
        // Runs every frame a target is set, so it also moves stage 2 back to 1 while charge
        // remains.
        stage = 1;
    }

    /// <summary>
    /// Swaps to the action visuals and stops the animation before PlayDefault, so it restarts from
    /// the beginning each time.
    /// </summary>
    public virtual void FireAction()
    {
        idleObj.SetActive(false);
        actionObj.SetActive(true);
        actionAnimatino.Stop();
        actionAnimatino.PlayDefault();
    }

    public virtual void ActionFinish()
    {
        stage = 0;
        toggle = 0;
        // SetChargeStage ignores values not above the current one, so chargeStage is dropped to -1
        // first; otherwise SetChargeStage(0) would return early and the ball would keep its
        // charged size.
        chargeStage = -1;
        SetChargeStage(0);
        idleObj.SetActive(true);
        actionObj.SetActive(false);
    }

    /// <summary>
    /// Spawns one projectile from the pool matching chargeStage. If every entry in that pool is
    /// alive, or chargeStage is 0, nothing is fired.
    /// </summary>
    public virtual void Fire()
    {
        int i;
        if ((chargeStage == 1))
        {
            i = 0;
            while (i < ballPool.Length)
            {
                if (!ballPool[i].ent.alive)
                {
                    ballPool[i].Reset(gun);
                    // Level 1 shots carry full damage scaled by the player's damage factor, and
                    // levels 2 and 3 use a tenth of it. For example, damage 50 and factor 1.2 give
                    // 60 here and 6 for levels 2 and 3.
                    ballPool[i].damage = damage * PlayerController.Instance().damageFactor;
                    return;
                }
                i++;
            }
        }
        else
        {
            if ((chargeStage == 2))
            {
                i = 0;
                while (i < ballPool2.Length)
                {
                    if (!ballPool2[i].ent.alive)
                    {
                        ballPool2[i].Reset(gun);
                        ballPool2[i].damage = (damage / 10) * PlayerController.Instance().damageFactor;
                        return;
                    }
                    i++;
                }
            }
            else
            {
                if ((chargeStage == 3))
                {
                    i = 0;
                    while (i < ballPool3.Length)
                    {
                        if (!ballPool3[i].ent.alive)
                        {
                            ballPool3[i].Reset(gun);
                            ballPool3[i].damage = (damage / 10) * PlayerController.Instance().damageFactor;
                            break;
                        }
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the charge only; a value not above chargeStage is ignored. The new value is clamped
    /// to 0..maxChargeStage, and the ball's x and y scale are set to 0.2, 0.3, 0.5 or 1 for levels
    /// 0 to 3, with z left as it was. For example, with maxChargeStage 2, SetChargeStage(3) from 1
    /// stores 2 and scales to 0.5.
    /// </summary>
    public virtual void SetChargeStage(int _stage)
    {
        if ((chargeStage >= _stage))
            return;
        chargeStage = _stage;
        chargeStage = Mathf.Clamp(chargeStage, 0, maxChargeStage);
        if ((chargeStage == 0))
        {
            float s = 0.2f;
            // Transform.localScale returns a Vector3 value, so each axis is changed on a local
            // copy and assigned back.
            Vector3 v = ball.transform.localScale;
            v.x = s;
            ball.transform.localScale = v;
            float _s = 0.2f;
            Vector3 _v = ball.transform.localScale;
            _v.y = _s;
            ball.transform.localScale = _v;
        }
        else
        {
            if ((chargeStage == 1))
            {
                float ss = 0.3f;
                Vector3 vv = ball.transform.localScale;
                vv.x = ss;
                ball.transform.localScale = vv;
                float _ss = 0.3f;
                Vector3 _vv = ball.transform.localScale;
                _vv.y = _ss;
                ball.transform.localScale = _vv;
            }
            else
            {
                if ((chargeStage == 2))
                {
                    float sss = 0.5f;
                    Vector3 vvv = ball.transform.localScale;
                    vvv.x = sss;
                    ball.transform.localScale = vvv;
                    float _sss = 0.5f;
                    Vector3 _vvv = ball.transform.localScale;
                    _vvv.y = _sss;
                    ball.transform.localScale = _vvv;
                }
                else
                {
                    if ((chargeStage == 3))
                    {
                        int ssss = 1;
                        Vector3 vvvv = ball.transform.localScale;
                        vvvv.x = ssss;
                        ball.transform.localScale = vvvv;
                        int _ssss = 1;
                        Vector3 _vvvv = ball.transform.localScale;
                        _vvvv.y = _ssss;
                        ball.transform.localScale = _vvvv;
                    }
                }
            }
        }
    }

    public virtual void Update()
    {
        // Effective interval, used as the time unit for the charge thresholds.
        float _interval = interval * intervalFactor;
        if ((target != null))
            FireStage();
        if ((stage == 0))
        {
            toggle += TimerController.deltaTime;
            // The charge level follows toggle / _interval: above 6 gives 3, above 2.5 gives 2,
            // above 1 gives 1, otherwise 0. For example, interval 0.8 and toggle 2.4 give a ratio
            // of 3, so level 2 if maxChargeStage allows it. Repeated calls with lower values do
            // nothing because SetChargeStage only raises.
            if (!((toggle / _interval) <= 6))
                SetChargeStage(3);
            else
            {
                if (!((toggle / _interval) <= 2.5f))
                    SetChargeStage(2);
                else
                {
                    if (!((toggle / _interval) <= 1))
                        SetChargeStage(1);
                    else
                        SetChargeStage(0);
                }
            }
        }
        else
        {
            if ((stage == 1))
            {
                // The delay before the action grows with charge: 0.5 s for levels 0 and 1, 1 s for
                // level 2 and 2 s for level 3.
                if ((chargeStage == 0))
                    fireInterval = 0.5f;
                else
                {
                    if ((chargeStage == 1))
                        fireInterval = 0.5f;
                    else
                    {
                        if ((chargeStage == 2))
                            fireInterval = 1;
                        else
                        {
                            if ((chargeStage == 3))
                                fireInterval = 2;
                        }
                    }
                }
                if ((fireToggle < fireInterval))
                    fireToggle += TimerController.deltaTime;
                else
                {
                    FireAction();
                    fireToggle += TimerController.deltaTime;
                    // The overshoot stays in fireToggle. For example, interval 0.5, fireToggle
                    // 0.51 and a 0.02 frame leave 0.03 for the next countdown.
                    fireToggle -= fireInterval;
                    stage = 2;
                }
            }
        }
    }

    /// <summary>
    /// Projectiles still alive are flagged with SetToDestroy rather than removed at once, and idle
    /// ones are destroyed now; the ballPool null check covers destruction before Start has run.
    /// </summary>
    public virtual void OnDestroy()
    {
        int i = 0;
        if (ballPool != null)
        {
            i = 0;
            while (i < ballPool.Length)
            {
                if (ballPool[i].ent.alive)
                    ballPool[i].SetToDestroy();
                else
                {
                    if ((ballPool[i] != null))
                        UnityEngine.Object.Destroy(ballPool[i].gameObject);
                }
                i++;
            }
            i = 0;
            while (i < ballPool2.Length)
            {
                if (ballPool2[i].ent.alive)
                    ballPool2[i].SetToDestroy();
                else
                {
                    if ((ballPool2[i] != null))
                        UnityEngine.Object.Destroy(ballPool2[i].gameObject);
                }
                i++;
            }
            i = 0;
            while (i < ballPool3.Length)
            {
                if (ballPool3[i].ent.alive)
                    ballPool3[i].SetToDestroy();
                else
                {
                    if ((ballPool3[i] != null))
                        UnityEngine.Object.Destroy(ballPool3[i].gameObject);
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Any overlapping Enemy-tagged collider whose Entity can be targeted replaces target, so with
    /// several enemies the last one reported wins.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            Entity ent = other.GetComponent(typeof(Entity)) as Entity;
            if ((ent != null) && ent.CanTarget())
                target = other.transform;
        }
    }

    /// <summary>
    /// Damage per shot is the cat's DPS for this weapon times baseInterval; for example, DPS 20 and
    /// baseInterval 1.5 give 30. Levels up to 2 allow charge up to 2 and higher levels up to 3, and
    /// a preview cat jumps straight to that charge so its ball shows the size.
    /// </summary>
    public virtual void LevelUp()
    {
        damage = WeaponManager.Instance().GetCatDps(WeaponType.Dragonball)*baseInterval;
        interval = baseInterval;
        if ((cat.level <= 2))
        {
            maxChargeStage = 2;
            if (cat.isCatPreview)
                SetChargeStage(2);
        }
        else
        {
            if ((cat.level < 6))
            {
                maxChargeStage = 3;
                if (cat.isCatPreview)
                    SetChargeStage(3);
            }
        }
        if ((cat.level >= 6))
        {
            maxChargeStage = 3;
            if (cat.isCatPreview)
                SetChargeStage(3);
        }
    }

    /// <summary>
    /// Same per-shot formula as LevelUp, but for any level.
    /// </summary>
    public override float GetDamage(int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.Dragonball, _level) * baseInterval;
    }

    public override float GetDPS(int _level)
    {
        WeaponManager wm = WeaponManager.Instance();
        return wm.GetCatDps(WeaponType.Dragonball, _level);
    }

    /// <summary>
    /// Shots per second from baseInterval; for example, 2 s gives 0.5.
    /// </summary>
    public override float GetSpeed()
    {
        return 1.0F/baseInterval;
    }

    /// <summary>
    /// Radius of the attached SphereCollider, truncated to an int; this object must have one.
    /// </summary>
    public override int GetRange()
    {
        return (int)((SphereCollider)GetComponent(typeof(SphereCollider))).radius;
    }

    public virtual void RankUp()
    {
    }

    /// <summary>
    /// Fills the charge to the current cap at once.
    /// </summary>
    public virtual void PowerUp()
    {
        SetChargeStage(maxChargeStage);
    }

    public virtual void PowerDown()
    {
    }

    public virtual void SetTarget()
    {
    }
}
