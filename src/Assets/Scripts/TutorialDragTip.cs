/*
 * In-game drag tutorial that pauses the game and loops a demo. A hand moves from the slot to the
 * machine gun in 0.8 s, then the gun punches in and an enemy flies to the target in 1 s and
 * explodes. Update replays the demo every interval seconds and shows the back button after
 * tapInterval seconds, both in real time since timeScale is 0. HideMenu sets timeScale back to 1
 * and logs an analytics event.
 */
using UnityEngine;

[System.Serializable]
public class TutorialDragTip : BasePanel
{
	public GameObject				slot;
	public GameObject				drag;
	public GameObject				machineGun;
	
	public AlphaChange				textDrag;
	public AlphaChange				textTip;
	
	
	public float 					toggle;
	public float					interval;
	
	public GameObject 				enemy;
	public GameObject				boom;
	public GameObject				target;
	public GameObject				enemyPos;
	
	public bool						skip						= false;
	
	public float					tapToggle					= 0;
	public float					tapInterval;
	
	public TutorialDragTip()
	{
		// Default of 5 seconds between replays; an inspector value replaces it.
		interval					= 5;
	}
	
	public override void Start()
	{
		base.Start();
		
		// Start resets the replay timer; ShowMenu does not.
		toggle						= 0;
		
		backBtn.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Called by iTween when the hand reaches the gun. It chains the enemy tween, whose completion
	/// calls EnemyExplode.
	/// </summary>
	public virtual void ShowMachineGun()
	{
		machineGun.SetActive(true);
		
		
		iTween.Stop(drag);
		iTween.PunchScale(machineGun, new Vector3(0.2f, 0.2f, 1f), 1f);

		drag.SetActive(false);
		
		textTip.FadeIn(1);
		
		enemy.SetActive(true);
		// Stops any earlier enemy tween so a replay cannot stack two moves.
		iTween.Stop(enemy);
		iTween.MoveTo(enemy, iTween.Hash(
			"ignoretimescale", true, 
			"time", 1,
			"x", target.transform.position.x,
			"y", target.transform.position.y,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", this.gameObject, "oncomplete", "EnemyExplode"));
	}
	
	public override void HideMenu()
	{
		base.HideMenu();
		
		Time.timeScale				= 1;
		
		Stats.Analytics.LogEvent("TapOKInGameTutorial");
	}
	
	public virtual void EnemyExplode()
	{
		enemy.SetActive(false);
		// The explosion is spawned 1 unit lower in z than the enemy, so it draws in front of the
		// enemy.
		Instantiate(boom, enemy.transform.position + new Vector3(0, 0, -1), Quaternion.identity);
	}
	
	public override void ShowMenu()
	{
		// The game is paused before the demo starts, so its tweens must ignore time scale.
		Time.timeScale 				= 0;
		textTip.Hide();
		ShowTutorial();
		base.ShowMenu();
	}
	
	public virtual void ShowTutorial()
	{
		textDrag.FadeIn(1);
		
		// Each replay puts the enemy back at enemyPos and hides it until the gun appears.
		enemy.transform.position	= enemyPos.transform.position;
		enemy.SetActive(false);
		
		machineGun.SetActive(false);
		
		drag.SetActive(true);
		// These two assignments move the hand to the slot's local x and then its y, keeping the
		// hand's own z.
		drag.transform.localPosition	= new Vector3(
			slot.transform.localPosition.x,
	  		drag.transform.localPosition.y,
			drag.transform.localPosition.z
			);
		drag.transform.localPosition	= new Vector3(
			drag.transform.localPosition.x,
	  		slot.transform.localPosition.y,
			drag.transform.localPosition.z
			);
		
		//Tweening
		iTween.MoveTo(drag, iTween.Hash(
			"ignoretimescale", true, 
			"islocal", true,
			"time", 0.8f,
			"x", machineGun.transform.localPosition.x,
			"y", machineGun.transform.localPosition.y,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", this.gameObject, "oncomplete", "ShowMachineGun"));
	}
	
	public virtual void Update()
	{
		if(toggle >= interval)
		{
			toggle					= 0;
			ShowTutorial();
		}
		else
			toggle					+= TimerController.realDeltaTime;
		
		if(!skip)
		{
			if(tapToggle >= tapInterval)
			{
				skip				= true;
				backBtn.gameObject.SetActive(true);
			}
			else
				tapToggle			+= TimerController.realDeltaTime;
		}
	}
}
