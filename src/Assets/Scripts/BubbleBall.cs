/*
 * Pooled bubble projectile that drifts forward with a random sideways curve and deals continuous
 * damage to enemies it overlaps. Reset launches it, and Update counts its lifetime before clearing
 * alive, which recycles or destroys it on the next frame.
 */
using UnityEngine;

[System.Serializable]
public class BubbleBall : MonoBehaviour {
	public float speed = 300;
	public Transform myTransform;
	public float life;
	public float lifeTime = 1f;
	public bool alive;
	public int damage = 10;
	public WeaponFlag flag;
	public Entity ent;
	public bool toDestroy;
	
	public virtual void Awake () {
		alive = false;
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void Reset ( Transform t  ) {
		gameObject.SetActive(true);
		life = 0;
		alive = true;
		myTransform.position = t.position;
		myTransform.rotation = t.rotation;
		ent.velocity = myTransform.TransformDirection (Vector3.up).normalized * speed;
		// Sideways acceleration is random in both direction and strength, up to 5, so each bubble
		// curves differently.
		ent.acceleration = myTransform.TransformDirection (Vector3.left).normalized * Random.Range(-1f,1f) * 5;
	}
	
	public virtual void OnTriggerStay ( Collider other  ) {
		if (flag == WeaponFlag.Player) {
			if (other.gameObject.CompareTag("Enemy")) {
				Enemy en = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;			
				// Scaling by the physics step turns damage into a per-second rate, e.g. 10 × 0.02
				// s × timeScale 1 is 0.2 per step, or 10 per second.
				en.Hurt(damage*Time.fixedDeltaTime*Time.timeScale,HurtType.Shell,WeaponType.None);
			}
		}
	}
	
	public virtual void Update () {
		
		if (!alive) {
            if (toDestroy)
                Destroy(this.gameObject);
            else
    			gameObject.SetActive(false);
		}else {
			if (life >= lifeTime) {
				life = 0;
				alive = false;
			}else {
				life += TimerController.deltaTime;
			}
		}
	}
}
