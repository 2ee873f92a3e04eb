/*
 * Pooled healing projectile. Reset activates it at a transform's pose. Each Update drives the
 * entity along its local up axis at speed, spins its graphics, and ends it after lifeTime.
 * Touching the Player while flagged for the player heals by healPoint and spawns a spark. On its
 * next update a dead bullet disables itself, or destroys itself if toDestroy was set.
 */
using System;
using UnityEngine;

[Serializable]
public class RepairBullet : MonoBehaviour
{
    public float speed = 300;

    public Transform myTransform;

    public float life;

    public float lifeTime = 1.0f;

    public bool alive;

    public int healPoint = 10;

    public WeaponFlag flag;

    public Entity ent;

    public bool toDestroy;

    public GameObject spark;

    public Transform bulletGraphics;

    public GameObject target;

    public virtual void Awake()
    {
        myTransform = transform;

        alive = false;

        ent = GetComponent(typeof(Entity)) as Entity;
    }

    public virtual void Start()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (flag == WeaponFlag.Player && other.gameObject.CompareTag("Player"))
        {
            PlayerController player = PlayerController.Instance();
            player.Heal(healPoint);
            alive = false;

            Instantiate(spark, myTransform.position + new Vector3(0, 0, -0.2f), Quaternion.identity);
        }
    }

    public virtual void Reset(Transform t)
    {
        gameObject.SetActive(true);

        life = 0;
        alive = true;
        myTransform.position = t.position;
        myTransform.rotation = t.rotation;
    }

    public virtual void Update()
    {
        // RepairGunController sets toDestroy when it is destroyed while this bullet is still
        // flying, so the bullet removes itself once it dies.
        if (!alive)
        {
            if (toDestroy) Destroy(gameObject); else gameObject.SetActive(false);
            return;
        }

        if (life < lifeTime)
        {
            life += TimerController.deltaTime;
        }
        else
        {
            life = 0;
            alive = false;
        }

        // The local up axis is the direction the gun aimed when it fired, so the bullet flies
        // straight toward where the target was.
        ent.velocity = myTransform.TransformDirection(Vector3.up).normalized * speed;

        if (bulletGraphics != null)
        {
            // Spins the graphics 300 degrees around z per unit of deltaTime.
            float angleZ = bulletGraphics.localEulerAngles.z + 300 * TimerController.deltaTime;
            Vector3 angles = bulletGraphics.localEulerAngles;
            angles.z = angleZ;
            bulletGraphics.localEulerAngles = angles;
        }
    }
}
