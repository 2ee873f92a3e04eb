/*
 * In-game tutorial panel that pauses the game while open and loops a demo. A drag icon slides onto
 * the machine gun, then the gun punches in, every bar fills and the fire sprites appear. Update
 * replays the demo every interval seconds and reveals the back button after tapInterval seconds.
 * Both timers use real time because Time.timeScale is 0 while the panel shows. HideMenu sets
 * timeScale back to 1 and logs an analytics event.
 */
using UnityEngine;

[System.Serializable]
public class TutorialComboTip : BasePanel
{
	public GameObject				drag;
	public HPbar[] 					bar;
	public exSprite[]				fire;
	public AlphaChange				textTip;
	public AlphaChange				textTip2;
	
	
	public float 					toggle;
	public float					interval;
	
	public GameObject				machineGun;
	
	public Vector3					dragPos;
	
	public bool						skip						= false;
	
	public float					tapToggle					= 0;
	public float					tapInterval;
	
	public TutorialComboTip()
	{
		// Default of 7 seconds between replays; a value serialized in the inspector replaces it.
		interval					= 7;
	}
	
	public override void Start()
	{
		base.Start();
		
		backBtn.gameObject.SetActive(true);
	}
	public virtual void Awake()
	{
		// Caches the drag icon's starting local position so each replay restarts from the same
		// spot.
		dragPos						= drag.transform.localPosition;
	}
	
	public override void ShowMenu()
	{
		base.ShowMenu();
		
		// Pausing here means every tween in the demo must ignore time scale.
		Time.timeScale				= 0;
		textTip2.Hide();
		ShowTutorial();
	}
	
	public virtual void ShowTutorial()
	{
		textTip.FadeIn(1);
		drag.SetActive(true);
		drag.transform.localPosition	= dragPos;
		machineGun.SetActive(false);
		
		for(int i = 0; i < bar.Length; i++)
		{
			// fire is indexed with bar's counter, so it needs at least as many entries as bar. The
			// bars start at 0.1 and jump to full in ShowMachineGun.
			bar[i].SetValue(0.1f);
			fire[i].gameObject.SetActive(false);
		}
		
		//Tweening
		iTween.MoveTo(drag, iTween.Hash(
			"ignoretimescale", true, 
			"time", 1.2f,
			"islocal", true,
			"x", machineGun.transform.localPosition.x,
			"y", machineGun.transform.localPosition.y,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", this.gameObject, "oncomplete", "ShowMachineGun"));
	}
	
	public virtual void ShowMachineGun()
	{
		machineGun.SetActive(true);
		
		
		// Stops the drag tween before hiding the icon; the punch on the gun uses its own tween.
		iTween.Stop(drag);
		iTween.PunchScale(machineGun, new Vector3(0.2f, 0.2f, 1f), 1f);

		drag.SetActive(false);
		
		for(int i = 0; i < bar.Length; i++)
		{
			bar[i].SetValue(1);
			fire[i].gameObject.SetActive(true);
		}
		
		textTip2.FadeIn(1);
	}
	
	public override void HideMenu()
	{
		base.HideMenu();
		
		Time.timeScale				= 1;
		
		Stats.Analytics.LogEvent("TapOKInGameTutorial");
	}
	
	public virtual void Update()
	{
		// toggle is not reset by ShowMenu, so the first replay after opening can come sooner than
		// interval.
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
