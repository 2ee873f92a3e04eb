/*
 * Enemy gun that fires pooled bullets at a player on its left. Start spawns bulletPoolSize
 * inactive Bullet objects. Each Update then scans a sphere for a "Player" collider and accumulates
 * TimerController.deltaTime, firing at most once per interval while a target is locked. Fire aims
 * toward a jittered point and rearms the first bullet that is not alive. OnDestroy marks bullets
 * still in flight with toDestroy and destroys the idle ones.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyMachineGun : MonoBehaviour
{
	public GameObject bulletObj;
	public virtual void SetInterval(float _interval ) { interval = _interval; }
	public virtual void SetDamage(float _damage) { damage = _damage; }
	
	private float toggle;
	private float interval = .2f;
	private GameObject target;
	private float fireRange = 900;
	private int bulletPoolSize = 5;
	private Bullet[] bulletPool;
	private float damage = 5;
	private float bulletSpeed = 2000;
	
	public virtual void Start()
	{
		bulletPool = new Bullet[bulletPoolSize];
		
		// The pool size is fixed here, so later changes to bulletPoolSize have no effect on a
		// running gun.
		for( int i = 0; i <  bulletPool.Length; ++i )
		{
			GameObject bulletObject = (GameObject)GameObject.Instantiate( bulletObj, transform.position, transform.rotation );
			
			bulletPool[i] = bulletObject.GetComponent(typeof(Bullet)) as Bullet;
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
			// Subtracting instead of zeroing keeps the remainder: interval 0.2 and toggle 0.25
			// leave 0.05. This runs even with no target, so missed shots never pile up into a
			// burst.
			toggle -= interval;
			if( target != null )
				Fire( target );
		}
	}
	
	public virtual void OnDestroy()
	{
		if( bulletPool == null ) return;
		for( int i = 0; i < bulletPool.Length; ++i )
			if( bulletPool[i].alive ) bulletPool[i].toDestroy = true;
			else if( bulletPool[i] != null ) Destroy( bulletPool[i].gameObject );
	}
	
	public virtual void Fire( GameObject _target )
	{
		//random hit cat
		Vector3 targetPos = target.transform.position + new Vector3(UnityEngine.Random.Range(-50,50),UnityEngine.Random.Range(-50,50),0);
		
		//rotation enemy's machine-gun
		Vector3 direction = targetPos - transform.position;
		float angle = Vector3.Angle(direction,Vector3.up);
		// Vector3.Angle is unsigned, from 0 to 180. Writing it straight into z only turns the gun
		// correctly for aim points on the left or straight up, so other directions leave the
		// rotation unchanged.
		if(direction.x <= 0) 
		{
			Vector3 temp3 = transform.eulerAngles;
			temp3.z = angle;
			transform.eulerAngles = temp3;
		}
		
		// When every pooled bullet is alive, the shot is skipped.
		for( int i = 0; i < bulletPool.Length; ++i )
		if( !bulletPool[i].alive )
		{
			
			bulletPool[i].Reset( transform );
			bulletPool[i].flag = WeaponFlag.Enemy;
			// The cast truncates, so a damage of 5.9 deals 5.
			bulletPool[i].damage = (int)damage;
			bulletPool[i].speed = bulletSpeed;
			if (target != null)
				bulletPool[i].target = target.gameObject;
			break;
		}
	}
}
