/*
 * Flamethrower hit area. Fire starts the particles and enables the trigger at stage 1. StopFire
 * stops the particles and sets stage 2, and the next Update disables the collider and moves to
 * stage 3. While the trigger overlaps, player flames hurt Enemy-tagged objects and enemy flames
 * hurt the Player.
 */
using UnityEngine;

[System.Serializable]
public class gx : MonoBehaviour
{
	public ParticleEmitter pe;
	public float damage;
	public exSprite fire;
	public WeaponFlag flag;
	public Transform myTransform;
	
	public float rangeWidth=10;
	public float rangeLength=50;
	
	public int stage;
	
	public ParticleSystem ps;
	
	public virtual void Fire()
	{
		if(pe!=null)pe.emit = true;
		if(ps!=null)ps.Play();
		stage = 1;
		collider.enabled = true;
	}
	
	public virtual void StopFire()
	{
		if(pe!=null)pe.emit = false;
		if(ps!=null)ps.Stop();
		stage = 2;
	}
	
	public virtual void Start()
	{
		collider.enabled = false;
	}
	public virtual void Update()
	{
		if(stage == 1)
		{
			return;
		}
		if(stage == 2)
		{
			collider.enabled = false;
			stage = 3;
		}
	}
	
	// flame.
	public virtual void OnTriggerStay(Collider other)
	{
		if(stage==3)return;
		if(flag == WeaponFlag.Player)
		{
			if(other.gameObject.CompareTag("Enemy"))
			{
				Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
				
				// damage is not accurate;
				e.Hurt(damage*Time.fixedDeltaTime*Time.timeScale, HurtType.Explosion, WeaponType.FireGun);
			}
		}
		else if(flag == WeaponFlag.Enemy)
		{
			if(other.gameObject.CompareTag("Player"))
			{
				PlayerController player = other.gameObject.GetComponent(typeof(PlayerController)) as PlayerController;
				// Enemy flames pass the full damage on every trigger-stay call, unscaled.
				player.Hurt(damage, HurtType.Explosion);
			}
		}
	}
	
	public virtual void Main(){}
}
