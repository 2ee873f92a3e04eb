/*
 * Defines an enemy with two missile launchers that are switched on and off together. LevelUp looks
 * up this enemy's config entry by type and scales stats, damage and health linearly with level.
 * Update adds a small tilt of the crash sprite toward the travel direction.
 */
using UnityEngine;

[System.Serializable]
public class EnemyYellow : Enemy {

	public EnemyMissileLauncher missile1;
	public EnemyMissileLauncher missile2;
	
	public override void EnableWeapon(){	
		missile1.gameObject.SetActive(true);
		missile2.gameObject.SetActive(true);
	}
	
	public override void DisableWeapon(){
		missile1.gameObject.SetActive(false);
		missile2.gameObject.SetActive(false);
	}
	
	public override void LevelUp (float _level){
		base.LevelUp(_level);
		
		ConfigHelper ch = ConfigHelper.Instance();
		EnemyConfigData data = null;
		// The first config entry whose type matches is used. If no entry matches, the method stops
		// here, so only the base LevelUp applies.
		for(int i=0;i<ch.enemyConfig.config.Length;i++){
			if(type==ch.enemyConfig.config[i].type){
				data = ch.enemyConfig.config[i];
				break;
			}
		}
		
		if(data==null)return;
		
		float baseHP = data.baseHP;
		float baseHitHurt = data.baseHitHurt;
		float baseSpeed = data.baseSpeed;
		float baseDamage = data.baseDamage;
		float growHP = data.growHP;
		float growHitHurt = data.growHitHurt;
		float growSpeed = data.growSpeed;
		float growDamage = data.growSpeed;
		coins = data.coins;
		score = data.score;
		
		float baseIntevel = 2;

		// Each stat is base × (1 + level × growth). For example, base 10, level 2 and growth 0.5
		// gives 10 × 2 = 20.
		missile1.SetDamage(baseDamage*(1+(_level*growDamage)));
		missile2.SetDamage(baseDamage*(1+(_level*growDamage)));
		// Both launchers share an interval of 2 but start with different toggle values (1 and 0).
		missile1.SetToggle(baseIntevel/2);
		missile2.SetToggle(0);
		missile1.SetInterval(baseIntevel);
		missile2.SetInterval(baseIntevel);
		maxHP = baseHP*(1+(_level*growHP));
		originSpeed = baseSpeed*(1+(_level*growSpeed));
	}
	
	public virtual void UpdataRotation(){
		Vector3 velocity = ent.GetVelocity ();
		
		// The angle to the left axis is capped at 10 degrees. A left-moving enemy tilts positive
		// when level or descending and negative when rising. Otherwise the target tilt is 0.
		float angle = Vector3.Angle(velocity, Vector3.left);
		
		float r = 0;
		
		angle = Mathf.Clamp(angle,0,10);
		if(velocity.x<0){
			if(velocity.y<=0){	r=angle;}
			else{r=-angle;}
		}
		
		
		// LerpAngle with deltaTime eases the z rotation toward the target rather than snapping to
		// it.
		crash.transform.eulerAngles = new Vector3(
			crash.transform.eulerAngles.x,
			crash.transform.eulerAngles.y,
			Mathf.LerpAngle(crash.transform.eulerAngles.z,r,TimerController.deltaTime)
			);
			
		Debug.DrawLine(transform.position,transform.position + velocity*100,Color.red);
	}
	
	public override void Update(){
		base.Update();
		
		
		UpdataRotation();
	}
}
