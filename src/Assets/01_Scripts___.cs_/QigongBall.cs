/*
 * Drives a homing projectile that its Entity moves by velocity. Init activates and places it, then
 * Update runs stage 0, which steers toward a live target or searches for one until the ball hits
 * an enemy or its 2-second life runs out. Explode, or a search that finds no target, switches it
 * to stage 1. Stage 1 waits for every smoke system to empty, then clears ent.alive so the next
 * Update hides or destroys the object. Explode spawns the QigongExplosion that carries the damage
 * given to SetDamage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QigongBall : MonoBehaviour {
	public void SetDamage (float _damage){
		damage = _damage;
	}
	
	public void SetTarget (Entity _ent){
		target = _ent;
	}
	
	public Entity ent;
	Entity target;
	Transform myTransfrom;
	public ParticleSystem[] smoke;
	float life;
	float lifeTime = 2;
	Vector3 targetPos;
	Vector3 dir;
	public bool toDestroy;
	public void Awake (){
		ent = GetComponent(typeof(Entity)) as Entity;
		myTransfrom = transform;
	}
	public void Init(Transform _t){
		gameObject.SetActive(true);
		ent.alive = true;
		// The -0.1 z offset puts the ball just in front of the spawn transform, and stage 0 keeps
		// it there by zeroing z in the steering direction.
		myTransfrom.position = _t.position + new Vector3(0, 0, -0.1f);
		life = 0;
		StartEmit();
		stage = 0;
		collider.enabled = true;
	}
	public bool HasTarget (){
		return target == null ? false : true;
	}
	public void Start (){
	}
	
	public void SearchTarget (){
		EnemyManager enemyM = EnemyManager.Instance();
		List<Enemy> enemies = enemyM.GetEnemyList();
		int i = 0;
		// The loop keeps overwriting target, so the last alive enemy in list order is the one
		// chosen.
		for(; i< enemies.Count; i++){
			if(enemies[i].ent.alive){
				target = enemies[i].ent;
			}
		}
		
		if(target == null){
			stage = 1;
			ent.velocity = new Vector3(0,0,0);
			StopEmit();
			collider.enabled = false;
		}
	}
	
	public void StopEmit (){
		int i = 0;
		for(; i< smoke.Length; i++)
			smoke[i].enableEmission = false;
	}
	
	public bool EmitFinish (){
		int i = 0;
		for(; i< smoke.Length; i++)
			if(smoke[i].particleCount > 0)
				return false;
		return true;
	}
	
	public void StartEmit (){
		int i = 0;
		for(; i< smoke.Length; i++)
			smoke[i].enableEmission = true;
	}
	
	public void Update (){	
		if(!ent.alive){
			if(toDestroy)
				Destroy(gameObject);
			else
				gameObject.SetActive(false);
		}
		if(stage == 0){
			if(life < lifeTime)
				life += TimerController.deltaTime;
			else
				Explode();
			// The heading is recomputed every frame with a velocity of length 600, e.g. a target
			// 30 right and 40 up gives (360, 480, 0).
			if(target != null && target.CanTarget()){
				targetPos = target.myTransform.position;
				dir = targetPos - ent.myTransform.position;
				dir.z = 0;
				ent.velocity = dir.normalized * 600;
			}else{
				SearchTarget();
			}
		}
		else if(stage == 1){
			if( EmitFinish() ){
				ent.alive = false;
				target = null;
			}
		}
	}
	
	public void OnTriggerEnter (Collider other){
		if(other.CompareTag("Enemy")){
			var enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			// With a valid target, only that target's collider sets the ball off; without one, any
			// enemy does.
			if(target != null && target.CanTarget()){
				if(target.gameObject == other.gameObject)
					Explode();
			}else{
				Explode();
			}
		}
	}
	
	public GameObject explosionObj;
	int stage;
	float damage;
	public void Explode (){
		stage = 1;
		ent.velocity = new Vector3(0,0,0);
		StopEmit();
		collider.enabled = false;
		var explosion = Instantiate(explosionObj, transform.position, Quaternion.identity) as GameObject;
		var qigongExplosion = explosion.GetComponent(typeof(QigongExplosion)) as QigongExplosion;
		qigongExplosion.SetDamage(damage);
		qigongExplosion.transform.parent = EnemyManager.Instance().transform;
	}
}
