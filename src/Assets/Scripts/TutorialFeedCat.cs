using System;
using UnityEngine;


[System.Serializable]
public class TutorialFeedCat : TutorialFlow
{
	/// <summary>
	/// Counts the steps inside stage 0. It is reset to 0 on the ready menu, so the feed button is
	/// pointed at only once per visit to the cats menu.
	/// </summary>
	public int					stepIndex;
	
	/// <summary>
	/// Stage 0 depends on which menu is current. Reaching ShowMenu at stage 3 ends the tutorial
	/// early.
	/// </summary>
	public override void ShowMenu()
	{
		if(stage == 0)//position cat/enter library
		{
			if(ui.curMenu == ui.readyMenu)
			{
				SetTarget(ui.readyMenu.catsBtn.gameObject, new Vector3(100, 50, 0));
				SetInstruction(Language.Get("TutorialFeedCat_CatButton", "Tutorial"));
				
				stepIndex			= 0;
			}
			else if(ui.curMenu == ui.catsMenu && stepIndex == 0)
			{
				SetTarget(ui.catsMenu.feedBtn.gameObject, new Vector3(-100, 100, 0));
				SetInstruction(Language.Get("TutorialFeedCat_FeedCat", "Tutorial"));
				
				stepIndex++;
			}
		}
		else if(stage == 3)
		{
			FinishTutorial();
		}
	}
	
	public override void NextStage()
	{
		base.NextStage();
		
		if(stage == 1)
		{
			// Stage 1 clears the highlight and lifts the camera block.
			SetTarget(null);
			SetInstruction(string.Empty);
		}
		else if(stage == 2)
		{
			// flowState 1 with the tap hidden means any mouse press advances to the next stage
			// while the mood point stays highlighted.
			SetTarget(ui.catsMenu.moodPoint.transform.parent.gameObject, 1, false, new Vector3(0, 0, 0));
			SetInstruction(Language.Get("TutorialFeedCat_Food", "Tutorial"));
		}
		else if(stage == 3)
		{
			SetTarget(ui.catsMenu.moodPoint.transform.parent.gameObject, 1, false, new Vector3(0, 0, 0));
			SetInstruction(Language.Get("TutorialFeedCat_Mood", "Tutorial"));
		}
		else if(stage == 4)
		{
			SetTarget(null);
			FinishTutorial();
		}
	}
}
