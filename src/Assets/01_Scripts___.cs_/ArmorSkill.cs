// Game class missing from the files (the armor's skill component): gives the ship its armor points.
using UnityEngine;

[System.Serializable]
public class ArmorSkill : MonoBehaviour {
	ShipSkill skill;
	public float point;
	
	public void Awake (){
		skill = GetComponent(typeof(ShipSkill)) as ShipSkill;
		skill.openFunc = Open;
	}
	
	public bool Open (){
		skill.Fire();
		Armor armor = PlayerController.Instance().ship.armor;
		armor.point = point;
		armor.maxPoint = point;
		return true;
	}
}
