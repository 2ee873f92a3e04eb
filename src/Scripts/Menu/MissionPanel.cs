/*
 * Shows the current mission's description, reward, progress and icon, and plays the result-screen
 * sequence after a game. ShowResultMissionMenu is a coroutine that, when the mission is cleared,
 * animates the clear, fills in the reward on the result menu, advances to the next mission and
 * slides in the new mission board through SwitchMission. Otherwise it blanks that reward. Either
 * way it ends by enabling the OK button. That button calls HideMenu, which routes to the next
 * screen based on game mode and chest availability.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MissionPanel : BasePanel
{
	public exSpriteFont textMission;
	public exSprite clear;
	public GameObject board;
	public HPbar progressBar;
	public exSpriteFont textProgress;
	
	public exSpriteFont textExp;
	
	public CustomButton okBtn;

	public GameObject clearObj ;
	public GameObject newObj ;
	
	public GameObject missionIcon;
	
	public override void Start()
	{
		base.Start() ;
	}
	
	public override void ShowMenu()
	{
		UpdateMission();
		
		base.ShowMenu();
	}
	
	/// <summary>
	/// Rebuilds the whole panel from MissionManager on every call, including destroying and
	/// re-instantiating the mission icon, so repeated calls never stack icons.
	/// </summary>
	public virtual void UpdateMission()
	{
		MissionManager ins = MissionManager.Instance();
		MissionDetail mission = ins.GetCurMission();
		
		textMission.text = ins.GetCurMissionDescription() ;
		
		textExp.text = string.Format("+{0} {1}", mission.exp, Language.Get("EXP", "Menu"));
		
		if (mission.IsClear())
		{
			if (clear != null)
				clear.color = new Color(1f, 0.72156864f, 0f, 1f);

			// textProgress is only written inside this check, so it must be assigned whenever
			// progressBar is.
			if (progressBar != null) 
			{
				progressBar.SetValue(1);
				textProgress.text = mission.goal + "/" + mission.goal;
			}
		}
		else
		{
			if (clear != null)
				clear.color = new Color(0.13725491f, 0.2784314f, 0.36078432f, 1f);

			if (progressBar != null) {
				// An uncleared mission shows its raw progress, for example 3 of 10 as "3/10". A
				// cleared mission is forced to a full bar and "goal/goal".
				progressBar.SetValue(ins.GetProgress(mission));
				textProgress.text = mission.progress + "/" + mission.goal;
			}
		}
		
		
		GameObject tempMissionIcon = MissionManager.Instance().GetCurMissionIcon();
		if (missionIcon != null)
			Destroy(missionIcon);
		if (tempMissionIcon != null){
			missionIcon = Instantiate(tempMissionIcon) as GameObject;
			missionIcon.transform.localScale = new Vector3(1.3f,1.3f,1);
			missionIcon.transform.parent = textMission.transform.parent;
			missionIcon.transform.localPosition = new Vector3(-455f,40f,-0.01f);
		}
	}
	
	/// <summary>
	/// Opens the next screen before hiding itself. Endless mode goes to the chest menu if a chest
	/// is waiting, or else to the result menu, and every other mode goes to the story result menu.
	/// </summary>
	public override void HideMenu()
	{
		MenuSystem instance = MenuSystem.Instance();
		
		
		if (EnemyManager.Instance().GetCurGameMode() == GameMode.Endless)
		{
			if (ChestManager.Instance().HasChest())
				instance.openChestMenu.ShowMenu();
			else
				instance.resultMenu.ShowResult();
		}
		else
		instance.storyModeResultMenu.ShowResult();
		
		base.HideMenu();
	}
	
	 public virtual void ChangedLanguage (LanguageCode _code)
	{
		UpdateMission();
	}
	
	/// <summary>
	/// The coroutine always starts with the uncleared look and a hidden OK button, so the player
	/// cannot leave during the clear animation. The button reappears only at the end.
	/// </summary>
	public virtual IEnumerator ShowResultMissionMenu()
	{
		MenuSystem instance = MenuSystem.Instance();
		
		ShowMenu();
		Stats.Analytics.ShowAdBanner();
		if (clear != null)
			clear.color = new Color(0.13725491f, 0.2784314f, 0.36078432f, 1f);
		
		okBtn.SetEnabled(false);
		okBtn.gameObject.SetActive(false);
		Animator am = null;
			
		if(clearObj != null) {
			clearObj.SetActive(true);
			// am is assigned only when clearObj exists, and every later am.Play call is behind the
			// same null check.
			am = clearObj.GetComponent(typeof(Animator)) as Animator;
			am.Play("MissionClear_Idle");
		}
		if (newObj != null) {
			newObj.SetActive(false);
		}
		
		MissionDetail mission = MissionManager.Instance().GetCurMission();
		if(MissionManager.Instance().GetCurMission().IsClear()) {
			instance.resultMenu.sClear.gameObject.SetActive(true);
			
			instance.resultMenu.sClear.color = new Color(1f, 0.72156864f, 0f, 1f);
			instance.resultMenu.tMissionReward.text = string.Format("+{0} {1}", mission.exp, Language.Get("EXP", "Menu"));
			// Passing the mission's experience to the result menu here is what credits the reward
			// for the cleared mission.
			instance.resultMenu.expAdd = mission.exp;
			
			if (clearObj != null) {
				clearObj.SetActive(true);
				am.Play("MissionClear");
			}
			
			yield return new WaitForSeconds(1);
			if (clear != null)
				clear.color = new Color(1f, 0.72156864f, 0f, 1f);
			if (newObj != null) {
				newObj.SetActive(true);
			}
			AudioManager am2 = AudioManager.Instance();
			am2.PlaySFX(am2.rankUp);
			
			yield return new WaitForSeconds(1);

			Debug.Log("SetNextMission");
			// The next mission is set before SwitchMission runs, so the board slides back in
			// showing the new mission.
			MissionManager.Instance().SetNextMission();
			
			
			// Runs alongside this coroutine without being awaited. The 1-second wait below
			// outlasts its two 0.2-second steps.
			StartCoroutine(SwitchMission());
			if (clearObj != null)
				clearObj.SetActive(false);
			
			yield return new WaitForSeconds(1);
		}
		#region クリアしていない場合
		else
		{
			instance.resultMenu.expAdd = 0;
			instance.resultMenu.tMissionReward.text = string.Empty;
			instance.resultMenu.sClear.color =  new Color(0.13725491f, 0.2784314f, 0.36078432f, 1f);
			instance.resultMenu.sClear.gameObject.SetActive(false);
		}
		#endregion

		okBtn.gameObject.SetActive(true);
		okBtn.SetEnabled(true);
		okBtn.releaseFunc = new CallableAction(HideMenu);
		
	}
	
	IEnumerator SwitchMission()
	{
		MissionManager.Instance().UpdateMainMission();
		AudioManager am = AudioManager.Instance();
		
		Vector3 boardPos = new Vector3();
		boardPos = board.transform.localPosition;
		// The tween goes up to y = 1000 over 0.3 s, but the wait is only 0.2 s. The text is
		// swapped while the board is still moving, and the board is then snapped to y = -1000 and
		// tweened back to its saved y.
		iTween.MoveTo(board, iTween.Hash("islocal", true, "y", 1000, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		am.PlaySound(am.menuPush);
		yield return new WaitForSeconds(0.2f);
		UpdateMission();
		board.SetActive(true);
		board.transform.localPosition = new Vector3(board.transform.localPosition.x, -1000, board.transform.localPosition.z);
		iTween.MoveTo(board, iTween.Hash("islocal", true, "y", boardPos.y, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		am.PlaySound(am.menuPush);
		yield return new WaitForSeconds(0.2f);
	}
}
