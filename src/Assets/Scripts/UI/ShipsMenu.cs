/*
 * A menu that shows the ship board on entry; its back button and the input back handler both slide
 * back to the ready menu.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipsMenu : GameMenu 
{
	public CustomButton backBtn;
	
	public ShipBoard shipBoard;
	
	override public void Start()
	{
		backBtn.releaseFunc = new CallableAction(SlideToReadyMenu);
	}
	
	override public void ShowMenu()
	{
		base.ShowMenu();
		
		shipBoard.Show();

		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(new CallableAction(SlideToReadyMenu));
	}
	
	virtual public void SlideToReadyMenu()
	{
		SlideTo(MenuSystem.Instance().readyMenu);
	}
}
