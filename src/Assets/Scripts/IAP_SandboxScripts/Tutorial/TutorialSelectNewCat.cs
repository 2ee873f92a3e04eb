/*
 * Walks the player from the ready menu's story button to a level, then to the team slot holding
 * the lowest-level cat, then to a newly acquired cat in the selection bar. Update drives stages 0
 * and 1 every frame, and SelectWeakCat ends by calling NextStage. SelectCat acts only at stage 2,
 * and finishes and saves once no new cat is found.
 */
using UnityEngine;

[System.Serializable]
public class TutorialSelectNewCat : TutorialFlow
{
	public override void StartTutorial ()
	{
		base.StartTutorial ();
		stage = -1;
		if (stage == -1) {
			SetTarget (ui.readyMenu.storyModeBtn.gameObject, new Vector3 (-100, 100, 0));
			SetInstruction (Language.Get ("TutorialDeparture_DepartureButton", "Tutorial"));
		}
	}

	public override void Update ()
	{
		base.Update ();

		if (stage == 0) {
			SetTarget (ui.storyModeMenu.levelPoints [3].btn.gameObject, new Vector3 (0, 0, 0));
			SetInstruction (Language.Get ("TutorialDeparture_DepartureButton", "Tutorial"));
		} else if (stage == 1) {
			SelectWeakCat ();
		}
	}

	public virtual void SelectWeakCat ()
	{
		int minIndex = 0;
		// Keeps the index of the lowest weapon level seen; with levels 3, 1, 2 it ends at 1.
		// Repair robots and empty slots never replace the current pick.
		for (int i=0; i<ui.storyModeReadyPanel.catTeamBar.teamSlots.Length; i++) {
			WeaponType curWeapon = ui.storyModeReadyPanel.catTeamBar.teamSlots [i].weapon;
			WeaponType weakest = ui.storyModeReadyPanel.catTeamBar.teamSlots [minIndex].weapon;
			if (curWeapon != WeaponType.RepairRobot && weakest != WeaponType.None && curWeapon != WeaponType.None &&
				WeaponManager.Instance ().weapons [(int)weakest].GetLevel () > WeaponManager.Instance ().weapons [(int)curWeapon].GetLevel ()) {
				minIndex = i;
			}
		}
		SetTarget (ui.storyModeReadyPanel.catTeamBar.teamSlots [minIndex].gameObject, new Vector3 (0, 0, 0));
		SetInstruction (Language.Get ("TutorialSelectNewCat_SelectWeakCat", "Tutorial"));
		NextStage ();
	}

	public virtual int GetNewCatSelectSlotIndex ()
	{
		int index;
		// Returns the first slot whose weapon has newGet == 1, or -1 when the bar is empty or
		// nothing is new.
		if (ui.storyModeReadyPanel.catTeamBar.catSelectBar.selectSlots.Count == 0)
			index = -1;
		else {
			for (int i=0; i<ui.storyModeReadyPanel.catTeamBar.catSelectBar.selectSlots.Count; i++) {
				WeaponType curWeapon = ui.storyModeReadyPanel.catTeamBar.catSelectBar.selectSlots [i].weapon;
				if (WeaponManager.Instance ().weapons [(int)curWeapon].newGet == 1) {
					return i;
				}
			}
			index = -1;
		}
		return index;
	}

	public virtual void SelectCat ()
	{
		if (stage == 2) {
			int index = GetNewCatSelectSlotIndex (); 
			if (index != -1) {
				SetTarget (ui.storyModeReadyPanel.catTeamBar.catSelectBar.selectSlots [index].gameObject, new Vector3 (0, 0, 0));
				SetInstruction (Language.Get ("TutorialSelectNewCat_SelectNewCat", "Tutorial"));
			} else {
				FinishTutorial ();
				SaveFinish ();
			}
		}

	}
}
