/*
 * Points to the cats button in the ready menu, then the upgrade button in the cats menu, then the
 * upgrade menu's own upgrade button; reaching stage 1 finishes and saves.
 */
using UnityEngine;

[System.Serializable]
public class TutorialUpgradeCat : TutorialFlow
{
	public int stepIndex;
	public override void ShowMenu ()
	{
		if (stage == 0)
			if (ui.curMenu == ui.readyMenu) {               
				SetTarget (ui.readyMenu.catsBtn.gameObject, new Vector3 (100, 50, 0));            
				SetInstruction (Language.Get ("TutorialUpgradeCat_CatButton", "Tutorial"));
				// Returning to the ready menu restarts the cats-menu steps; after step 2 the cats
				// menu gets no new pointer.
				stepIndex = 0;
			} else if (ui.curMenu == ui.catsMenu) {
				if (stepIndex == 0) {
					SetTarget (ui.catsMenu.upgradeBtn.gameObject, new Vector3 (-100, 100, 0));     
					SetInstruction (Language.Get ("TutorialUpgradeCat_UpgradeCat", "Tutorial"));
					stepIndex++;
				} else if (stepIndex == 1) {
					SetTarget (ui.catsMenu.catUpgradeMenu.upgradeBtn.gameObject);     
					SetInstruction (Language.Get ("TutorialUpgradeCat_UpgradeCat", "Tutorial"));
					stepIndex++;
				}
			}
	}

	public override void NextStage ()
	{
		base.NextStage ();
		if (stage == 1) {
			FinishTutorial ();
			SaveFinish ();
		}
	}
}
