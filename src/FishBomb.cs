/*
 * A bomb projectile that flies along dir with a sine sway and explodes when its lifetime runs out
 * or when it touches an Enemy. Stage 0 is flight and stage 1 waits for the smoke to fade, after
 * which the entity is marked dead. A later Update then destroys or deactivates the object,
 * depending on toDestroy. Reset rearms a reused instance and Explode switches it to stage 1. Every
 * frame the z rotation eases toward the current heading.
 */
using System;
using UnityEngine;

[Serializable]
public class FishBomb : MonoBehaviour
{
    public void Start()
    {
    }
    public void Update()
    {
        if (!ent.alive)
        {
            if (toDestroy)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (stage == 0)
        {
            if (life < lifeTime)
            {
                life += TimerController.deltaTime;
            }
            else
            {
                Explode();
            }
            // Speed grows with life from rest: at life 0.5 the x speed is 1250, because Reset sets
            // dir to (1,0,0).
            ent.velocity = dir.normalized * 2500 * life;
            // The sway amplitude also grows with life, so it starts flat and widens over time.
            ent.velocity.y = Mathf.Sin((Time.time + offset) * frequent) * factor * life;
            // Near-zero velocity is skipped so targetRotation keeps the last heading.
            if (Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f)
            {
                if (ent.velocity.x > 0)
                {
                    // Vector3.Angle is unsigned (0 to 180), so the sign comes from the x
                    // direction; moving right gives a negative z angle.
                    targetRotation = -Vector3.Angle(ent.velocity, Vector3.up);
                }
                else
                {
                    targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
                }
            }
        }
        else
        {
            if (stage == 1)
            {
                ent.velocity = new Vector3(0, 0, 0);
                // The entity ends only once the smoke emitted before Explode has fully faded.
                if (smoke.particleCount == 0)
                {
                    ent.alive = false;
                }
            }
        }
        // This runs in every stage and eases the z angle toward targetRotation at a rate of 15 per
        // second.
        var zangle = Mathf.LerpAngle(ent.myTransform.eulerAngles.z, targetRotation, TimerController.deltaTime * 15);
        var oitempAngle = ent.myTransform.eulerAngles;
        oitempAngle.z = zangle;
        ent.myTransform.eulerAngles = oitempAngle;
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            var enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
            enemy.Hurt(damage, HurtType.Shell, WeaponType.None);
            // Explode disables the collider, so no further trigger calls reach this bomb.
            Explode();
        }
    }
    public void Reset(Transform t)
    {
        gameObject.SetActive(true);
        head.SetActive(true);
        life = 0;
        ent.alive = true;
        // The int overload of Random.Range excludes its maximum, so the vertical offset falls
        // between -400 and 399.
        ent.myTransform.position = t.position + new Vector3(0, UnityEngine.Random.Range(-400, 400), -0.1f);
        ent.myTransform.rotation = t.rotation;
        dir = new Vector3(1, 0, 0);
        // A random phase keeps bombs launched together from swaying in step.
        offset = UnityEngine.Random.Range(0, 3.1415927f);
        // Integer range, so the value is 5 to 9; factor below is 800 to 1499.
        frequent = UnityEngine.Random.Range(5, 10);
        factor = UnityEngine.Random.Range(800, 1500);
        GetComponent<Collider>().enabled = true;
        stage = 0;
        smoke.emit = true;
    }
    public void Explode()
    {
        stage = 1;
        AudioManager.Instance().PlayExplosion();
        head.SetActive(false);
        smoke.emit = false;
        GetComponent<Collider>().enabled = false;
        UnityEngine.Object.Instantiate(boom, ent.myTransform.position, Quaternion.identity);
    }
    public Entity ent;
    public float damage;
    public ParticleEmitter smoke;
    public GameObject head;
    /// <summary>
    /// 0 while flying, 1 after Explode.
    /// </summary>
    int stage;
    /// <summary>
    /// When true, a dead bomb is destroyed; otherwise it is only deactivated and can be rearmed
    /// through Reset.
    /// </summary>
    public bool toDestroy;
    public GameObject boom;
    float life;
    public float lifeTime;
    Vector3 dir;
    float targetRotation;
    float frequent;
    float offset;
    float factor;
}
