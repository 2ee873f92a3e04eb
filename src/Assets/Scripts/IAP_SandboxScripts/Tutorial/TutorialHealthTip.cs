/*
 * Plays a looping demo of a health bar that drains while the game is paused. ShowMenu freezes
 * time. Update then drains the bar, moves a drop item onto a target, and moves a drag item onto
 * the machine gun, which refills the bar. All timing uses real delta time and tweens that ignore
 * the timescale, because timeScale is 0 while the panel is shown. Every interval seconds
 * ShowTutorial restarts the loop, and after tapInterval the back button is turned on.
 */
using UnityEngine;

[System.Serializable]
public class TutorialHealthTip : BasePanel
{
	public GameObject machineGun;

	public HPbar bar;
	public float toggle;
	public float interval = 7f;
	public AlphaChange textTip1, textTip2;
	public int stage;
	
	public GameObject drop, dropTarget, drag;
	public Vector3 dragPos, dropPos;
	private float hp = 1.0f;
	public bool skip;
	public float tapToggle, tapInterval;
	
	public override void Start ()
	{
		base.Start ();
		backBtn.gameObject.SetActive (true);
	}

	public virtual void Awake ()
	{
		// Caches the start positions so each loop can put the moving items back.
		dragPos = drag.transform.localPosition;
		dropPos = drop.transform.localPosition;
	}

	public override void ShowMenu ()
	{
		Time.timeScale = 0;
		base.ShowMenu ();
		toggle = 0;
		textTip2.Hide ();
		ShowTutorial ();
	}
	
	public override void HideMenu ()
	{
		base.HideMenu ();
		Time.timeScale = 1;
		Stats.Analytics.LogEvent ("TapOKInGameTutorial");
	}

	public virtual void ShowTutorial ()
	{
		stage = 1;
		textTip1.FadeIn (1f);
		
		hp = 1.0f;
		
		bar.SetValue (hp);		
		machineGun.SetActive (true);
		drop.SetActive (false);	
		drag.SetActive (false);	
		
		drag.transform.localPosition = dragPos;
		drop.transform.localPosition = dropPos;
	}
	
	public virtual void ShowNext ()
	{
		textTip2.FadeIn (1f);
		drag.SetActive (true);	
		drop.SetActive (false);	
		

		iTween.MoveTo (drag, iTween.Hash ("ignoretimescale", true, "time", 0.8f, "x", machineGun.transform.position.x, "y", machineGun.transform.position.y,
			"easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "ShowMachineGun"));		
	}
	
	public virtual void ShowMachineGun ()
	{	
		machineGun.SetActive (true);				
		hp = 1.0f;
		bar.SetValue (hp);
		
		iTween.Stop (drag);
		iTween.PunchScale (machineGun, new Vector3 (0.2f, 0.2f, 1), 1);
		drag.SetActive (false);	
	}
	
	public virtual void Update ()
	{
		if (stage == 1) {
			if (hp > 0) {
				// Drains 0.4 per real second, so a full bar empties in 2.5 seconds.
				hp -= 0.4f * TimerController.realDeltaTime;
				bar.SetValue (hp);
				
			} else {				
				stage = 0;
				machineGun.SetActive (false);
				drop.SetActive (true);		
				
				// ShowNext runs when this 0.8-second move ends, which chains into the drag
				// animation and then ShowMachineGun.
				iTween.MoveTo (drop, iTween.Hash ("ignoretimescale", true, "time", 0.8f, "x", dropTarget.transform.position.x, "y", dropTarget.transform.position.y,
				"easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "ShowNext"));
			}
		}
		// With interval 7, the whole cycle restarts seven real seconds after the last reset,
		// whatever stage the animation is in.
		if (toggle < interval) {
			toggle += TimerController.realDeltaTime;
		} else {
			toggle = 0;
			ShowTutorial ();
		}
		
		if (!skip) {
			if (tapToggle < tapInterval)
				tapToggle += TimerController.realDeltaTime;
			else { 
				skip = true;
				backBtn.gameObject.SetActive (true);
			}
		}
	}
}
