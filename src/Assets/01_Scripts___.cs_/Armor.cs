// Game class missing from the files (Armor): the ship's armor points, which take the damage instead of the ship's HP while any are left.
using UnityEngine;

[System.Serializable]
public class Armor {
	public float point;
	public float maxPoint;
	
	public virtual float Get(){
		return point;
	}
	
	public virtual float GetMax(){
		return maxPoint;
	}
	
	public virtual bool isOn(){
		return point > 0;
	}
	
	public virtual void Hurt(float _damage){
		point = Mathf.Max(0, point - _damage);
	}
}
