/*
 * Holds the enemy at zero horizontal velocity and bobs it vertically on a sine wave scaled by 0.2
 * times its speed, with a random phase per instance.
 */
using UnityEngine;

[System.Serializable]
public class UpDownPath : CustomPath {

	public float randomOffset;
	
	
	public override void Awake(){
		myTransform = transform;
		ent = GetComponent(typeof(Entity)) as Entity;
		enemy = GetComponent(typeof(Enemy)) as Enemy;
	}
	
	public override void Start(){
		ent.velocity.x = 0;
		ent.velocity.z = 0;
		ent.velocityOff = false;
        randomOffset = Random.value*Mathf.PI;
	}
	
	public override void Update(){
        ent.velocity.y = 0.2f*Mathf.Sin(randomOffset+Time.time)*enemy.GetSpeed();
	}
	
}
