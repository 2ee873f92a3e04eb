/*
 * Flashes an exSprite toward white. Flash turns the sprite white and fades it over half a second
 * of real time toward transparent white, then clears the flash flag. PingPongFlash loops the color
 * between white and basicColor until Stop sets basicColor back. In Update, a running flash takes
 * priority over the ping-pong loop.
 */
using UnityEngine;

[System.Serializable]
public class FlashBar : MonoBehaviour {
	public Color basicColor;
	public exSprite exsprite;
	
	public float toggle; 
	public bool flash;
	
	public bool pingPong;
	private float originOffset;
	
	public virtual void Awake()
	{
		exsprite = GetComponent(typeof(exSprite)) as exSprite;
		basicColor = exsprite.color;
	}
	
	public virtual void Start()
	{
				
	}
	
	public virtual void Flash(){
		if(exsprite != null)
		{
			toggle = 0;
			flash = true;
			// This replaces the color captured in Awake, so a later Stop or ping-pong uses
			// transparent white rather than the sprite's starting color.
			basicColor = Color.white;
			basicColor.a = 0;
			exsprite.color = Color.white;
		}	
	}
	
	public virtual void PingPongFlash()
	{
		if(exsprite != null)
		{
			pingPong = true;
			originOffset = 2*Time.time; 
		}   
	}
	
	public virtual void Stop(){
		if(exsprite != null)
		{
			pingPong = false;
			exsprite.color = basicColor;
		}				
	}
	
	public virtual void Update()
	{
		if(flash)
		{
			// At 2 per second, toggle reaches 1 after 0.5 s of unscaled time, where the lerp lands
			// fully on basicColor.
			toggle += 2 * TimerController.realDeltaTime;
			exsprite.color = Color.Lerp(Color.white,basicColor,toggle);
			
			if(toggle >= 1)
			{
				exsprite.color = Color.Lerp(Color.white,basicColor,toggle); 
				flash = false;
			}
		}
		else if(pingPong)
		{
			toggle = Mathf.PingPong(Time.realtimeSinceStartup*2 - originOffset,1);
			exsprite.color = Color.Lerp(Color.white,basicColor,toggle);
		}
	}
	
}
