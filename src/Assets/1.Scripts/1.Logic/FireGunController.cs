/*
 * Aims and runs a continuous fire weapon for a cat on either the player or the enemy side. Update
 * holds stage 0 with the idle animation until a target exists, then starts the `fire` object. In
 * stage 1 it feeds `fire` damage and range each frame while turning fireGun toward the target.
 * When the target is lost it stops `fire` and returns to stage 0. Targets come from the cat
 * through SetTarget or from OnTriggerStay, and LevelUp chooses which particle system `fire` uses.
 */
using System;
using UnityEngine;

[Serializable]
public class FireGunController : MonoBehaviour
{
    public gx fire;
    public WeaponFlag flag;
    public float damage;
    public CatController cat;
    public Entity target;
    public Entity ent;
    public exSprite graphics;
    public Transform myTransform;
    /// <summary>
    /// 0 = idle, waiting for a target; 1 = firing.
    /// </summary>
    public int stage;
    public float rangeWidth;
    public float rangeLength;
    public float baseDamage;
    public float baseWidth;
    public float baseLength;
    public Transform fireGun;
    public exSpriteAnimation fireCatAnimation;
    /// <summary>
    /// Goal z angle for fireGun in degrees; Update eases toward it.
    /// </summary>
    public float fireRotation;
    public Animation idelAnimation;
    /// <summary>
    /// Extra multiplier applied together with the player's damage factor when damage is pushed to
    /// `fire`.
    /// </summary>
    public float damageFactor;
    public Material fire2;
    public Color[] modifiedColors;
    public ParticleSystem fireRed;
    public ParticleSystem fireBlue;
    public ParticleSystem fireMix;
    private ParticleSystem ps;

    public FireGunController()
    {
        rangeWidth = 10;
        rangeLength = 50;
        baseDamage = 2;
        baseWidth = 10;
        baseLength = 50;
        damageFactor = 1;
    }

    /// <summary>
    /// Hooks this weapon's callbacks onto the cat, and a preview cat gets level 1 straight away.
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
    }

    public virtual void Start()
    {
    }

    public virtual void SetLevel(int _level)
    {
        cat.level = _level;
        LevelUp();
    }

    /// <summary>
    /// Takes the cat's target only if it lies strictly to the right on x; cat.target must not be
    /// null.
    /// </summary>
    public virtual void SetTarget()
    {
        if (!((cat.target.transform.position - myTransform.position).x <= 0))
            target = cat.target;
    }

    public virtual void Update()
    {
        if ((stage == 0))
        {
            if ((idelAnimation != null))
            {
                if (!idelAnimation.IsPlaying("FireCat_Idle_Animation"))
                    idelAnimation.Play("FireCat_Idle_Animation");
            }
            // Frame 0 of FireCatAnimation is shown while idle and frame 1 while firing.
            if ((fireCatAnimation != null))
                fireCatAnimation.SetFrame("FireCatAnimation", 0);
            if ((target != null))
            {
                if ((idelAnimation != null))
                    idelAnimation.Stop();
                stage = 1;
                fire.Fire();
            }
        }
        else
        {
            if ((stage == 1))
            {
                // Firing continues only while the target exists, its collider is enabled and it is
                // alive; otherwise the weapon goes back to stage 0 and the fire stops.
                if (!(((target == null) || !target.collider.enabled) || !target.alive))
                {
                    if ((fireCatAnimation != null))
                        fireCatAnimation.SetFrame("FireCatAnimation", 1);
                    Vector3 v = (target.myTransform.position - myTransform.position);
                    // Vector3.Angle gives 0..180 from straight up, so the sign comes from the x
                    // side, and a target to the right gets a negative angle. For example, a target
                    // level to the right gives 90, stored as -90.
                    float rot = Vector3.Angle(v, Vector3.up);
                    fire.damage = damage * damageFactor * PlayerController.Instance().damageFactor;
                    fire.rangeWidth = rangeWidth;
                    fire.rangeLength = rangeLength;
                    if (!(v.x <= 0))
                        fireRotation = -rot;
                    else
                        fireRotation = rot;
                    // A target that has moved to the left is dropped; this frame still fires at
                    // it, and next frame takes the stop branch.
                    if (!(v.x >= 0))
                    {
                        target = null;
                    }
                }
                else
                {
                    stage = 0;
                    fire.StopFire();
                    if ((fireCatAnimation != null))
                        fireCatAnimation.SetFrame("FireCatAnimation", 0);
                }
            }
        }
        // A player-side gun with no target turns back to -90, which reads as 270.
        if (((target == null) && (flag == WeaponFlag.Player)))
            fireRotation = -90;
        // Eases toward the goal by deltaTime*40 of the remaining gap, taking the short way around
        // 360; at 60 fps that is about two thirds of the gap each frame.
        float angle = Mathf.LerpAngle(fireGun.eulerAngles.z, fireRotation, (TimerController.deltaTime * 40));
        Vector3 _v = fireGun.eulerAngles;
        _v.z = angle;
        fireGun.eulerAngles = _v;
        float limitAngle = 20;
        float centerAngle = 270;
        // eulerAngles.z reads back in 0..360, so the gun is kept within 250..290, 20 degrees
        // either side of 270; for example, a goal of -45 (315) ends at 290.
        float _limitAngle = Mathf.Clamp(fireGun.eulerAngles.z, (centerAngle - limitAngle), (centerAngle + limitAngle));
        Vector3 _vv = fireGun.eulerAngles;
        _vv.z = _limitAngle;
        fireGun.eulerAngles = _vv;
    }

    /// <summary>
    /// Damage is the cat's DPS for this weapon, and the ranges reset to their base values. Level 2
    /// or lower uses fireRed, levels 3 to 5 use fireBlue and level 6 and above use fireMix, and the
    /// chosen system is switched on.
    /// </summary>
    public virtual void LevelUp()
    {
        damage = WeaponManager.Instance().GetCatDps(WeaponType.FireGun);
        rangeWidth = baseWidth;
        rangeLength = baseLength;
        if ((cat.level <= 2))
            fire.ps = fireRed;
        else
        {
            if ((cat.level < 6))
                fire.ps = fireBlue;
        }
        if ((cat.level >= 6))
            fire.ps = fireMix;
        fire.ps.gameObject.SetActive(true);
    }

    public virtual float GetDPS(int _level)
    {
        return WeaponManager.Instance().GetCatDps(WeaponType.FireGun, _level);
    }

    /// <summary>
    /// Radius of the attached SphereCollider, truncated to an int.
    /// </summary>
    public virtual int GetRange()
    {
        return (int)((SphereCollider)GetComponent(typeof(SphereCollider))).radius;
    }

    public virtual void RankUp()
    {
    }

    /// <summary>
    /// Looks for a new target only while the current one is missing or can no longer be targeted.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (!((target != null) && target.CanTarget()))
        {
            if ((flag == WeaponFlag.Player))
            {
                if (other.collider.CompareTag("Enemy"))
                {
                    // On the player side a target is picked only when the cat has none of its own
                    // with an enabled collider, and only from targetable enemies strictly to the
                    // right.
                    if (!((cat.target != null) && cat.target.collider.enabled))
                    {
                        Vector3 dir = (other.collider.transform.position - myTransform.position);
                        Entity e = other.collider.GetComponent(typeof(Entity)) as Entity;
                        if (!(dir.x <= 0) && e.CanTarget())
                            target = e;
                    }
                }
            }
            else
            {
                if ((flag == WeaponFlag.Enemy))
                {
                    // On the enemy side any Player-tagged collider is taken, with no CanTarget
                    // check.
                    if (other.collider.CompareTag("Player"))
                        target = other.collider.GetComponent(typeof(Entity)) as Entity;
                }
            }
        }
    }

    /// <summary>
    /// Switches on the player's attack buff instead of changing this weapon.
    /// </summary>
    public virtual void PowerUp()
    {
        PlayerController.Instance().AttackUpBuffOn();
    }

    public virtual void PowerDown()
    {
    }
}
