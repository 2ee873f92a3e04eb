// Game class missing from the files (Missle): a pooled homing missile of MissleLauncherController and EnemyMissileLauncher; it hurts
// the first Enemy (player's missile) or the player (enemy's missile) its trigger touches, a Shield stops it.
using UnityEngine;

[System.Serializable]
public class Missle : MonoBehaviour
{
    public float speed = 1200;
    public float turnSpeed = 6;
    public float lifeTime = 3;
    public float damage = 10;
    public WeaponFlag flag;
    public Entity ent;
    /// <summary>
    /// When the missile dies, true destroys it and false only deactivates it, so it can be reused
    /// through Reset.
    /// </summary>
    public bool toDestroy;
    public GameObject explosion;
    public AudioClip hitClip;
    
    private Transform myTransform;
    private Transform target;
    private float life;
    
    public virtual void Awake ()
    {
        myTransform = transform;
        if (ent == null) ent = GetComponent(typeof(Entity)) as Entity;
        // An Entity is added if none is found, so ent is never null after Awake.
        if (ent == null) ent = gameObject.AddComponent(typeof(Entity)) as Entity;
    }
    
    public virtual void Reset ( Transform t )
    {
        // Reactivates a pooled missile and clears its age, target and motion; a target from an
        // earlier launch is not kept.
        gameObject.SetActive(true);
        life = 0;
        target = null;
        ent.alive = true;
        ent.velocityOff = false;
        ent.acceleration = Vector3.zero;
        myTransform.position = t.position;
        myTransform.rotation = t.rotation;
        // The missile launches along the up direction of the spawn transform.
        ent.velocity = myTransform.TransformDirection(Vector3.up).normalized * speed;
    }
    
    public virtual void SetTarget ( Transform _target )
    {
        target = _target;
    }
    
    public virtual void Update ()
    {
        // Explode and the lifetime only mark the missile dead; removing it happens here, on its
        // next Update.
        if (!ent.alive) {
            if (toDestroy) Destroy(gameObject);
            else gameObject.SetActive(false);
            return;
        }
        life += TimerController.deltaTime;
        // Age counts scaled time, so a paused missile does not expire.
        if (life >= lifeTime) {
            ent.alive = false;
            return;
        }
        // Steering happens only while the target is active. Zeroing z keeps the missile in the
        // play plane.
        if (target != null && target.gameObject.activeInHierarchy) {
            Vector3 dir = target.position - myTransform.position;
            dir.z = 0;
            // Example: a turnSpeed of 6 and a 0.02 s frame move the velocity 12% of the way toward
            // the target direction.
            ent.velocity = Vector3.Lerp(ent.velocity, dir.normalized * speed, Mathf.Clamp01(turnSpeed * TimerController.deltaTime));
        }
        float angle = Vector3.Angle(ent.velocity, Vector3.up);
        Vector3 a = myTransform.eulerAngles;
        // Vector3.Angle is unsigned (0 to 180), so the sign comes from x. Moving right gives a
        // negative z rotation, which turns the missile's up along its velocity.
        a.z = ent.velocity.x > 0 ? -angle : angle;
        myTransform.eulerAngles = a;
    }
    
    public virtual void OnTriggerEnter ( Collider other )
    {
        // A dead missile ignores further triggers, so each missile hurts at most once.
        if (!ent.alive) return;
        if (flag == WeaponFlag.Player && other.gameObject.CompareTag("Enemy")) {
            Enemy en = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
            // Something tagged Enemy that has no Enemy component does not stop the missile.
            if (en == null) return;
            en.Hurt(damage, HurtType.Explosion, WeaponType.MissleLauncher);
            Explode();
        } else if (flag == WeaponFlag.Enemy) {
            if (other.gameObject.CompareTag("Player")) {
                PlayerController.Instance().Hurt(damage, HurtType.Explosion);
                Explode();
            } else if (other.gameObject.CompareTag("Shield")) {
                Explode();
            }
        }
    }
    
    public virtual void Explode ()
    {
        if (explosion != null) Instantiate(explosion, myTransform.position, Quaternion.identity);
        if (hitClip != null) AudioManager.Instance().PlaySFX(hitClip);
        ent.alive = false;
        ent.velocity = Vector3.zero;
    }
}
