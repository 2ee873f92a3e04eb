/*
 * Points the player through the cat-slot flow. At stage 0 each ShowMenu call targets the button
 * for whichever menu is current. NextStage clears the pointer at stage 1 and points at the slot
 * menu's back button at stage 2, and the next ShowMenu at stage 2 finishes the tutorial.
 */
using UnityEngine;

[System.Serializable]
public class TutorialSlotCat : TutorialFlow
{
	public override void ShowMenu ()
	{
		if (stage == 0) {
			if (ui.curMenu == ui.readyMenu) {
				SetTarget (ui.readyMenu.catsBtn.gameObject, new Vector3 (100, 50, 0));
				SetInstruction (Language.Get ("TutorialSlotCat_CatButton", "Tutorial"));
			} else if (ui.curMenu == ui.catsMenu) {
				SetTarget (ui.catsMenu.slotBtn.gameObject, new Vector3 (-100, 100, 0));
				SetInstruction (Language.Get ("TutorialSlotCat_CatMachine", "Tutorial"));
			} else if (ui.curMenu == ui.catSlotMenu) {
				SetTarget (ui.catSlotMenu.advanceSlotBtn.gameObject, new Vector3 (-90, 100, 0));
				SetInstruction (Language.Get ("TutorialSlotCat_SlotCat", "Tutorial"));
			}
		} 
		else if (stage == 2)
			FinishTutorial ();
	}

	public override void NextStage ()
	{
		base.NextStage ();
		if (stage == 1) {
			SetTarget ((GameObject)null);
			SetInstruction (string.Empty);
		} else if (stage == 2) {
			SetTarget (ui.catSlotMenu.backBtn.gameObject, new Vector3 (100, 100, 0));
			SetInstruction (Language.Get ("TutorialSlotCat_Back", "Tutorial"));
		}
	}
}
