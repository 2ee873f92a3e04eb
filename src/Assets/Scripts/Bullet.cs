/*
 * Pooled straight-line bullet that moves along its local up axis and damages whichever side flag
 * opposes. Reset positions it for reuse, and Update counts its lifetime and reapplies velocity
 * each frame. Clearing alive on a hit or on timeout makes the next Update deactivate or destroy
 * it.
 */
using UnityEngine;

[System.Serializable]
public class Bullet : MonoBehaviour {
	public float speed = 300;
	public Transform myTransform;
	public float life;
	public float lifeTime = 1f;
	public bool alive;
	public int damage = 10;
	public WeaponFlag flag;
	public Entity ent;
	public GameObject spark;
	public Transform bulletGraphics;
	public bool toDestroy;
	public GameObject target;
	
	public virtual void Awake () {
		myTransform = transform;
		alive = false;
		ent = GetComponent(typeof(Entity)) as Entity;
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void OnTriggerEnter ( Collider other  ) {
		if (flag == WeaponFlag.Player) {
			if (other.gameObject.CompareTag("Enemy")) {
				
					Enemy en = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
					// With a target set, only that enemy is hurt and stops the bullet; other
					// enemies are passed through.
					if (target!=null) {
						if (target==en.gameObject) {
							en.Hurt(damage,HurtType.Shell,WeaponType.MachineGun);
							alive = false;
							Instantiate(spark,myTransform.position,Quaternion.identity);
						}
					}else {
						en.Hurt(damage,HurtType.Shell,WeaponType.MachineGun);
						alive = false;
						Instantiate(spark,myTransform.position,Quaternion.identity);
					}
					}
		}
		if (flag == WeaponFlag.Enemy) {
			if (other.gameObject.CompareTag("Player")) {
				
					PlayerController pc = PlayerController.Instance();
					pc.Hurt(damage,HurtType.Shell);
					alive = false;
					Instantiate(spark,myTransform.position,Quaternion.identity);
				
			}
			// Shields absorb enemy bullets without a spark or damage.
			if (other.gameObject.CompareTag("Shield")) {
				alive = false;
			}
				
		}
	}
	
	public virtual void Reset ( Transform t  ) {
		gameObject.SetActive(true);
		life = 0;
		alive = true;
		myTransform.position = t.position;
		myTransform.rotation = t.rotation;
		if (bulletGraphics!=null) {
			// Random spin start from 0 to 179 degrees so pooled bullets don't look identical.
			int rand = Random.Range(0,180);
			Vector3 a = bulletGraphics.eulerAngles;
			a.z = rand;
			bulletGraphics.eulerAngles = a;
		}
	}
	
	public virtual void Update () {
		if (!alive) {
			if (toDestroy) {
				Destroy(this.gameObject);
			}else {
				gameObject.SetActive(false);
			}
			
		}else {
			if (life >= lifeTime) {
				life = 0;
				alive = false;
			}else {
				life += TimerController.deltaTime;
			}

			// Velocity is reassigned every frame along the current facing, so rotating the bullet
			// steers it.
			ent.velocity = myTransform.TransformDirection (Vector3.up).normalized * speed;
			
			if (bulletGraphics!=null) {
				// Spins the graphics at 300 degrees per second around its own axis.
				float newRotZ = bulletGraphics.localEulerAngles.z + 300 *TimerController.deltaTime;
				Vector3 a = bulletGraphics.localEulerAngles;
				a.z = newRotZ;
				bulletGraphics.localEulerAngles = a;
			}
		}
	}
}
