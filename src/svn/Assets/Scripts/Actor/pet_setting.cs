/*
 * Fades a row of lights by moving the green channel of each light's border color. A LightState's
 * speed sets the direction: positive raises green toward 1 and negative lowers it toward 0.
 * SetProgress and LightOff only set speeds. Update does the fading over TimerController.deltaTime
 * and sets the speed to zero once the channel is clamped at its bound.
 */
using UnityEngine;

[System.Serializable]
public class LightState{
	public float speed;
	public exSpriteBorder exborder;
}

[System.Serializable]
public class DoorLight : MonoBehaviour {
	public LightState[] lights;
	public virtual void LightOff(){
		for(var i=0; i < lights.Length; i++)
			lights[i].speed = -5;
	}
	public virtual void SetProgress(float _rate)
	{
		// With four lights and a rate of 0.5, floor(5*0.5)=2, so lights 0 and 1 fade up and lights
		// 2 and 3 fade down. A rate of 1 gives 5, which lights all four.
		var count = Mathf.Floor((lights.Length+1) * _rate);
		for(var i=0; i < lights.Length; i++){
			if(i < count)
				lights[i].speed = 5;
			else
				lights[i].speed = -5;
		}
	}
	
	public virtual void Update()
	{
		for(var i=0; i < lights.Length; i++){
			if(lights[i].speed > 0){
				Color c = lights[i].exborder.color;
				c.g += lights[i].speed * TimerController.deltaTime;
				lights[i].exborder.color = c;
				if(lights[i].exborder.color.g > 1){
					lights[i].speed = 0;
					c = lights[i].exborder.color;
					c.g = 1;
					lights[i].exborder.color = c;
				}
			}else if(lights[i].speed < 0){
				Color c = lights[i].exborder.color;
				c.g += lights[i].speed * TimerController.deltaTime;
				lights[i].exborder.color = c;
				if(lights[i].exborder.color.g < 0){
					lights[i].speed = 0;
					c = lights[i].exborder.color;
					c.g = 0;
					lights[i].exborder.color = c;
				}
			}
		}
	}
}
