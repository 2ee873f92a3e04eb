/*
 * Departure tutorial that walks through four stages. It points at the story mode button on the
 * ready menu, then the first level point, then each empty cat team slot, then the start game
 * button. Each NextStage call advances the base stage counter and sets the next target and
 * instruction. SelectCatTeam and SelectCat are separate entry points that act only during stage 2.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TutorialDeparture : TutorialFlow
{
	public override void ShowMenu()
	{
		// Stage 0 sets a target only when the ready menu is the current menu; otherwise nothing is
		// highlighted yet.
		if(stage == 0 && ui.curMenu == ui.readyMenu)
		{
			SetTarget(ui.readyMenu.storyModeBtn.gameObject, new Vector3(-100, 100, 0));
			SetInstruction(Language.Get("TutorialDeparture_DepartureButton", "Tutorial"));
		}
	}
	
	public override void NextStage()
	{
		base.NextStage();
		
		if(stage == 1)//level selection
		{
			// Sets the player's current ship and saves before the level choice.
			Database.Instance().player.curShip = 100000;
			Database.Instance().Save();
			
			SetTarget(ui.storyModeMenu.levelPoints[0].btn.gameObject, new Vector3(0, 0, 0));
			SetInstruction(Language.Get("TutorialDeparture_DepartureButton", "Tutorial"));
		}
		else if(stage == 2)//cat preview arrange
		{
			SelectCatTeam();
		}
		else if(stage == 3)//Play
		{
			Stats.Analytics.LogEvent("TapCatSelectInTutorial");
			
			SetTarget(ui.storyModeReadyPanel.startGameBtn.gameObject, new Vector3(-100, 100, 0));
			SetInstruction(Language.Get("TutorialDeparture_PlayGame", "Tutorial"));
		}
	}
	
	public virtual void SelectCatTeam()
	{
		if(stage == 2)
		{
			// Points at the first slot whose weapon is None. With no empty slot left, NextStage
			// moves on to stage 3 and the Play button.
			for(int i = 0; i < ui.storyModeReadyPanel.catTeamBar.teamSlots.Length; i++)
				if(ui.storyModeReadyPanel.catTeamBar.teamSlots[i].weapon == WeaponType.None)
				{
					SetTarget(ui.storyModeReadyPanel.catTeamBar.teamSlots[i].gameObject, new Vector3(0, 0, 0));
					SetInstruction(Language.Get("TutorialDeparture_SelectCat", "Tutorial"));
					return;
				}
			
			NextStage();
		}
	}
	
	public virtual void SelectCat()
	{
		if(stage == 2)
		{
			// Always highlights the first entry of the cat select bar.
			SetTarget(ui.storyModeReadyPanel.catTeamBar.catSelectBar.selectSlots[0].gameObject, new Vector3(0, 0, 0));
			SetInstruction(Language.Get("TutorialDeparture_SelectCat", "Tutorial"));
		}
	}
}
