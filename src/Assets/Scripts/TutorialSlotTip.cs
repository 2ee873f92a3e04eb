/*
 * Slot tutorial panel that pauses the game and animates an item dropping from a slot into a
 * target, after which a door closes. Opening it shows the first tip; two real seconds later
 * ShowNext starts a chain of iTween moves that call DropCat and then CloseDoor by name on
 * completion. The whole demonstration repeats every interval seconds.
 */
using UnityEngine;

[System.Serializable]
public class TutorialSlotTip : BasePanel {
	public GameObject drop;
	public Vector3 dropPos;
	public AlphaChange textTip;
	public AlphaChange textTip2;
	public float toggle;
	public float interval = 7f;
	public GameObject slot;
	public int stage;
	public float stageToggle;
	public GameObject dropTarget;
	public GameObject door;
	public bool skip;
	public float tapToggle;
	public float tapInterval;
	
	public override void Start () {
		// Stores the drop's resting local position so each replay can tween it back there.
		dropPos = drop.transform.localPosition;
		toggle=0;
		base.Start();
		backBtn.gameObject.SetActive(true);
	}
	
	public override void ShowMenu () {
		Time.timeScale=0f;
		textTip2.Hide();
		ShowTutorial();
		base.ShowMenu();
	}
	
	public virtual void ShowTutorial () {
		stage = 1;
		// Hides the drop and door so each replay starts from an empty scene.
		drop.SetActive(false);
		textTip.FadeIn(1);
		door.SetActive(false);
	}
	
	public virtual void ShowNext () {
		textTip2.FadeIn(1);
		drop.SetActive(true);
		// Snaps the drop to the slot's local x and y while keeping its own z before tweening it
		// out.
		drop.transform.localPosition = new Vector3(slot.transform.localPosition.x,drop.transform.localPosition.y,drop.transform.localPosition.z);
		drop.transform.localPosition = new Vector3(drop.transform.localPosition.x,slot.transform.localPosition.y,drop.transform.localPosition.z);

		// ignoretimescale keeps the tween running while timeScale is zero; the oncomplete names
		// must match the method names, or the chain stops.
		iTween.MoveTo(drop,iTween.Hash("ignoretimescale",true,"islocal",true,"time",0.8f,"x",dropPos.x,"y",dropPos.y, "easetype",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","DropCat"));
	}
	
	public virtual void DropCat () {
		// This move has no islocal, so it tweens in world space toward the target's world
		// position.
		iTween.MoveTo(drop,iTween.Hash("ignoretimescale",true,"time",0.8f,"x",dropTarget.transform.position.x ,"y",dropTarget.transform.position.y, "easetype",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","CloseDoor" ));
	}
	
	public virtual void CloseDoor () {
		// Once the drop arrives, it is swapped for the closed door.
		drop.SetActive(false);
		door.SetActive(true);
		
	}
	
	public override void HideMenu () {
		base.HideMenu();
		Time.timeScale=1;
		Stats.Analytics.LogEvent("TapOKInGameTutorial");
	}
	
	public virtual void Update () {
		if (stage==1) {
			// Two real seconds after the first tip, it moves to the animated second step.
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
			ShowTutorial();
		}else {
			toggle+=TimerController.realDeltaTime;
		}

		if (!skip) {
			// After tapInterval seconds the back button is activated once.
			if (tapToggle>=tapInterval) {
				skip=true;
				backBtn.gameObject.SetActive(true);
			}else {
				tapToggle+=TimerController.realDeltaTime;
			}
		}
	}
}
