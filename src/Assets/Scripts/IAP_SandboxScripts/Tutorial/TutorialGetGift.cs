/*
 * Guides the player to claim a gift from the ready menu. While at stage 0 with the ready menu
 * current, each ShowMenu call advances a two-step pointer: first to the present button, then to
 * the first claim button. Reaching stage 1 finishes and saves the tutorial.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGetGift : TutorialFlow
{
	public int stepIndex;
	public override void ShowMenu ()
	{
		if (stage == 0 && ui.curMenu == ui.readyMenu) {
			// Wraps the step counter so a later visit restarts at the present button.
			if (stepIndex > 1)
				stepIndex = 0;
			if (stepIndex == 0) {
				SetTarget (ui.readyMenu.presentBtn.gameObject, new Vector3 (-20, 10, 0));
				CameraController camCtrl = CameraController.Instance ();	
				// Puts the gift object 15 units past the camera in world z; a camera at z = -10
				// gives 5.
				float z = camCtrl.transform.position.z + 15;
				Vector3 localPos = ui.readyMenu.liBaoObj.transform.position;
				localPos.z = z;
				ui.readyMenu.liBaoObj.transform.position = localPos;
				
				z = 0;
				Vector3 btnLocalPos = ui.readyMenu.presentBtn.transform.localPosition;
				btnLocalPos.z = z;
				ui.readyMenu.presentBtn.transform.localPosition = btnLocalPos;
				
				SetInstruction ("恭喜获得了一个大礼包");
				stepIndex++;
			} else if (stepIndex == 1) {
				float z = -5;
				Vector3 localPos = ui.readyMenu.liBaoObj.transform.localPosition;
				localPos.z = z;
				ui.readyMenu.liBaoObj.transform.localPosition = localPos;
				SetTarget (ui.presentMenu.presentButtons [0].gameObject, new Vector3 (20, 20, 0));
				SetInstruction ("请点击领取");
				stepIndex++;
			}
		}
	}
	
	public override void Update ()
	{
		base.Update ();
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
