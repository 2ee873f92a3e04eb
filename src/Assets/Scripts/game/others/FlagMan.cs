/*
 * Distance marker. It shows a distance label formatted with thousands separators, drifts left at
 * 180 units per second while bobbing vertically, and destroys itself once it leaves the area
 * around the camera.
 */
using UnityEngine;

[System.Serializable]
public class FlagMan : MonoBehaviour
{
	public Entity ent;
	
	public exSpriteFont tDistance;
	
	public virtual void Start()
	{
	}
	
	public virtual void SetDistance(float _distance)
	{
		tDistance.text = string.Format("{0:n0} km",_distance.ToString("n0"));
		ent.velocity.x = -180;
	}
	
	public virtual void Update()
	{
		ent.velocity.y = Mathf.Sin(Time.time+0.5f)*30;
		if(ent.myTransform.position.x - Camera.main.transform.position.x < -1200 ||
			ent.myTransform.position.y < -800 ||
			ent.myTransform.position.y > 800
		   )
		{
			Destroy(gameObject);
		}
	}
	
	public virtual void Main(){}
}
