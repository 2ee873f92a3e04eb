/*
 * Repair tutorial panel that pauses the game while it shows. Opening it fades in the first tip,
 * and two real-time seconds later the repair cat, slot and second tip appear. Every timer uses
 * realDeltaTime because timeScale is zero while the panel is up.
 */
using UnityEngine;

[System.Serializable]
public class TutorialRepairTip : BasePanel {
	public GameObject slot;
	public GameObject repairCat;
	public int stage;
	public float stageToggle;
	public AlphaChange textTip;
	public AlphaChange textTip2;
	public float toggle;
	public float interval = 7f;
	public bool skip;
	public float tapToggle;
	public float tapInterval;
	
	public override void Start () {
		toggle=0;
		base.Start();
		backBtn.gameObject.SetActive(true);
	}
	
	public virtual void ShowTutorial () {
		stage = 1;
		textTip.FadeIn(1);
		repairCat.SetActive(false);
		slot.SetActive(false);
	}
	
	public override void ShowMenu () {
		// Pausing here is what forces every timer in Update onto unscaled time.
		Time.timeScale=0f;
		textTip2.Hide();
		ShowTutorial();
		base.ShowMenu();
	}
	
	public virtual void ShowNext () {
		textTip2.FadeIn(1);
		repairCat.SetActive(true);
		slot.SetActive(true);
	}
	
	public override void HideMenu () {
		base.HideMenu();
		// Restores normal game speed before logging the tutorial-confirmed event.
		Time.timeScale=1;
		Stats.Analytics.LogEvent("TapOKInGameTutorial");
	}
	
	public virtual void Update () {
		if (stage==1) {
			// Two real seconds after the first tip, it moves to the second step.
			if (stageToggle>=2) {
				stageToggle = 0;
				stage = 0;
				ShowNext();
			}else {
				stageToggle+=TimerController.realDeltaTime;
			}
		}
		if (toggle>=interval) {
			toggle=0;
		}else {
			toggle+=TimerController.realDeltaTime;
		}

		if (!skip) {
			// After tapInterval seconds the back button is activated, and skip stops this check
			// from running again.
			if (tapToggle>=tapInterval) {
				skip=true;
				backBtn.gameObject.SetActive(true);
			}else {
				tapToggle+=TimerController.realDeltaTime;
			}
		}
	}
}
