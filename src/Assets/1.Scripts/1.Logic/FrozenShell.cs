// Game class missing from the files (FrozenShell): a pooled shell of FrozenGunController thrown in an arc to a place; where it lands, or on
// the first Enemy its trigger touches, it bursts and freezes (HurtType.Freeze) every target within explosionRange.
using System;
using UnityEngine;

/// <summary>
/// Pooled shell thrown in an arc. Reset puts it at a launcher's position, SetTargetPos sets where
/// it lands and how long it flies, and Update moves it there. Explode runs on landing or when the
/// trigger touches the other side's tag, and freezes every target of that side inside
/// explosionRange. Explode only clears ent.alive; the next Update then destroys the object if
/// ToDestroy was called, or else just deactivates it so it can be used again.
/// </summary>
[Serializable]
public class FrozenShell : MonoBehaviour
{
    public Entity ent;
    public WeaponFlag flag;
    public float explosionDamage;
    public int explosionRange = 100;
    public float speed = 1300;
    public float arcHeight = 100;
    public GameObject explosion;
    public AudioClip explodeClip;

    private Transform myTransform;
    private Vector3 startPos;
    private Vector3 targetPos;
    private float life;
    private float lifeTime = 1;
    private bool toDestroy;

    public virtual void Awake()
    {
        myTransform = transform;
        if (ent == null) ent = GetComponent(typeof(Entity)) as Entity;
        if (ent == null) ent = gameObject.AddComponent(typeof(Entity)) as Entity;
    }

    public virtual void Reset(Transform t)
    {
        gameObject.SetActive(true);
        ent.alive = true;
        ent.velocityOff = true;
        myTransform.position = t.position;
        startPos = targetPos = t.position;
        life = 0;
        // lifeTime stays 0 until SetTargetPos is called, so a shell given no target bursts at its
        // start position on the next Update.
        lifeTime = 0;
    }

    public virtual void SetTargetPos(Vector3 _targetPos)
    {
        targetPos = _targetPos;
        targetPos.z = startPos.z;
        // Flight time is distance over speed, so 650 units at speed 1300 lands after 0.5 s. z is
        // taken from the start so the flight stays in one plane.
        lifeTime = (targetPos - startPos).magnitude / speed;
    }

    public virtual void ToDestroy()
    {
        toDestroy = true;
    }

    public virtual void Update()
    {
        if (!ent.alive)
        {
            if (toDestroy) Destroy(gameObject);
            else gameObject.SetActive(false);
            return;
        }
        life += TimerController.deltaTime;
        if (life >= lifeTime)
        {
            myTransform.position = targetPos;
            Explode();
            return;
        }
        float m = life / lifeTime;
        // m runs from 0 to 1. The sine term lifts the shell by arcHeight at m = 0.5 and is zero at
        // both ends, so the shell leaves and lands on the straight line.
        myTransform.position = Vector3.Lerp(startPos, targetPos, m) + new Vector3(0, Mathf.Sin(m * Mathf.PI) * arcHeight, 0);
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (ent.alive && other.gameObject.CompareTag(flag == WeaponFlag.Player ? "Enemy" : "Player"))
            Explode();
    }

    public virtual void Explode()
    {
        ent.alive = false;
        if (explosion != null) Instantiate(explosion, myTransform.position, Quaternion.identity);
        if (explodeClip != null) AudioManager.Instance().PlaySFX(explodeClip);
        bool playerHit = false;
        Collider[] cols = Physics.OverlapSphere(myTransform.position, explosionRange);
        for (int i = 0; i < cols.Length; i++)
        {
            if (flag == WeaponFlag.Player && cols[i].CompareTag("Enemy"))
            {
                Enemy e = cols[i].GetComponent(typeof(Enemy)) as Enemy;
                if (e != null) e.Hurt(explosionDamage, HurtType.Freeze, WeaponType.FrozenGun);
            }
            else if (flag == WeaponFlag.Enemy && !playerHit && cols[i].CompareTag("Player"))
            {
                // An enemy shell hurts the player at most once, even when several Player-tagged
                // colliders are in range.
                playerHit = true;
                PlayerController.Instance().Hurt(explosionDamage, HurtType.Freeze);
            }
        }
    }
}
