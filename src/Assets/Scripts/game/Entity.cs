/*
 * Simple mover. Unless velocityOff is set, each frame adds acceleration to velocity and moves the
 * transform by velocity in local or world space. It can also spin about z and destroy itself after
 * a lifetime. Other scripts steer objects by writing velocity, acceleration and alive directly.
 */
using UnityEngine;

[System.Serializable]
public class Entity : MonoBehaviour
{
	public Vector3 velocity;
	public Transform myTransform;
	public bool alive;
	public bool targetable = true;
	public Vector3 acceleration = Vector3.zero;
	public bool isLocal;
	public bool velocityOff;
	
	public bool rotateOn;
	public float rotateSpeed;
	
	
	bool autoDestroy;float lifeTime = 1;float lifeTimer;
	
	public virtual void SetAutoDestroy(bool _autoDestroy, float _lifeTime)
	{
		autoDestroy = _autoDestroy;
		lifeTime = _lifeTime;
	}
	
	public virtual void Awake()
	{
		myTransform = transform;
	}
	public virtual Transform GetTransform(){
		if(myTransform!=null)return myTransform;
		else
		{
			myTransform = transform;
			return transform;
		}
	}

	public virtual Vector3 GetVelocity(){
		// Returns the raw velocity when velocityOff is set, otherwise the distance moved this
		// frame.
		return velocityOff?velocity:velocity*TimerController.deltaTime;}
	
	/// <summary>
	/// Targetable only when alive, the collider is enabled and targetable is set.
	/// </summary>
	public virtual bool CanTarget(){return (alive && collider.enabled && targetable)?true:false;}

	public virtual void Update()
	{
		if(!velocityOff)
		{
			// Acceleration is scaled by 60, so an acceleration.y of -3 adds -180 per second to
			// velocity.y.
			velocity+=acceleration*60*TimerController.deltaTime;
			if(isLocal)myTransform.localPosition+=velocity*TimerController.deltaTime;
			else myTransform.position+=velocity*TimerController.deltaTime;
		}
		
		if(rotateOn)
		{
			myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x,myTransform.eulerAngles.y,myTransform.eulerAngles.z+ rotateSpeed*TimerController.deltaTime);
		}
		
		if(autoDestroy)
		{
			if(lifeTimer<lifeTime)lifeTimer+=TimerController.deltaTime;
			else Destroy(gameObject);
		}
		
	}
}
