/*
 * Drives the in-game pause overlay: Start binds the resume and home buttons to the game manager,
 * and ShowMenu picks which mission display to show. That choice is based on the mode of the level
 * the enemy manager reports as current. Endless, daily and story modes each activate one set of
 * mission widgets and hide the others. Die resumes play before killing the player.
 */
using System;
using UnityEngine;

[Serializable()]
public class PauseMenu : MonoBehaviour
{
	public CustomButton homeBtn;
	public CustomButton resumeBtn;
	public GameManager gm;
	
	public MissionPanel missionPanel;
	public MissionBoard missionBoard;

	public MissionBoard storyMissionBoard;
	public GameObject storyLevelInfoPanel;
	public exSpriteFont storyLevelInfoText;
	
	public virtual void Start()
	{
		resumeBtn.releaseFunc = new CallableAction(gm.GameResume);
		homeBtn.releaseFunc = new CallableAction(gm.QuitGame);
	}
	
	public virtual void ShowMenu()
	{
		this.gameObject.SetActive(true);
		EnemyManager em = EnemyManager.Instance();
		Level curLevel = em.GetCurLevel();
		
		// Each branch hides the widgets of the other modes because they share this overlay; a mode
		// other than these three leaves them as they were last set.
		if( curLevel.mode == GameMode.Endless)
		{
			missionBoard.gameObject.SetActive(false);
			storyMissionBoard.gameObject.SetActive(false);
			storyLevelInfoPanel.gameObject.SetActive(false);
			
			missionPanel.gameObject.SetActive(true);
			missionPanel.UpdateMission();
		}
		else if(curLevel.mode == GameMode.DailyLevel)
		{
			missionBoard.gameObject.SetActive(true);
			storyMissionBoard.gameObject.SetActive(false);
			
			storyLevelInfoPanel.gameObject.SetActive(false);
			
			missionPanel.gameObject.SetActive(false);
			missionBoard.UpdateMissionText();
		}
		else if(curLevel.mode == GameMode.Story)
		{
			storyMissionBoard.gameObject.SetActive(true);
			storyLevelInfoPanel.gameObject.SetActive(true);
			
			missionBoard.gameObject.SetActive(false);
			missionPanel.gameObject.SetActive(false);
			
			storyMissionBoard.UpdateMissionText();
			
			// Only story mode writes the level name; the other modes hide the panel that holds
			// this text.
			storyLevelInfoText.text = curLevel.name;
		}
	}
	
	public virtual void HideMenu()
	{
		this.gameObject.SetActive(false);
	}
	
	public virtual void Die()
	{
		// The game is resumed first, and only then is the player killed.
		gm.GameResume();
		PlayerController.Instance().Die();
	}
	
	public virtual void Main()
	{
	}
}
