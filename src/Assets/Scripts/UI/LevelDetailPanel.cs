/*
 * Shows the current stage's detail panel with a spring pop-in and sets its title; the play button
 * is shown for playable stages and hidden for locked ones, and hiding just deactivates the panel.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelDetailPanel : BasePanel 
{
	public exSpriteFont textTitle;
	public exSpriteFont textDexription;
	
	public CustomButton playBtn;
	
	override public void ShowMenu()
	{
		gameObject.SetActive(true);

		// Both x and y start at 0.8, so the 0.2 second spring tween to 1 plays as a pop-in.
		transform.localScale = new Vector3(0.8f, transform.localScale.y, transform.localScale.z);
		transform.localScale = new Vector3(transform.localScale.x, 0.8f, transform.localScale.z);

		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.spring));
		
		textTitle.text = Database.Instance().GetCurStageName();
	}
	
	virtual public void ShowPlayMenu()
	{
		playBtn.gameObject.SetActive(true);
		ShowMenu();
	}
	
	virtual public void ShowLockMenu()
	{
		playBtn.gameObject.SetActive(false);
		ShowMenu();
	}
	
	override public void HideMenu()
	{
		gameObject.SetActive(false);
	}
}
