/*
 * Moves the enemy straight left at its speed, ten times faster while CheckCenterDistance with half
 * the collider width returns true. While stopMove is set, Update leaves velocity unchanged.
 */
using UnityEngine;

[System.Serializable]
public class StraightPath : CustomPath {

	public override void Awake(){
		myTransform = transform;
		ent = GetComponent(typeof(Entity)) as Entity;
		enemy = GetComponent(typeof(Enemy)) as Enemy;
		col = GetComponent<BoxCollider>();
	}
	
	public override void Start(){
		ent.velocity.y = 0;
		ent.velocity.z = 0;
		ent.velocityOff = false;
		ent.velocity.x = -enemy.GetSpeed();
	}
	
	public override void Update(){
		if(!stopMove){
		if(EnemyManager.Instance().CheckCenterDistance(myTransform,col.size.x/2))
			ent.velocity.x = -enemy.GetSpeed()*10;
		else
			ent.velocity.x = -enemy.GetSpeed();
		}
	}
	
	/// <summary>
	/// This sets velocityOff, not stopMove, so Update keeps adjusting velocity.
	/// </summary>
	public override void StopMove(){
		ent.velocityOff = true;
	}
	
	public override void ResumeMove(){
		ent.velocityOff = false;
	}
}
