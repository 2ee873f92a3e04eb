/*
 * A paged panel lists six presents in a scrolling block list, with a claim button or a claimed
 * marker on each page and left and right arrows. Every show method first runs Init to reload claim
 * state and reset the pages, then picks a starting page. SetIndex keeps the page indicator and
 * scroll list in step, and finished swipes report back through AfterScrolling. Claim buttons
 * forward to PresentManager.GetPresent with their own index. Hiding the panel resumes or refreshes
 * whichever game screen is active underneath.
 */
using System;
using UnityEngine;

[Serializable]
public class PresentMenu : BasePanel
{
	public ScrollingBlockList scrollingList;

	public UIPage uiPage;

	public GameObject[] presentBlocks;

	public CustomButton[] presentButtons;

	public GameObject[] presentGotButtons;

	public exSpriteFont[] presentText;

	public exSpriteFont[] pricesText;

	public CustomButton leftButton;

	public CustomButton rightButton;

	private int PRESENT_SHOW_NUM;

	private int index;

	private int[] prices;

	/// <summary>
	/// Six pages cover presents 0 to 5 only, while PresentManager tracks seven.
	/// </summary>
	public PresentMenu()
	{
		PRESENT_SHOW_NUM = 6;
	}

	/// <summary>
	/// presentButtons needs at least six entries, and each one gets a callback bound to its own
	/// index.
	/// </summary>
	public virtual void Awake()
	{
		int buttonIndex = default(int);
		index = 0;
		scrollingList.afterSetIndexFunc = new CallableAction(AfterScrolling);
		PresentManager instance = PresentManager.Instance();
		for (buttonIndex = 0; buttonIndex < PRESENT_SHOW_NUM; buttonIndex++)
		{
			presentButtons[buttonIndex].releaseFunc = PresentFunction(buttonIndex);
		}
	}

	public override void Start()
	{
		base.Start();
		Init();
		leftButton.releaseFunc = new CallableAction(Left);
		rightButton.releaseFunc = new CallableAction(Right);
		prices = new int[5]
		{
			6,
			20,
			25,
			30,
			30
		};
		for (int i = 0; i < pricesText.Length; i++)
		{
			pricesText[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The delegate captures this call's index, so button 3 always calls GetPresent(3).
	/// </summary>
	private Boo.Lang.ICallable PresentFunction(int btnIndex)
	{
		PresentManager pm = PresentManager.Instance();
		int btnIdx = default(int);
		btnIdx = btnIndex;
		return new CallableAction(delegate
		{
			pm.GetPresent(btnIdx);
		});
	}

	/// <summary>
	/// Opens on the first unclaimed present; for example, with presents 0 and 1 claimed it opens
	/// page 2. If all six are claimed, the loop ends at 6 and the menu falls back to page 0.
	/// </summary>
	public override void ShowMenu()
	{
		int presentIndex = default(int);
		PresentManager instance = PresentManager.Instance();
		base.ShowMenu();
		Init();
		for (presentIndex = 0; presentIndex < PRESENT_SHOW_NUM; presentIndex++)
		{
			if (!instance.GetPresentGot(presentIndex))
			{
				break;
			}
		}
		if (presentIndex == PRESENT_SHOW_NUM)
		{
			presentIndex = 0;
		}
		SetIndex(presentIndex);
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			Stats.Analytics.LogEvent("TapPresentButtonInTutorial");
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}

	public virtual void ShowMenuWithIndex(int _index)
	{
		base.ShowMenu();
		PresentManager instance = PresentManager.Instance();
		Init();
		_index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);
		SetIndex(_index);
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}

	/// <summary>
	/// Starts at page 0 and re-rolls a random page while the current one is claimed and any of the
	/// six is still unclaimed. With all six claimed it stays on page 0.
	/// </summary>
	public virtual void ShowMenuWithRandom()
	{
		base.ShowMenu();
		Init();
		int presentIndex = 0;
		PresentManager instance = PresentManager.Instance();
		while (GetPresentNotGotNum() > 0 && instance.GetPresentGot(presentIndex))
		{
			presentIndex = UnityEngine.Random.Range(0, PRESENT_SHOW_NUM);
		}
		SetIndex(presentIndex);
		if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			TutorialManager.Instance().curTutorial.ShowMenu();
		}
	}

	/// <summary>
	/// Checks the screens in order (countdown, result, story result, in-game, ready) and handles
	/// only the first one that is active.
	/// </summary>
	public override void HideMenu()
	{
		MenuSystem instance = MenuSystem.Instance();
		base.HideMenu();
		if (instance.countDownMenu.gameObject.activeInHierarchy)
		{
			PlayerController.Instance().ResumeCountDown();
		}
		else if (instance.resultMenu.gameObject.activeInHierarchy)
		{
			instance.resultMenu.UpdateLevelUpTimes();
		}
		else if (instance.storyModeResultMenu != null && instance.storyModeResultMenu.gameObject.activeInHierarchy)
		{
			instance.resultMenu.UpdateLevelUpTimes();
		}
		else if (instance.inGameUI.gameObject.activeInHierarchy)
		{
			if (instance.storyModeResultMenu != null) MenuSystem.Instance().storyModeResultMenu.ShowResult();
		}
		else if (instance.readyMenu.gameObject.activeInHierarchy)
		{
			instance.readyMenu.UpdatePresentBtn();
			((ShipBoard)instance.readyMenu.shipSelectBoard).RefreshShips();
		}
		TutorialManager.Instance().CheckTutorialDeparture();
	}

	/// <summary>
	/// Each page is reset to its claim button first, so a present that is no longer claimed shows
	/// the button again.
	/// </summary>
	public virtual void RefreshMenu()
	{
		PresentManager instance = PresentManager.Instance();
		int presentIndex = default(int);
		for (presentIndex = PRESENT_SHOW_NUM - 1; presentIndex >= 0; presentIndex--)
		{
			presentButtons[presentIndex].gameObject.SetActive(true);
			presentGotButtons[presentIndex].gameObject.SetActive(false);
			if (instance.GetPresentGot(presentIndex))
			{
				presentButtons[presentIndex].gameObject.SetActive(false);
				presentGotButtons[presentIndex].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Jumps instantly to the page, whereas MoveToIndex animates the scroll.
	/// </summary>
	public virtual void SetIndex(int _index)
	{
		PresentManager instance = PresentManager.Instance();
		index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);
		uiPage.SetIndex(index);
		scrollingList.SetIndex(index);
	}

	/// <summary>
	/// Counts down from six, subtracting one for each claimed present.
	/// </summary>
	public virtual int GetPresentNotGotNum()
	{
		PresentManager instance = PresentManager.Instance();
		int notGotCount = PRESENT_SHOW_NUM;
		int presentIndex = default(int);
		presentIndex = 0;
		while (presentIndex < PRESENT_SHOW_NUM)
		{
			if (instance.GetPresentGot(presentIndex))
			{
				notGotCount--;
			}
			presentIndex++;
		}
		return notGotCount;
	}

	/// <summary>
	/// Claim flags must be loaded before RefreshMenu reads them.
	/// </summary>
	private void Init()
	{
		PresentManager instance = PresentManager.Instance();
		instance.LoadPresentInfo();
		RefreshMenu();
		uiPage.Init(PRESENT_SHOW_NUM);
	}

	private void MoveToIndex(int _index)
	{
		PresentManager instance = PresentManager.Instance();
		index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);
		uiPage.SetIndex(index);
		scrollingList.MoveToIndex(index);
	}

	/// <summary>
	/// After a swipe lands on a new block, the panel adopts the list's index so the arrows move
	/// relative to it.
	/// </summary>
	private void AfterScrolling()
	{
		index = scrollingList.GetIndex();
		uiPage.SetIndex(index);
	}

	/// <summary>
	/// On page 0 the clamp in MoveToIndex keeps the index at 0.
	/// </summary>
	private void Left()
	{
		MoveToIndex(index - 1);
	}

	private void Right()
	{
		MoveToIndex(index + 1);
	}
}
