/*
 * A homing bomb whose int stage moves from 0 (held, aim hidden) to 1, 2 and 3, and never back.
 * Drop starts stage 1: the aim marker is parented to the target and shrinks from scale 2 to 1 over
 * lockInterval. In stage 2 the bomb flies toward the target faster as life grows, turning to face
 * its travel, and explodes after lifeTime, on touching its target slot, or once the target is
 * inactive. Explode starts stage 3, where the bomb stops and destroys itself once its smoke has
 * cleared.
 */
using UnityEngine;

[System.Serializable]
public class DropBomb : MonoBehaviour {
	
	public Entity ent;
	
	private int stage = 0;
	
	private Transform target;
	public GameObject boom;
	public GameObject head;
	
	/// <summary>
	/// Seconds spent in stage 2; this sets both the speed and when the bomb explodes.
	/// </summary>
	private float life = 0.0f;
	public float lifeTime = 1.0f;
	public ParticleEmitter smoke;
	
	/// <summary>
	/// Last heading toward the target, reused while target reads as null.
	/// </summary>
	private Vector3 dir;
	
	public AudioClip explodeClip;
	
	private float targetRotation;
	
	public GameObject aim;
	private float toggle = 0.0f;
	private float lockInterval = 0.5f;
	
	public virtual void Start () 
	{
		// Drop can run right after Instantiate, before Start; checking stage keeps the aim of a
		// bomb already dropped visible.
		if (stage == 0)
			aim.SetActive(false);
	}
	
	public virtual void Update () 
	{
		if (stage == 1) {
			if(toggle < lockInterval)
				toggle += TimerController.deltaTime;
			else
				stage = 2;
			
			if(aim != null) {
				// Lerp clamps its factor, so the scale goes from 2 down to 1 and stays there, e.g.
				// toggle 0.25 gives 1.5. The y scale is copied from x so the marker stays square.
				float currentScale = Mathf.Lerp(2, 1, toggle / lockInterval);
				Vector3 temp= aim.transform.localScale;
				temp.x = currentScale;
				aim.transform.localScale = temp;
				
				float scaleToY =aim.transform.localScale.x;
				temp = aim.transform.localScale;
				temp.y =scaleToY;
				aim.transform.localScale = temp;
			}
		} else if (stage == 2) {
			
			if(life < lifeTime) {
				life += TimerController.deltaTime;
			} else {
				Explode();
			}
			
			if(target != null) {
				// A target that has been switched off ends the flight at once.
				if(!target.gameObject.activeInHierarchy) {
					Explode();
					return;
				}
				dir = target.position + new Vector3(0, 0, -1) - ent.myTransform.position;
				
				// Speed grows linearly from zero, e.g. life 0.5 gives 500 units per second along
				// dir.
				ent.velocity = (dir).normalized * 1000 * life;
				// Heading is only updated above a small planar speed so the rotation does not
				// jitter near zero; the sign of x picks which side of up the angle lies on.
				if (Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f) {
					if(ent.velocity.x > 0)
						targetRotation = -Vector3.Angle(ent.velocity, Vector3.up);
					else
						targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
				}
			} else {
				ent.velocity = dir.normalized * 1000 * life;
				if (Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f) {
					if(ent.velocity.x > 0)
						targetRotation = -Vector3.Angle(ent.velocity, Vector3.up);
					else
						targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
				}
			}
			
			// Turns a fraction dt * 15 of the way toward the target angle each frame, about a
			// quarter at 60 frames per second.
			float zToMe =Mathf.LerpAngle(ent.myTransform.eulerAngles.z, targetRotation, TimerController.deltaTime * 15);
			Vector3 temp1 = ent.myTransform.eulerAngles;
			temp1.z =zToMe;
			ent.myTransform.eulerAngles = temp1;
			
		} else if(stage == 3) {
			ent.velocity = new Vector3(0,0,0);
			// Explode turned emission off, so once the remaining particles have died the object is
			// destroyed.
			if(smoke.particleCount == 0)
				Destroy(gameObject);
		}
	}
	
	
	
	public virtual bool IsDropped() 
	{
		return (stage != 0);
	}
	
	/// <summary>
	/// Starts the lock-on: the sound plays, the aim sits on the target at z -100, and the bomb
	/// leaves its parent so a launcher's movement no longer carries it.
	/// </summary>
	public virtual void Drop(Transform _target) {
		AudioManager.Instance().PlaySFX(AudioManager.Instance().lockonClip);
		aim.SetActive(true);
		aim.transform.parent = _target;
		aim.transform.localPosition = new Vector3(0, 0, -100);
		stage = 1;
		target = _target;
		smoke.emit = true;
		gameObject.transform.parent = null;
		
	}
	
	public virtual void OnTriggerEnter(Collider _collider) {
		if(_collider.CompareTag("DragItem")) {
			EquipSlot es = (EquipSlot)_collider.GetComponent(typeof(EquipSlot));
			// Only a hit on this bomb's own target slot counts; the cat on it, if any, is knocked
			// down before the explosion.
			if(es != null && target != null && target.gameObject == es.gameObject) {
				if(es.cat != null)
					es.cat.HitDown();
				Explode();
			}
		}
	}
	
	/// <summary>
	/// The collider is turned off so no further trigger events reach the bomb while its smoke fades
	/// in stage 3.
	/// </summary>
	public virtual void Explode() 
	{
		Destroy(aim);
		AudioManager.Instance().PlaySFX(explodeClip);
		head.SetActive(false);
		stage = 3;
		smoke.emit = false;
		collider.enabled = false;
		Instantiate(boom, ent.myTransform.position, Quaternion.identity);
	}
	
	public virtual void Main () 
	{
	
	}
	
}
