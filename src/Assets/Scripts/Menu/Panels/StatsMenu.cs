/*
 * Shows a stamina stats tooltip while its button is held: pressing shows it and releasing hides
 * it. Each frame during the hold it follows the pointer's world x, clamped between -900 and -400.
 * It also shows the time left until the next stamina recharge, or "Max Stamina" once stamina
 * reaches the stamina manager's maximum.
 */
using System;

using UnityEngine;

[Serializable()]
public class StatsMenu : MonoBehaviour
{
	public CustomButton statsBtn;
	public GameObject stats;
	public exSpriteFont textStats;
	
	
	public ScoreManager sm;
	public Database data;
	public TimeSpan timeToGo;
	
	public virtual void Start()
	{
		statsBtn.tapFunc = new CallableAction(ShowText);
		statsBtn.releaseFunc = new CallableAction(HideText);
	}
	
	public virtual void ShowText()
	{
		stats.SetActive(true);
		
		float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
		stats.transform.position = new Vector3(x, stats.transform.position.y, stats.transform.position.z);
		
		// Keeps the tooltip on screen; a pointer at world x -1000 places it at -900.
		float xF = Mathf.Clamp(stats.transform.position.x, -900, -400);
		stats.transform.position = new Vector3(xF, stats.transform.position.y, stats.transform.position.z);
		
		float playerHour = data.player.totalTime/3600;
	}
	
	public virtual void HideText()
	{
		stats.SetActive(false);
	}
	
	/// <summary>
	/// Stage 1 is the held state here; any other stage hides the tooltip every frame.
	/// </summary>
	public virtual void Update()
	{
		if(statsBtn.stage == 1)
		{
			float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			stats.transform.position = new Vector3(x, stats.transform.position.y, stats.transform.position.z);
			
			float xF = Mathf.Clamp(stats.transform.position.x, -900, -400);
			stats.transform.position = new Vector3(xF, stats.transform.position.y, stats.transform.position.z);
			
			timeToGo = Database.Instance().player.nextRechargeTime - DateTime.Now;
			
			if(Database.Instance().player.stamina < StaminaManager.Instance().maxStamina) 
				textStats.text = "Count Down: " + string.Format("{0}:{1:D2}", timeToGo.Minutes, timeToGo.Seconds );
			else
				textStats.text = "Max Stamina";
		}
		else
		   HideText();
		
	}
	
	public virtual void Main()
	{
	}
}
