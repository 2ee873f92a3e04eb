/*
 * Drone that leaves its home, moves near a target, fires its beam once, then flies back and
 * deactivates. Update runs a stage machine. In stage 0 it flies toward a random point 200 units
 * from the target until within about 141 units of it, or until lifeTime runs out. In stage 1 it
 * stops, aims at the target and fires. In stage 2 it waits for the beam to turn off. In stage 3 it
 * returns home at 2000 units per second. Reset re-arms it from a spawn transform.
 */
using UnityEngine;

[System.Serializable]
public class Fang : MonoBehaviour
{
	public Beam beam;
	public Entity target;
	public Entity home;
	
	public Transform myTransform;
	
	float life;
	public float lifeTime = 2.0f;
	public int damage = 1;
	
	
	public Entity ent;
	
	public int stage=0;
	public ParticleEmitter smoke;
	public WeaponFlag flag;
	public bool toDestroy;
	public exSpriteAnimation beamAnimation;
	
	public Transform parentTrnasform;
	
	public float defaultAngle;

	public Vector3 targetPos;

	public AudioClip beamClip;
	
	

	
	public virtual void Awake()
	{
		myTransform = transform;
		ent = GetComponent(typeof(Entity)) as Entity;
	}
	/// <summary>
	/// Player fangs start at z rotation -90 and enemy fangs at 90; life, stage and the path start
	/// are cleared.
	/// </summary>
	public virtual void Reset(Transform t)
	{
		gameObject.SetActive(true);
		life = 0;
		ent.alive = true;
		myTransform.position = t.position;
		
		if(flag == WeaponFlag.Player)
			myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,-90);
		else 
			myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,90);

		
		beam.flag=flag;
		stage = 0;
		
		startPos = myTransform.position;
		dist =0;
	}

	
	public virtual void Start(){}
	public virtual void SetHome(Transform _home){home = _home.GetComponent(typeof(Entity)) as Entity;}
	public virtual void SetTarget(Transform _target)
	{
		target = _target.GetComponent(typeof(Entity)) as Entity;
	}
	
	float dist;
	float total;
	Vector3 startPos;
	/// <summary>
	/// Linear interpolation from startPos to targetPos: _dist 50 of _total 200 gives the point a
	/// quarter of the way along.
	/// </summary>
	public virtual Vector3 GetPathPos(float _dist, float _total)
	{
		float factor = _dist/_total;
		return Vector3.Lerp(startPos, targetPos, factor);
	}
	
	
	public virtual void Update()
	{
		if(!ent.alive)
		{
			if(toDestroy)Destroy(gameObject);
			else gameObject.SetActive(false);
		}
		else
		if(stage == 0)
		{
			if(life<lifeTime)life+=TimerController.deltaTime;
			else stage = 3;
			if(target!=null && target.alive && target.collider.enabled)
			{
				targetPos = target.myTransform.position;
				// A new point on the 200-unit ring around the target is chosen every frame, so the
				// heading changes from frame to frame.
				float theta = Random.Range(0,360);
				Vector3 rndPos = new Vector3();
				rndPos.x = targetPos.x + 200*Mathf.Cos(Mathf.Deg2Rad*theta);
				rndPos.y = targetPos.y + 200*Mathf.Sin(Mathf.Deg2Rad*theta);
				
				Vector3 dir = targetPos - myTransform.position;
				Vector3 dir2 = rndPos - myTransform.position;
				dir.z = 0;
				dir2.z = 0;
				ent.velocity = dir2.normalized*1500;
				
				if(dir2.sqrMagnitude<=20000)stage = 1;
			}
			else
			{
				stage = 3;
			}
		}
		else if(stage == 1)
		{
			ent.velocity = new Vector3(0,0,0);
			if(target!=null && target.alive && target.collider.enabled)
			{
				Vector3 dir = target.myTransform.position - myTransform.position;
				dir.z = 0;
				// Vector3.Angle is unsigned (0 to 180), so dir.x picks the sign: targets to the
				// right get a negative z rotation.
				float angle = Vector3.Angle(dir, Vector3.up);
				if(dir.x>0)
				{
					myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,-angle);
				}
				else
				{
					myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,angle);
				}
			}
			else
			{
				myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,-90);
			}
			Fire();
			stage = 2;
		}
		else if(stage == 2)
		{
			if(!beam.gameObject.activeInHierarchy)stage = 3;
		}
		else if(stage == 3)// go home.
		{
			// With no home, the fang destroys itself.
			if(home!=null)targetPos = home.myTransform.position;
			else Explode();
			
			Vector3 dir = targetPos - myTransform.position;
			ent.velocity = dir.normalized*2000;
			// Within 50 units of home (2500 squared), alive is cleared, so the next Update
			// deactivates or destroys the fang according to toDestroy.
			if(dir.sqrMagnitude<=2500)
			{
				ent.alive = false;
				ent.velocity = Vector3.zero;
			}
		}
		else if(stage == 4)
		{
		}
	}
	
	public virtual void Explode()
	{
		GameObject.Destroy(gameObject);
	}
	
	
	public virtual void Fire()
	{
		// An active beam is never restarted. Damage is copied into the beam before it is reset.
		if(!beam.gameObject.activeInHierarchy)
		{
			beamAnimation.PlayDefault();
			AudioManager.Instance().PlaySFX(beamClip);
			beam.damage = damage;
			beam.Reset();
		}
	}
	
	
	public virtual void Main(){}
}
