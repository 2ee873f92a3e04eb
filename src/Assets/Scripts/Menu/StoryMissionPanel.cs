/*
 * Shows the mission board for a story level; SetLevel must run first.
 */
using UnityEngine;

public class StoryMissionPanel : BasePanel
{
	public MissionBoard missionBoard;
	
	private Level curLevel;

	
	// init
	public override void Start()
	{
		base.Start();
		
	}
	
	
	//show menu
	public override void ShowMenu()
	{
		// Without a level, the panel stays hidden.
		if(curLevel == null) return;
		
		// show menu
		base.ShowMenu();
		
		// load mission
		MissionManager.Instance().LoadMission(curLevel);
		
		// show board
		missionBoard.gameObject.SetActive(true);
		missionBoard.transform.localScale = new Vector3(1,1,1);		
		// The missions were loaded for curLevel just before this.
		missionBoard.UpdateMissionText();
		
		bgFade.transform.localPosition = new Vector3(0,0,-6);
		
	}
	
	// set level
	public virtual void SetLevel(Level _level)
	{
		curLevel = _level;
	}
}
