/*
 * Enemy movement in three stages, named by strings compared each frame. While
 * EnemyManager.CheckDistance with ASSAULT_DISTANCE returns true, the ship drifts left with a sine
 * bob. Once that check fails, it stops, waits WAITING_TIME, then tweens onto the player ship over
 * two seconds. AfterAssault switches it to drifting left again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FleetPath2 : CustomPath {
	string stage = "Approaching";
	float timeToogle = 0;
	public override void Start(){
		ent.velocity.z = 0;
		ent.velocityOff = false;
		ent.velocity.x = -FLEET_SPEED;
	}
	public override void Update(){
		float speed = 0;
		if (!stopMove) {
			if(stage == "Approaching"){
        if(EnemyManager.Instance().CheckDistance(myTransform,ASSAULT_DISTANCE)){
			ent.velocity.y = 0.2f*Mathf.Sin(Time.time)*enemy.GetSpeed();
			speed = FLEET_SPEED;
			
			// Freezing cuts horizontal speed to 40%; FLEET_SPEED 5 gives -2.
			if(enemy.GetIsFreezing())
				ent.velocity.x = -speed*0.4f;
			else
				ent.velocity.x = -speed;
        }else{
          ent.velocity.y = 0;
          ent.velocity.x = 0;
          // During Assaulting neither branch runs, so velocity stays zero while iTween moves the
          // object; setting the stage here keeps the coroutine from starting twice.
          stage = "Assaulting";
          StartCoroutine(StartAssault());
        }
			}

		if(stage ==  "MovingOn"){
			ent.velocity.y = 0.2f*Mathf.Sin(Time.time)*enemy.GetSpeed();
			speed = FLEET_SPEED;
			
			if(enemy.GetIsFreezing())
				ent.velocity.x = -speed*0.4f;
			else
				ent.velocity.x = -speed;
			}
		} else {
			ent.velocity.y = 0;
			ent.velocity.x = 0;
		}
	}
	
	IEnumerator StartAssault(){
		yield return new WaitForSeconds(WAITING_TIME);
		Ship playerShip = PlayerController.Instance().ship;
		// If the player is dead, the tween is skipped and the ship moves on at once.
		if(PlayerController.Instance().ent.alive)
			iTween.MoveTo(gameObject,iTween.Hash("easetype",iTween.EaseType.easeInCubic,"position",playerShip.transform.position,"islocal",false,"time",2.0f,"oncomplete","AfterAssault","oncompletetarget",gameObject));
		else
			AfterAssault();
	}
	
	void AfterAssault(){
		stage = "MovingOn";
	}
}
