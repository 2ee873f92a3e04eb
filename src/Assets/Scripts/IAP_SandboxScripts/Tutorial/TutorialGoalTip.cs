/*
 * Freezes game time while the panel is shown, then restores it and logs an event on hide.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGoalTip : BasePanel
{
	public override void ShowMenu ()
	{
		Time.timeScale = 0;
		base.ShowMenu ();
	}

	public override void HideMenu ()
	{
		base.HideMenu ();
		Time.timeScale = 1;
		Stats.Analytics.LogEvent ("TapOKInGameTutorial");
	}
}
