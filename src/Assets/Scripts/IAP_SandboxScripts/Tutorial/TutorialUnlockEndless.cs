/*
 * Waits in Update until the story mode menu is current and active, then points once at the first
 * endless level; reaching stage 2 clears the hint, finishes and saves.
 */
using UnityEngine;

[System.Serializable]
public class TutorialUnlockEndless : TutorialFlow
{
	public override void StartTutorial ()
	{
		base.StartTutorial ();
		stage = 0;
	}

	public override void Update ()
	{
		base.Update ();
		if (stage == 0 && ui.curMenu == ui.storyModeMenu && ui.storyModeMenu.gameObject.activeInHierarchy) {
			UnlockEndlessStage ();
			// Moving to stage 1 stops Update from re-targeting every frame.
			stage = 1;
		}
	}

	public virtual void UnlockEndlessStage ()
	{
		SetTarget (ui.storyModeMenu.endlessLevelPoints [0].gameObject, new Vector3 (0, 0, 0));
		Debug.Log ("Unlock Endless Mode.");
		SetInstruction (Language.Get ("TutorialChapterUnlock", "Tutorial"));
	}

	public override void NextStage ()
	{
		base.NextStage ();
		if (stage == 2) {
			SetTarget ((GameObject)null);
			SetInstruction (string.Empty);
			FinishTutorial ();
			SaveFinish ();
		}
	}
}
