// Game class missing from the files (the cannon's skill component on Ship.fire): its shot fires FishBomb shells whose damage is the skill's level.
using UnityEngine;

[System.Serializable]
public class CannonSkill : MonoBehaviour {
	ShipSkill skill;
	public GameObject bomb;
	public int count;
	
	public void Awake (){
		skill = GetComponent(typeof(ShipSkill)) as ShipSkill;
		skill.openFunc = Open;
	}
	
	public bool Open (){
		if(!skill.Fire())
			return false;
		for(int i = 0; i < count; i++){
			var shell = (Instantiate(bomb) as GameObject).GetComponent(typeof(FishBomb)) as FishBomb;
			shell.damage = skill.level;
			shell.Reset(transform);
		}
		return true;
	}
}
