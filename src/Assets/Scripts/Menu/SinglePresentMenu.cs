/*
 * Shows one present page at a time out of four: pages 0 to 2 are presents claimed through
 * PresentManager, and page 3 buys fishPack. Each entry point picks a starting page in its own way:
 * the first unclaimed present, the newbie or cat present if it is still unclaimed, or a random
 * unclaimed one. Each then calls Init to reload present info and SetIndex to show that page.
 * Hiding hands control back to whichever menu is active underneath.
 */
using Boo.Lang;
using UnityEngine;

public class SinglePresentMenu : BasePanel
{
	public GameObject[] presents;
	public CustomButton[] presentButtons;
	public GameObject[] presentGotButtons;
	
	public exSpriteFont[] presentText;
	public GameObject[] prices;
	
	public ShopPack fishPack;
	
	/// <summary>
	/// SINGLE_MENU_NUM is the page count, so index 3 is the fish page, and the button and page
	/// arrays need at least this many entries; FREE_PRESENT_INDEX has no initializer and so holds
	/// 0.
	/// </summary>
	private int SINGLE_MENU_NUM = 4;
	private int FREE_PRESENT_INDEX;
	private int NEWBIE_PRESENT_INDEX = 1;
	private int CAT_PRESENT_INDEX = 2;
	private int FISH_PRESENT_INDEX = 3;
	
	private int index;
	
	
	public virtual void Awake()   
	{
		index = 0;
		
		// for button function
		for (int i = 0; i < SINGLE_MENU_NUM; i++)
		{
			presentButtons[i].releaseFunc = PresentFunction(i);
		}
	}
	
	// init
	public override void Start()
	{
		base.Start();
		
		Init();
		// Runs after Init has loaded present info, and turns on every price object.
		for(int i=0; i<prices.Length; i++) prices[i].SetActive(true);
	}
	
	/// <summary>
	/// Button 3 (SINGLE_MENU_NUM - 1) buys fishPack, and any other button claims present btnIndex;
	/// each call captures its own parameter, so button 1 always claims present 1.
	/// </summary>
	private ICallable PresentFunction(int btnIndex)
	{
		PresentManager presentManager = PresentManager.Instance();
		
		if (btnIndex == SINGLE_MENU_NUM - 1)
		{
			return new CallableAction(delegate {
				fishPack.Buy();
			});
		}
		else
		{
			return new CallableAction(delegate { presentManager.GetPresent(btnIndex); });
		}
	}
	

	
	// in sky menu, show 'Free'
	public override void ShowMenu()   
	{
		PresentManager presentManager = PresentManager.Instance();
		int initIndex = 0;
		
		base.ShowMenu();
		
		Init();
		
		// find proper present index
		for (initIndex = 0; initIndex < SINGLE_MENU_NUM - 1; initIndex++)
		{
			// Stops at the first unclaimed present among 0..2; if all are claimed, the loop leaves
			// initIndex at 3.
			if (!presentManager.GetPresentGot(initIndex))
			{
				// get present
				break;
			}
		}
		
		// all present got, open first page
		if (initIndex == presentManager.MAX_PRESENT_NUM)
		{
			initIndex = 0;
		}
		
		SetIndex(initIndex);

		
		// tutorial get gift !
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}
	
	// show menu with index 
	public virtual void ShowMenuWithIndex(int _index)
	{
		base.ShowMenu();
		
		PresentManager presentManager = PresentManager.Instance();
		
		Init();
		
		// Out-of-range requests are pinned, e.g. 9 becomes 3 (the fish page) and -2 becomes 0.
		_index = Mathf.Clamp(_index, 0, SINGLE_MENU_NUM - 1);
		SetIndex(_index);
		
		// tutorial get gift !
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}
	
	// show menu at game start
	public virtual void ShowMenuAtStart()
	{
		PresentManager presentManager = PresentManager.Instance();
		
		if (!presentManager.GetPresentGot(presentManager.NEWBIE_PRESENT_INDEX))
		{
			ShowMenuWithIndex(NEWBIE_PRESENT_INDEX);
		}
		else
		{
			ShowMenuWithIndex(FISH_PRESENT_INDEX);
		}
	}
	
	// show in gamelevels
	public virtual void ShowMenuInLevel()
	{
		PresentManager presentManager = PresentManager.Instance();

		if (!presentManager.GetPresentGot(presentManager.CAT_PRESENT_INDEX))
		{
			ShowMenuWithIndex(CAT_PRESENT_INDEX);
		}
		else
		{
			ShowMenuWithIndex(FISH_PRESENT_INDEX);
		}
	}
	
	// show menu with random choice
	public virtual void ShowMenuWithRandom()
	{
		base.ShowMenu();
		Init();
		
		// show index
		int choice = 0;
		
		PresentManager presentManager = PresentManager.Instance();
		
		// all free presents got, show fish page
		bool allGot = true;
		for (int i = 0; i < SINGLE_MENU_NUM - 1; i++)
		{
			if (!presentManager.GetPresentGot(i)) allGot = false;
		}
		
		if (allGot)
		{
			choice = FISH_PRESENT_INDEX;
		}
		else
		{
			// choice starts at 0, so an unclaimed present 0 is shown at once; otherwise it picks
			// again from 0..2 (Range excludes the max) until it hits an unclaimed present, and one
			// exists because allGot is false.
			while (presentManager.GetPresentGot(choice))
			{
				choice = Random.Range(0, SINGLE_MENU_NUM - 1);
			}
		}
		
		SetIndex(choice);
		
		// tutorial get gift !
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}
	
	

	// hide menu
	public override void HideMenu()  
	{
		MenuSystem menuSys = MenuSystem.Instance();
		
		// The else-if chain below acts only on the first active menu found, checked in the order
		// countdown, result, story result, in-game UI, ready menu.
		base.HideMenu();
		
		// return to countdown
		if (menuSys.countDownMenu.gameObject.activeInHierarchy)
		{
			PlayerController.Instance().ResumeCountDown();
		}
		// return to result menu
		else if (menuSys.resultMenu.gameObject.activeInHierarchy)
		{
			menuSys.resultMenu.UpdateLevelUpTimes();
		}
		// return to storymode resultmenu 2013/9/2 16:44:19
		else if(menuSys.storyModeResultMenu != null && menuSys.storyModeResultMenu.gameObject.activeInHierarchy)
		{
			menuSys.resultMenu.UpdateLevelUpTimes();
		}
		// return to inGameUI when present is free
		else if(menuSys.inGameUI.gameObject.activeInHierarchy)
		{
			if (menuSys.storyModeResultMenu != null) MenuSystem.Instance().storyModeResultMenu.ShowResult();
		}
		// from gameready
		else if (menuSys.readyMenu.gameObject.activeInHierarchy)
		{
			menuSys.readyMenu.UpdatePresentBtn();
			(menuSys.readyMenu.shipSelectBoard as ShipBoard).RefreshShips();
		}
		
		// Runs whether or not one of the menus above was active.
		TutorialManager.Instance().CheckTutorialDeparture();
	}
	
	// refresh menu
	public virtual void RefreshMenu()
	{
		// hide others while show cur
		for(int i = 0; i < SINGLE_MENU_NUM; i++)
		{
			// Hiding every page first leaves exactly one page visible, the one at index.
			presents[i].SetActive(false);
		}
		
		presents[index].SetActive(true);
	}
	
	// after getpresent show things
	public virtual void AfterGetPresent()
	{
		PresentManager presentManager = PresentManager.Instance();
		
		// If the visible page is one of the three presents and that present is now claimed,
		// switches to the fish page.
		if ( (presents[0].activeInHierarchy && presentManager.GetPresentGot(presentManager.FREE_PRESENT_INDEX)) ||
			 (presents[1].activeInHierarchy && presentManager.GetPresentGot(presentManager.NEWBIE_PRESENT_INDEX)) ||
			 (presents[2].activeInHierarchy && presentManager.GetPresentGot(presentManager.CAT_PRESENT_INDEX)) )
		{
			ShowMenuWithIndex(3);
		}
	}

	
	//
	// FUNCTION
	//

	// init
	private void Init()
	{
		PresentManager presentManager = PresentManager.Instance();
		presentManager.LoadPresentInfo();
	}


	// set index
	private void SetIndex(int _index)
	{
		// Example: 7 becomes 3 and -1 becomes 0, so RefreshMenu always indexes inside the arrays.
		index = Mathf.Clamp(_index, 0, SINGLE_MENU_NUM - 1);
		RefreshMenu();
	}
}
