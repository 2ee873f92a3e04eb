/*
 * Two ShowMenu calls on the ready menu point first at the ship board's upgrade button, then at the
 * ship upgrade menu's; stage 1 clears the pointer, finishes and saves.
 */
using UnityEngine;

[System.Serializable]
public class TutorialUpgradeShip : TutorialFlow
{
	public int stepIndex;
	public override void ShowMenu ()
	{
		if (stage == 0) {
			if (ui.curMenu == ui.readyMenu) {
				// Wraps the counter so a third call starts over at the ship board button.
				if (stepIndex > 1)
					stepIndex = 0;
				if (stepIndex == 0) {
					SetTarget (ui.readyMenu.shipSelectBoard.upgradeBtn.gameObject, new Vector3 (80, 100, 0));
					SetInstruction (Language.Get ("TutorialUpgradeShip_UpgradeShip", "Tutorial"));
					stepIndex++;
				} else if (stepIndex == 1) {
					SetTarget (ui.shipUpgradeMenu.upgradeBtn.gameObject, new Vector3 (-100, 100, 0));		
					SetInstruction (Language.Get ("TutorialUpgradeShip_UpgradeShip", "Tutorial"));
					stepIndex++;
				}
			}
		}
	}

	public override void NextStage ()
	{
		base.NextStage ();
		if (stage == 1) {
			SetTarget ((GameObject)null);
			FinishTutorial ();
			SaveFinish ();
			Debug.Log ("hahahahaha");
		}
	}
}
