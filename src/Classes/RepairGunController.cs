/*
 * Pooled gun that fires healing bullets at one target ship. Start prebuilds bulletPoolSize
 * inactive bullets. Update waits out the fire interval and, while shooting is on and the target
 * can still be targeted, launches the first idle bullet toward it. StartShoot and StopShoot toggle
 * firing and switch the animation.
 */
using System;
using UnityEngine;

[Serializable]
public class RepairGunController : MonoBehaviour
{
    private Ship target;

    private bool shoot;

    public Transform gunPoint;

    private float bulletSpeed = 900;

    public WeaponFlag flag;

    private float MGshootToggle;

    public RepairBullet[] bulletPool;

    public GameObject bullet;

    public int bulletPoolSize = 30;

    public Animator anim;

    public float timer;

    public float MGshootIntervalFactor = 1;

    public float MGshootInterval = 0.2f;

    public float HEAL_RATE_PERCENTAGE = 0.06f;

    public float HEAL_RATE_FACTOR = 1;

    public virtual void Start()
    {
        if (!gunPoint)
            gunPoint = transform;

        bulletPool = new RepairBullet[bulletPoolSize];

        for (var i = 0; i < bulletPool.Length; i++)
        {
            GameObject bg = (GameObject)Instantiate(
                bullet,
                transform.position,
                transform.rotation
            );

            bulletPool[i] = bg.GetComponent(typeof(RepairBullet)) as RepairBullet;
            bg.SetActive(false);
        }
    }

    public virtual void SetTarget(Ship _target)
    {
        // A null argument is ignored and the current target is kept.
        if (_target)
            target = _target;
    }

    public virtual void Update()
    {
        float interval = MGshootIntervalFactor * MGshootInterval;

        // With factor 1 and interval 0.2, shots come at most every 0.2. Subtracting the interval
        // instead of zeroing the timer keeps the leftover time, so the rate does not drift.
        if (MGshootToggle < interval)
        {
            MGshootToggle += TimerController.deltaTime;
            return;
        }

        // A target that can no longer be targeted is dropped, and firing stops until SetTarget
        // supplies a new one.
        if (target != null && target.ent.CanTarget())
        {
            if (shoot)
            {
                Shoot();
            }

            MGshootToggle += TimerController.deltaTime;
            MGshootToggle -= interval;
        }
        else target = null;
    }

    public virtual void OnDestroy()
    {
        if (bulletPool == null) return;

        for (int i = 0; i < bulletPool.Length; i++)
        {
            if (bulletPool[i] != null)
                if (bulletPool[i].alive) bulletPool[i].toDestroy = true; else Destroy(bulletPool[i].gameObject);
        }
    }

    public virtual void Shoot()
    {
        // Each bullet heals a fifth of 6% of the target's max HP, truncated to an int; a 500 HP
        // target gets 0.06 * 500 / 5 = 6.
        float healPoint = HEAL_RATE_PERCENTAGE * target.maxHP / 5;

        for (var i = 0; i < bulletPool.Length; i++)
        {
            if (!bulletPool[i].alive)
            {
                // A temporary object supplies a pose whose up axis points at the target. It is
                // destroyed after Reset has copied its position and rotation.
                GameObject g = new GameObject();
                g.transform.position = gunPoint.position;
                g.transform.rotation = Quaternion.LookRotation(Vector3.forward, target.transform.position - gunPoint.position);
                bulletPool[i].Reset(g.transform);
                Destroy(g);
                bulletPool[i].flag = flag;
                bulletPool[i].healPoint = (int)healPoint;
                bulletPool[i].speed = bulletSpeed;

                if (target != null)
                    bulletPool[i].target = target.gameObject;

                break;
            }
        }
    }

    public virtual void StartShoot()
    {
        shoot = true;
        anim.Play("RepairSubshipFire");
    }

    public virtual void StopShoot()
    {
        shoot = false;
        anim.Play("RepairSubship");
    }
}
