/*
 * Guided projectile that flies from a spawn transform toward a randomly scattered point near a
 * target along a sine-wave path, then explodes and lingers until its smoke trail has emptied.
 * Reset must run before SetTargetPos, because the path is built from the start position that Reset
 * stores. Update advances the life timer and feeds it to GetPathPos every frame. Explode hands off
 * to a detached DamageExplosion, and clearing the Entity's alive flag ends the cycle by
 * deactivating or destroying the object.
 */
using UnityEngine;

[System.Serializable]
public class Barrage : MonoBehaviour {
	Vector3 targetPos;
	Transform myTransform;
	public float life;
	public float lifeTime=1f;
	public int explosionDamage;
	public Entity ent;
	public int stage;
	public GameObject head;
	public WeaponFlag flag;
	public DamageExplosion explosion;
	public bool toDestroy;
	public float barrageSpeed;
	public ParticleEmitter smoke;
	public AudioClip explodeClip;
	
	public virtual void Awake () {
		explosion.flag = flag;
		// Detached so the explosion stays where it went off and is not deactivated along with this
		// object when the barrage is recycled.
		explosion.transform.parent = null;
		myTransform = transform; 
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void Reset ( Transform t  ) {
		gameObject.SetActive(true);
		head.SetActive(true);
		life = 0;
		ent.alive = true;
		myTransform.position = t.position + new Vector3(0,0,-0.1f);
		myTransform.rotation = t.rotation;
		stage = 0;
		smoke.emit = true;
		startPos = myTransform.position;
		// Integer Random.Range excludes its upper bound, so this is 0 or 1, giving a phase of 0 or
		// PI that picks which side the wave bulges toward first.
		offset = Random.Range(0,2);
		offset *= Mathf.PI;
	}
	Vector3 startPos;
	float angle;
	Vector3 dir;
	float offset;
	
	public virtual void SetTargetPos ( Vector3 _targetPos  ) {
		// Scatters the aim point onto a circle of radius 100 around the given point; the constant
		// converts degrees to radians.
		float randomAngle = Random.Range(0,360);
		targetPos.x = _targetPos.x + 100f * Mathf.Cos(0.0174532924f * randomAngle);
		targetPos.y = _targetPos.y + 100f * Mathf.Sin(0.0174532924f * randomAngle);
		targetPos.z= _targetPos.z;
		
		dir = targetPos - startPos;
		if (dir.y>0) {
			angle = Vector3.Angle(new Vector3(1,0,0),dir);
		}else {
			angle = -Vector3.Angle(new Vector3(1,0,0),dir);
		}
		// Flight time scales with distance at 1300 units per second, e.g. a 650-unit flight lasts
		// 0.5 s.
		lifeTime = dir.magnitude/1300f;
	}
	
	public virtual void OnDestroy () {
		if (explosion!=null) {
			if (explosion.gameObject.activeInHierarchy) 	
				explosion.toDestroy = true;
			else Destroy(explosion.gameObject);
		}
	}
	
	public virtual Vector3 GetPathPos ( float _timer, float _duration  ) {
		// Progress m runs from 0 to 1. Along x it is stretched to the full start-to-target length,
		// rotated by angle and moved to startPos. The y term is one full sine period whose
		// amplitude is the remaining distance over 20, so the weave narrows on approach, e.g. 400
		// units away gives 20.
		float m = _timer/_duration;
		Vector3 p;
		Quaternion q = Quaternion.Euler(0f,0f,angle);
		Matrix4x4 mat = Matrix4x4.TRS(startPos,q,new Vector3(dir.magnitude,1,1));
		Vector3 dir2 = targetPos-myTransform.position;
		p.x = m;
		p.y = dir2.magnitude/20f * Mathf.Sin(offset + m * 2*Mathf.PI);
		p.z = 0f;
		
		return mat.MultiplyPoint(p);
	}
	
	public virtual void UpdateRotation () {
		// Samples the path one frame ahead to get the direction of travel; the sign comes from
		// dir.x because Vector3.Angle is unsigned.
		Vector3 dir = GetPathPos(life + TimerController.deltaTime,lifeTime) - myTransform.position;
		if (dir.x>0) {
			float angle = -Vector3.Angle(dir,Vector3.up);
			Vector3 a = myTransform.eulerAngles;
			a.z = angle;
			myTransform.eulerAngles = a;
		}else {
			float angle = Vector3.Angle(dir,Vector3.up);
			Vector3 a = myTransform.eulerAngles;
			a.z = angle;
			myTransform.eulerAngles = a;
		}
	}
	
	public virtual void Update () {
		if (!ent.alive) {
            if (toDestroy) Destroy(this.gameObject);
			gameObject.SetActive(false);
		}else if (stage == 0) {
			if (life >= lifeTime) {
				Explode();	
			}else {
				life += TimerController.deltaTime;
			}
			myTransform.position = GetPathPos(life,lifeTime);
			UpdateRotation();

		}else if (stage == 1) {
			ent.velocity = new Vector3(0,0,0);
			// Stage 1 waits for already-emitted smoke to fade before marking the entity dead,
			// which makes the next Update hide or destroy it.
			if (smoke.particleCount == 0) ent.alive = false;
		}
	}

	public virtual void Explode(){
		AudioManager.Instance().PlaySFX(explodeClip);
		head.SetActive (false);
		stage = 1;
		smoke.emit = false;
		explosion.Reset (myTransform);
		explosion.damage = explosionDamage;
	}
}
