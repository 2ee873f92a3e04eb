/*
 * Enemy launcher that fires pooled homing missiles at a player on its left. It uses the same
 * timing, targeting and pooling scheme as the machine gun, with Missle components whose alive
 * state lives in ent. Each launch also spawns the optional fireGlow and plays missileLaunchClip
 * through AudioManager. The missile gets the real target transform through SetTarget and the float
 * damage unchanged, while its speed is left as Reset sets it. SetToggle presets the timer: with
 * interval 1 and toggle 0.9, the first shot comes after 0.1 seconds of deltaTime.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyMissileLauncher : MonoBehaviour
{
	public GameObject bulletObj;
	public GameObject fireGlow;
	public AudioClip missileLaunchClip;
	public virtual void SetDamage(float _damage) {
		damage = _damage;
	}
	public virtual void SetToggle( float _toggle ) { toggle = _toggle; }
	public virtual void SetInterval( float _interval ) { interval = _interval; }
	private float toggle;
	private float interval = 1;
	private GameObject target;
	private float fireRange = 900;
	/// <summary>
	/// Read only in Start, so the pool size must be set before the launcher starts.
	/// </summary>
	public int bulletPoolSize = 2;
	private Missle[] bulletPool;
	private float damage = 5;
	private float bulletSpeed = 2000;
	public virtual void Start()
	{
		bulletPool = new Missle[bulletPoolSize];
		
		for( int i = 0; i <  bulletPool.Length; ++i )
		{
			GameObject bulletObject = (GameObject)GameObject.Instantiate( bulletObj, transform.position, transform.rotation );
			
			bulletPool[i] = bulletObject.GetComponent(typeof(Missle)) as Missle;
			bulletObject.SetActive( false );
		}
	}
	
	public virtual void Update()
	{
		target = null;
		
		Collider[] cols = Physics.OverlapSphere( transform.position, fireRange );
		for( int i = 0; i < cols.Length; ++i )
		{
			if( cols[i].CompareTag( "Player" ) )
			{
				//lock on player
				if( transform.position.x - cols[i].transform.position.x > 0 ) {
					target = cols[i].gameObject;
				}
				break;
			}
		}
		
		toggle += TimerController.deltaTime;
		
		if( toggle >= interval )
		{
			// Keeps the leftover time and drains it even without a target, so at most one missile
			// leaves per frame.
			toggle -= interval;
			if( target != null )
				Fire( target );
		}
	}
	
	public virtual void OnDestroy()
	{
		if( bulletPool == null ) return;
		for( int i = 0; i < bulletPool.Length; ++i )
			if( bulletPool[i].ent.alive ) bulletPool[i].toDestroy = true;
			else if( bulletPool[i] != null ) Destroy( bulletPool[i].gameObject );
	}
	
	public virtual void Fire( GameObject _target )
	{
		//random hit cat
		Vector3 targetPos = target.transform.position + new Vector3(UnityEngine.Random.Range(-50,50),UnityEngine.Random.Range(-100,100),0);
		
		//rotation enemy machine-gun
		Vector3 direction = targetPos - transform.position;
		float angle = Vector3.Angle(direction,Vector3.up);
		// The unsigned angle is applied only for aim points on the left or straight up.
		if(direction.x <= 0) 
		{
			Vector3 temp3 = transform.eulerAngles;
			temp3.z = angle;
			transform.eulerAngles = temp3;
		}
		
		// When both default missiles are still alive, the launch, glow and sound are all skipped.
		for( int i = 0; i < bulletPool.Length; ++i )
		if( !bulletPool[i].ent.alive )
		{
			if(fireGlow != null) Instantiate(fireGlow,transform.position,Quaternion.identity);
			AudioManager.Instance().PlaySFX(missileLaunchClip);
			bulletPool[i].Reset( transform );
			// Homing uses _target's transform, not the randomized aim point.
			bulletPool[i].SetTarget( _target.transform );
			bulletPool[i].flag = WeaponFlag.Enemy;
			bulletPool[i].damage = damage;
			break;
		}
	}
}
