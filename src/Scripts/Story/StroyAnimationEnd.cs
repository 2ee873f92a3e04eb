/*
 * AnimationFinsih chooses where to go after the story from the first tutorials flag. It passes
 * this object and a method name to CameraFade.SlideTo, so GotoTutorial and GotoReadyMenu must keep
 * those exact names.
 */
using System;
using UnityEngine;
		
[Serializable]
public class StroyAnimationEnd : MonoBehaviour
{
	public virtual void AnimationFinsih()
	{
		var data = Database.Instance();
		if(data.tutorials[0] == 1)
			CameraFade.Instance().SlideTo(gameObject,"GotoTutorial");
		else
			CameraFade.Instance().SlideTo(gameObject,"GotoReadyMenu");
	}
	
	/// <summary>
	/// Sets curShip, starts gameplay and then lets TutorialManager check its tutorial, in that
	/// order.
	/// </summary>
	public virtual void GotoTutorial()
	{
		var data = Database.Instance();
		data.player.curShip = 100000;
		GameManager.Instance().GameStart();
		TutorialManager.Instance().CheckTutorialGameplay();
	}
	
	public virtual void GotoReadyMenu()
	{
		CameraController.Instance().MoveToMenu(Menu.Base);
		InputManager.Instance().ClearBackFunction();
		// The story object is hidden before the info and ready menus are shown.
		gameObject.SetActive(false);
		MenuSystem.Instance().infoMenu.ShowMenu();
		MenuSystem.Instance().readyMenu.ShowMenu();
	}
}
