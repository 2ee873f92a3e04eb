// Game class missing from the files (the boost's skill component): the enemies boosted for a while.
using UnityEngine;

[System.Serializable]
public class BoostSkill : MonoBehaviour {
	ShipSkill skill;
	public float time;
	
	public void Awake (){
		skill = GetComponent(typeof(ShipSkill)) as ShipSkill;
		skill.openFunc = Open;
	}
	
	public bool Open (){
		skill.Fire();
		life = 0;
		EnemyManager.Instance().BoostEnemy();
		return true;
	}
	
	float life;
	public void Update (){
		if(EnemyManager.Instance().boosting){
			life += TimerController.deltaTime;
			if(life >= time)
				EnemyManager.Instance().BoostFinish();
		}
	}
}
