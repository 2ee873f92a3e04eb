/*
 * Reusable coin projectile built on ThrowObject. Init places it with a random orientation, and
 * SetTargetPos sets a path toward a point using the inherited helpers. Update spins the coin and,
 * while velocityOff, follows GetPathPos until life reaches lifeTime. After that, stage 1 stops it
 * and clears ent.alive, and the next Update deactivates it. Hitting an enemy deals damage and
 * switches it to physics-driven scattering.
 */
using UnityEngine;

public class CoinsBullet : ThrowObject
{
	private int							stage;
	
	private float						life;
	private float						lifeTime;
	
	private Transform					myTransform;
	
	private bool						toDestroy;

	private Vector3						targetPos;

	private float						damage;

	public AudioClip					hitCoinClip;
	
	public virtual void SetDamage(float _damage)
	{
		damage = _damage;
	}

	public virtual void ToDestroy()
	{
		toDestroy = true;
	}

	public virtual void Awake () 
	{
		ent = GetComponent(typeof(Entity)) as Entity;
		
		myTransform = transform;
	}
	
	/// <summary>
	/// Must run before SetTargetPos, because it records the startPos that UpdateTarget aims from.
	/// </summary>
	public virtual void Init (Transform _t)
	{
		gameObject.SetActive(true);
		
		life = 0;
		
		ent.alive = true;
		
		myTransform.position = _t.position;
		myTransform.rotation = _t.rotation;
		
		stage = 0;
		
		ent.velocityOff = true;
		
		startPos = myTransform.position;
		
		// Each assignment randomizes one Euler axis to a whole degree from 0 to 359.
		myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,
		                                      UnityEngine.Random.Range(0, 360),
		                                      myTransform.eulerAngles.z);
		
		myTransform.eulerAngles = new Vector3(UnityEngine.Random.Range(0, 360),
		                                      myTransform.eulerAngles.y,
		                                      myTransform.eulerAngles.z);
		
		myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,
		                                      myTransform.eulerAngles.y,
		                                      UnityEngine.Random.Range(0, 360));

		myTransform.localScale = new Vector3(1, 1, 1);
	}

	public virtual void SetTargetPos(Vector3 _targetPos)
	{
		targetPos = _targetPos;
		UpdateTarget();
	}

	public virtual void UpdateTarget()
	{
		dir = targetPos - startPos;

		// Random.Range with ints returns a value from 1500 to 2499. The lifetime is always reset
		// to 1.5 seconds.
		initVel = GetInitVel(UnityEngine.Random.Range(1500, 2500), 1250, startPos, targetPos);

		lifeTime = 1.5f;
		
		// Flattening z makes the angle purely in-plane. It is signed by dir.y, so a direction of
		// (1,1) gives 45 and (1,-1) gives -45.
		dir.z = 0;
		
		if (dir.y > 0)
			angle = Vector3.Angle(new Vector3(1, 0, 0), dir);
		else
			angle = -Vector3.Angle(new Vector3(1, 0, 0), dir);
	}
	
	public virtual void Update () 
	{
		// Spins the coin 500 degrees per second about its y axis.
		myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,
		                                      myTransform.eulerAngles.y + (500 * TimerController.deltaTime),
		                                      myTransform.eulerAngles.z);

		if (!ent.alive)
		{
			if (toDestroy)
				Destroy(this.gameObject);

			// Destroy takes effect at the end of the frame, so deactivating afterwards is harmless
			// when toDestroy is set.
			gameObject.SetActive(false);
		}
		else
		{
			if (stage == 0)
			{
				if (life < lifeTime)
					life += TimerController.deltaTime;
				else
					Explode();
				
				// The position is computed directly from elapsed life rather than integrated,
				// until a hit hands movement over to ent.
				if (ent.velocityOff)
					myTransform.position = GetPathPos(initVel.x, life);
			}
			else if (stage == 1)
			{
				ent.velocity = Vector3.zero;
				ent.alive = false;
			}
		}
	}

	public virtual void Explode()
	{
		stage = 1;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Enemy"))
		{
			if (UnityEngine.Random.value < 0.5f)
				AudioManager.Instance().PlaySFX(hitCoinClip);

			Enemy t = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			
			t.Hurt(damage, HurtType.Shell, WeaponType.RichCat);

			// After a hit, the coin flies off with a random sideways speed of -600 to 599 and an
			// upward speed of 300 to 599, falling under -60 gravity. Its life timer keeps running.
			ent.velocityOff = false;
			ent.acceleration.y = -60;
			ent.velocity.x = UnityEngine.Random.Range(-600, 600);
			ent.velocity.y = UnityEngine.Random.Range(300, 600);
		}
	}
}
