/*
 * Projectile fired along its spawn transform's local up axis at speed. After lifeTime seconds, or
 * on hitting an enemy when not ghost, Explode spawns a boom, hides the head, stops the trail and
 * disables the collider. Once the trail's particles are gone, ent.alive is cleared, and the next
 * Update deactivates or destroys the ball. Ghost balls never explode on contact; instead they
 * damage every overlapping enemy on each trigger-stay callback.
 */
using UnityEngine;

public class DragonBall : MonoBehaviour 
{
	public Entity						ent;

	private float						life						= 0;
	public  float						lifeTime					= 1.0f;

	private bool						toDestroy;

	public float						damage						= 0;

	public float						speed;

	public ParticleEmitter				trail;

	private int							stage;

	public GameObject					head;
	public GameObject					boom;
	
	public bool							ghost						= false;
	// Use this for initialization
	public void Start ()
	{
	}
	
	public void SetToDestroy()
	{
		toDestroy = true;
	}

	// Update is called once per frame
	public void Update ()
	{
		// ent.alive is the hand-off out of stage 1: it is cleared when the trail empties and set
		// again by Reset.
		if (!ent.alive)
		{
			if (toDestroy)
				Destroy(this.gameObject);
			else
				gameObject.SetActive(false);
		}
		else
		{
			if (stage == 0)
			{
				if (life < lifeTime)
					life += TimerController.deltaTime;
				else
				{
					life = 0;
					Explode();
				}
			}
		
			// Explode
			else if (stage == 1)
			{
				// Ready To Leave
				if (trail.particleCount == 0)
					ent.alive = false;
			}
		}
	}
	
	public void Reset (Transform t)
	{
		gameObject.SetActive(true);

		life = 0;
		
		ent.alive = true;
		
		ent.myTransform.position = t.position;
		ent.myTransform.rotation = t.rotation;
		
		stage = 0;
		
		// Converts local up into world space and scales it to speed, so the ball travels wherever
		// the spawn transform's up axis points.
		ent.velocity = ent.myTransform.TransformDirection(Vector3.up).normalized * speed;
		
		trail.emit = true;
		collider.enabled = true;
		
		head.SetActive(true);
	}

	public void Explode()
	{
		// A new boom object is instantiated on each explosion; it is not pooled with the ball.
		Instantiate(boom, transform.position, Quaternion.identity);
		
		trail.emit = false;
		collider.enabled = false;
		// Stage 1 stops the life timer. The disabled collider prevents further OnTriggerEnter hits
		// from exploding the ball again.
		stage = 1;

		head.SetActive(false);
	}
	
	// Collision With Monster
	public void OnTriggerEnter(Collider other)
	{
		if (ghost)
			return;

		if (other.gameObject.CompareTag("Enemy"))
		{
			Enemy t = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			
			// Hurt Enemy
			t.Hurt(damage, HurtType.Shell, WeaponType.Dragonball);
			
			// Explode
			Explode();
		}
	}

	public void OnTriggerStay(Collider other) 
	{
		if (!ghost)
			return;

		if (other.gameObject.CompareTag("Enemy"))
		{
			Enemy t = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			
			// Hurt Enemy
			t.Hurt(damage, HurtType.Shell, WeaponType.Dragonball);
		}
	}
}
