/*
 * Moves the enemy left at its speed while bobbing vertically on a sine wave with a per-instance
 * phase. Horizontal speed goes to ten times that while CheckCenterDistance with half the collider
 * width returns true.
 */
using UnityEngine;

[System.Serializable]
public class SinPath : CustomPath {

	public float randomOffset;
	
	public override void Awake(){
		myTransform = transform;
		ent = GetComponent(typeof(Entity)) as Entity;
		enemy = GetComponent(typeof(Enemy)) as Enemy;
		col = GetComponent<BoxCollider>();
	}
	
	public override void Start(){
		ent.velocity.x = 0;
		ent.velocity.z = 0;
		ent.velocityOff = false;
		ent.velocity.x = -enemy.GetSpeed();
        // A phase between 0 and π keeps enemies spawned together from bobbing in step.
        randomOffset = Random.value*Mathf.PI;
	}
	
	public override void Update(){
		if(EnemyManager.Instance().CheckCenterDistance(myTransform,col.size.x/2)){
			ent.velocity.y = 0.5f*Mathf.Sin(randomOffset+Time.time)*enemy.GetSpeed();
			ent.velocity.x = -enemy.GetSpeed()*10;
		}
		else{
      ent.velocity.y = 0.5f*Mathf.Sin(randomOffset+Time.time)*enemy.GetSpeed();
      ent.velocity.x = -enemy.GetSpeed();
    }
	}
	
	/// <summary>
	/// StopMove and ResumeMove toggle only velocityOff; Update keeps writing velocity values
	/// regardless.
	/// </summary>
	public override void StopMove(){
		ent.velocityOff = true;
	}
	
	public override void ResumeMove(){
		ent.velocityOff = false;
	}
}
