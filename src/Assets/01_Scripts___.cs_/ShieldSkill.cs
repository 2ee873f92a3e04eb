// Game class missing from the files (the shield's skill component): a Shield-tagged trigger around the ship for a while.
using UnityEngine;

[System.Serializable]
public class ShieldSkill : MonoBehaviour {
	ShipSkill skill;
	public GameObject shield;
	public float time;
	
	public void Awake (){
		skill = GetComponent(typeof(ShipSkill)) as ShipSkill;
		skill.openFunc = Open;
	}
	
	public bool Open (){
		if(!skill.Fire())
			return false;
		life = 0;
		shield.SetActive(true);
		return true;
	}
	
	float life;
	public void Update (){
		if(shield.activeSelf){
			life += TimerController.deltaTime;
			if(life >= time)
				shield.SetActive(false);
		}
	}
}
