/*
 * Turns a piece of an enemy into falling wreckage, or removes it at once, when the enemy is
 * destroyed. Crash picks either path by chance. On the wreckage path, Update spins the object and
 * drops it under gravity until its lifetime runs out. Explode then plays a sound, spawns an effect
 * and destroys it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CrashBody : MonoBehaviour
{
    public GameObject[] disObjs;

    private float rotateSpeed;

    private float life;
    private float lifeTime = 1f;

    private bool crash;

    public GameObject boom;

    private Vector3 vel;

    public GameObject destroyParts;

    public virtual void SetSpeed()
    {
    }

    public virtual void GetPathPos()
    {
    }

    /// <summary>
    /// Half the time the body becomes wreckage; otherwise it spawns destroyParts, if set, and is
    /// destroyed. _vel is treated as movement per frame, and dividing by deltaTime gives units per
    /// second. Example: (5,0,0) at 0.02 s becomes (250,0,0).
    /// </summary>
    public virtual void Crash( Vector3  _vel ,   float  _lifeTime )
    {
        if (UnityEngine.Random.value < 0.5f )
        {
            lifeTime = _lifeTime;
            crash = true;
            vel = _vel/TimerController.deltaTime;
            transform.parent = null;

            for (int i = 0; i < disObjs.Length; i++)
            {
                disObjs[i].SetActive(false);
            }
        }
        else
        {
            if (destroyParts != null )
                Instantiate( destroyParts , transform.position, Quaternion.identity) ;
            Destroy(gameObject);
        }
    }

    public virtual void Start()
    {
        // Integer overload, so the spin is 30 to 79 degrees per second.
        rotateSpeed = UnityEngine.Random.Range(30, 80);
    }

    public virtual void Update()
    {
        if ( crash)
        {
            if (life < lifeTime)
                life += TimerController.deltaTime;
            else
                Explode();

            float  z;
            Vector3  vector_ = transform.eulerAngles;
            z = transform.eulerAngles.z + rotateSpeed * TimerController.deltaTime;
            vector_.z = z;
            transform.eulerAngles = vector_;

            // Gravity of 1250 units per second squared pulls the velocity down each frame.
            vel.y = vel.y - 1250 * TimerController.deltaTime;
            transform.position = transform.position + vel * TimerController.deltaTime;
        }
    }

    public virtual void Explode()
    {
        AudioManager am = AudioManager.Instance();
        am.PlaySFX(am.explosion[ UnityEngine.Random.Range(0, am.explosion.Length) ]); 
        if (boom != null)
        {
            GameObject tmpEffect = (GameObject)UnityEngine.Object.Instantiate( boom, transform.position + new Vector3(0, 0, -0.01f), Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
