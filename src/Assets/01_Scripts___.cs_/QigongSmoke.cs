/*
 * Runs a slowing cloud whose Update counts 5 seconds before Die stops emission. Every Enemy-tagged
 * collider inside is hurt on each trigger-stay callback until the object is destroyed, and first
 * contact with an enemy that has a CustomPath stops it, disables its weapon and records it. Once
 * no particles remain, recorded enemies that are still non-null get weapons and movement back,
 * then the object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QigongExplosion : MonoBehaviour {
	public void SetDamage (float _damage){
		damage = _damage;
	}
	
	float life;
	float lifeTime = 5;
	ParticleSystem smoke;
	int stage;
	public List<Enemy> enemies;
	float damage;
	public void Awake (){
		smoke = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		enemies = new List<Enemy>();
	}
	
	public void Update (){
		if(stage == 0){
			if(life < lifeTime)
				life += TimerController.deltaTime;
			else
				Die();
		}
		else if(stage == 1){
			if(smoke.particleCount == 0){
				for(int i=0; i< enemies.Count; i++){
					if(enemies[i] != null){
						enemies[i].EnableWeapon();
						var cp = enemies[i].GetComponent(typeof(CustomPath)) as CustomPath;
						cp.ResumeMove();
					}
				}
				Destroy(gameObject);
			}
		}
	}
	
	public void Die (){
		smoke.enableEmission = false;
		stage = 1;
	}
	
	public void OnTriggerStay (Collider other){
		if(other.CompareTag("Enemy")){
			var enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if(!enemies.Contains(enemy)){
				var cp = enemy.GetComponent(typeof(CustomPath)) as CustomPath;
				if(cp != null){
					cp.StopMove();
					enemy.DisableWeapon();
					enemies.Add(enemy);
				}
			}
			enemy.Hurt(damage, HurtType.Explosion, WeaponType.PandaCat);
		}
	}
}
