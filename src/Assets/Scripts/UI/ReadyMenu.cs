/*
 * Runs the hub menu shown before departure. Start wires each button's release callback, and
 * ShowMenu rebuilds the screen on every entry. Feature buttons are enabled, or swapped for an
 * empty placeholder, according to Database.tutorials flags and the active tutorial stage; a
 * placeholder only posts a hint saying how many missions remain before the feature opens. ShowMenu
 * also makes the back key fade to the title menu, refreshes the present, daily mission, bag, new
 * cat and new level badges, and uses ui.lastMenu to decide on extra popups.
 */
using System;
using UnityEngine;
using Stats;

[Serializable]
public class ReadyMenu : GameMenu
{
	public CustomButton catsBtn;
	public CustomButton shipsBtn;
	public CustomButton itemBtn;
	public CustomButton bagBtn;
	public CustomButton catSlotBtn;
	public CustomButton bLevel;
	public CustomButton leaderboardBtn;
	public CustomButton dailyMissionBtn;
	public CustomButton discountBtn;
	public CustomButton readyBtn;
	public CustomButton backBtn;
	public CustomButton synBtn;
	public CustomButton cheatBtn;
	public CustomButton subshipBtn;
	public CustomButton presentBtn;
	public CustomButton optionBtn;
	
	public GameObject liBaoObj;
	
	public CustomButton catsEmptyBtn;
	public CustomButton shipsEmptyBtn;
	public CustomButton itemEmptyBtn;
	public CustomButton catSlotEmptyBtn;
	public CustomButton discountBtn2;
	
	public CustomButton storyModeBtn;
	
	
	public CatSlotMenu slotMenu;
	public CatTeamBar catTeamBar;
	public ShipSelectBoard shipSelectBoard;
	public SkillPanel itemPanel;
	public BagPanel bagPanel;
	public MapPreview mapPreview;
	public DiscountPanel discountPanel;
	public DailyMissionPanel dailyMissionPanel;
	public SubshipMenu subshipMenu;
	public OptionPanel optionMenu;
	
	public GameObject sNewCat;
	public GameObject sNewShip;
	public GameObject sNewLevel;
	
	public UIButtonNum presentBtnNum;
	public UIButtonNum dailyMissionBtnNum;
	
	public GameObject bagBtnNew;
	public GameObject bagBtnFlag;
	
	/// <summary>
	/// Set to 0 in Awake and incremented once, so the start-up present popup runs at most once
	/// while this object lives.
	/// </summary>
	private int showTimes;
	
	private AudioManager am;
	private Database data;
	private WeaponManager wm;
	private MenuSystem ui;
	
	/// <summary>
	/// Caches the singletons used later; Awake runs before Start, so ui is set when Start reads
	/// ui.readyPanel and the other menus.
	/// </summary>
	override public void Awake()
	{
		am = AudioManager.Instance();
		data = Database.Instance();
		wm = WeaponManager.Instance();
		ui = MenuSystem.Instance();
		showTimes = 0;
	}
	
	/// <summary>
	/// Method-group delegates such as itemPanel.ShowMenu capture their target object here, so each
	/// referenced panel and menu must already be assigned when Start runs.
	/// </summary>
	override public void Start()
	{
		catsBtn.releaseFunc = new CallableAction(SlideToCatMenu);
		itemBtn.releaseFunc = new CallableAction(itemPanel.ShowMenu);
		bagBtn.releaseFunc = new CallableAction(bagPanel.ShowMenu);
		catSlotBtn.releaseFunc = new CallableAction(SlideToCatSlotMenu);
		
		readyBtn.releaseFunc = new CallableAction(ui.readyPanel.ShowMenu);
		backBtn.releaseFunc = new CallableAction(FadeToTitleMenu);
		synBtn.releaseFunc = new CallableAction(ConfigHelper.Instance().SynServer);
		
		optionBtn.releaseFunc = new CallableAction(optionMenu.ShowMenu);
		
		catsEmptyBtn.releaseFunc = new CallableAction(ShowCatsUnlock);
		shipsEmptyBtn.releaseFunc = new CallableAction(ShowShipsUnlock);
		itemEmptyBtn.releaseFunc = new CallableAction(ShowItemUnlock);
		catSlotEmptyBtn.releaseFunc = new CallableAction(ShowCatSlotUnlock);
		
		discountBtn.releaseFunc = new CallableAction(discountPanel.ShowMenu);
		
		bLevel.releaseFunc = new CallableAction(ConfigHelper.Instance().CallRequestDialyLevel);
		subshipBtn.releaseFunc = new CallableAction(subshipMenu.ShowMenu);
		
		leaderboardBtn.releaseFunc = new CallableAction(ShowLeaderboard);
		
		presentBtn.releaseFunc = new CallableAction(ui.presentMenu.ShowMenu);
		discountBtn2.releaseFunc = new CallableAction(ui.fishPanel.ShowMenu);
		
		storyModeBtn.releaseFunc = new CallableAction(SlideToStoryModeMenu);
		
		dailyMissionBtn.releaseFunc = new CallableAction(ActiveDailyMissionPanel);
		
		cheatBtn.releaseFunc = new CallableAction(Cheat);
		
		// The leaderboard button is hidden right after its callback is bound.
		leaderboardBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The date-time request runs as a coroutine on this menu, so Unity stops it if this object is
	/// deactivated.
	/// </summary>
	virtual public void ActiveDailyMissionPanel()
	{
		dailyMissionPanel.gameObject.SetActive(true);
		StartCoroutine(ConfigHelper.Instance().DoRequestDateTime());
	}
	
	/// <summary>
	/// The hint gets limit minus the current mission index: with limit 1 and curMissionIndex 0 it
	/// shows 1.
	/// </summary>
	virtual public void ShowCatsUnlock()
	{
		int curIndex = MissionManager.Instance().curMissionIndex;
		int limit = 1;
		
		string text = Language.Get("UnlockTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
	}
	
	/// <summary>
	/// Same hint with limit 3, so curMissionIndex 1 shows 2.
	/// </summary>
	virtual public void ShowCatSlotUnlock()
	{
		int curIndex = MissionManager.Instance().curMissionIndex;
		int limit = 3;
		
		string text = Language.Get("UnlockTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
	}
	
	/// <summary>
	/// Ships and items both use limit 4.
	/// </summary>
	virtual public void ShowShipsUnlock()
	{
		int curIndex = MissionManager.Instance().curMissionIndex;
		int limit = 4;
		
		string text = Language.Get("UnlockTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
	}
	
	virtual public void ShowItemUnlock()
	{
		int curIndex = MissionManager.Instance().curMissionIndex;
		int limit = 4;
		
		string text = Language.Get("UnlockTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
	}
	
	virtual public void ShowLeaderboard()
	{
		
	}
	
	/// <summary>
	/// Grants 1000 fish, 10000 level exp and 100 stamina and zeroes every tutorial flag, which
	/// re-enables the tutorial-gated buttons on the next ShowMenu. It then saves, toggles the debug
	/// manager and resets the video watch limit.
	/// </summary>
	virtual public void Cheat()
	{
		am.PlaySound(am.upgradeClip);
		
		int i;
		
		data.AddFish(1000);
		data.AddLevelExp(10000);
		data.AddStamina(100);
		MissionManager missionManager = MissionManager.Instance();
		for(i = 0; i < data.tutorials.Length; i++){
			data.tutorials[i] = 0;
		}
		
		data.Save();
		
		DebugMgr.Switch();
		
		WatchVideoManager.Instance().ResetLimit();
	}
	
	/// <summary>
	/// Uses the same gate as ShowMenu's cat buttons: flag 0 or the UpgradeCat stage opens the menu;
	/// otherwise only the limit 1 hint is posted.
	/// </summary>
	virtual public void SlideToCatMenu()
	{
		if(Database.Instance().tutorials[1] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)){
			SlideTo(ui.catsMenu);
			Stats.Analytics.LogEvent("TapCatMenuInTutorial");
		}else{
			int curIndex = MissionManager.Instance().curMissionIndex;
			int limit = 1;
			
			string text = Language.Get("UnlockTip1", "Tip");
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
		}
	}
	/// <summary>
	/// The same gate written inverted, with tutorials[2] and the SlotCat stage. Before sliding, the
	/// slot menu's back button is rebound so it returns to this menu.
	/// </summary>
	virtual public void SlideToCatSlotMenu()
	{
		if(Database.Instance().tutorials[2] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.SlotCat)){
			int curIndex = MissionManager.Instance().curMissionIndex;
			int limit = 3;
			
			string text = Language.Get("UnlockTip1", "Tip");
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, limit - curIndex));
		}else{
			slotMenu.backBtn.releaseFunc = new CallableAction(slotMenu.SlideToReadyMenu);
			SlideTo(slotMenu);
		}
	}
	/// <summary>
	/// During the Departure or SelectNewCat stages the tutorial advances first; the slide to the
	/// story mode menu happens in every case.
	/// </summary>
	virtual public void SlideToStoryModeMenu()
	{
		if(TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat)){
			Stats.Analytics.LogEvent("TapSelectLevelInTutorial");
			TutorialManager.Instance().curTutorial.NextStage();
		}
		
		SlideTo(ui.storyModeMenu);
	}
	
	override public void HideMenu()
	{
		base.HideMenu();
	}

	virtual public void ShowRating ()
	{
		Database data = Database.Instance ();
		MessageManager messageManager = MessageManager.Instance ();
		Debug.Log ("Show rating");	
	}
	/// <summary>
	/// The lambda reads shipIndex when the board fires, not when it is bound, so ScrollingChanged
	/// always gets the board's current index.
	/// </summary>
	void Init()
	{
		shipSelectBoard.changedFunc = new CallableAction(() => ScrollingChanged(shipSelectBoard.shipIndex));
	}
	
	override public void ShowMenu()
	{
		Database.Instance().UpdateCatsMood();
		
		TutorialManager tutorialManager = TutorialManager.Instance();
		
		// Because else-if and || stop at the first true result, only the tutorial checks up to the
		// first one returning true are called.
		if(tutorialManager.CheckTutorialGift()){
		
		}else if(tutorialManager.CheckTutorialDeparture()
			|| tutorialManager.CheckTutorialUpgradeCat()
			|| tutorialManager.CheckTutorialFeedCat()
			|| tutorialManager.CheckTutorialUpgradeShip()
			|| tutorialManager.CheckTutorialSlotCat()
			|| tutorialManager.CheckTutorialSelectNewCat()
			|| tutorialManager.CheckTutorialItem()
		){
			
		}
		// Marks this as MenuSystem.curMenu and activates the object before the buttons below are
		// adjusted.
		base.ShowMenu();
		
		// Clearing first leaves the fade to the title menu as the only back handler.
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(new CallableAction(FadeToTitleMenu));
		
		Init();
		
		// Stats.Analytics.ShowAds is only consulted when arriving from a menu other than the title
		// or ready menu, outside a tutorial.
		if(ui.lastMenu != ui.titleMenu && ui.lastMenu != ui.readyMenu && !TutorialManager.Instance().InTutorial()){
			if(Stats.Analytics.ShowAds(ECBLocation.Default)){
				
			}else if(Stats.Analytics.adsOn && UnityEngine.Random.value < 0.3f){
			}
			
		}
		
		if(ui.lastMenu == ui.titleMenu && !TutorialManager.Instance().InTutorial()){
		}
		
		// When ui.lastMenu is ui.readyMenu outside a tutorial, the discount panel opens if its
		// button is inactive in the hierarchy, then ShowRating runs, which only logs.
		if(ui.lastMenu == ui.readyMenu && !TutorialManager.Instance().InTutorial()){
			if (!discountBtn.gameObject.activeInHierarchy) {
				discountPanel.ShowMenu();
			}
			
			ShowRating ();
			
		}
		
		
		// With flag 0 or the UpgradeCat stage, the real button shows and the placeholder's
		// collider is disabled so taps reach only the real button; otherwise the real button hides
		// and the placeholder takes taps.
		if(Database.Instance().tutorials[1] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)){
			catsBtn.gameObject.SetActive(true);
			catsEmptyBtn.gameObject.collider.enabled = false;
		}else{
			catsBtn.gameObject.SetActive(false);
			catsEmptyBtn.gameObject.collider.enabled = true;
		}
		
		// The daily reward check and the start-up present popup are skipped during tutorials.
		if(!TutorialManager.Instance().InTutorial()){
			if(DailyRewardManager.Instance().LocalCheckDailReward()){
				if(Analytics.DEBUG) Debug.Log ("check daily reward");
				DailyRewardManager.Instance().RequestDateTime();
			}
			
			if(PresentManager.Instance().PopUpAtStart && showTimes == 0) {
				showTimes++;
				ui.singlePresentMenu.ShowMenuAtStart();
			}
		}
		
		
		// For ships, the open case disables the placeholder's collider, and the closed case hides
		// shipsBtn.
		if(Database.Instance().tutorials[3] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip)){
			shipsEmptyBtn.gameObject.collider.enabled = false;
		}else{
			shipsBtn.gameObject.SetActive(false);
		}
		
		if(Database.Instance().tutorials[2] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.SlotCat)){
			catSlotBtn.gameObject.SetActive(true);
			catSlotEmptyBtn.gameObject.collider.enabled = false;
		}else{
			catSlotBtn.gameObject.SetActive(false);
			catSlotEmptyBtn.gameObject.collider.enabled = true;
		}
		
		// Items depend only on tutorials[5], with no tutorial-stage exception.
		if(Database.Instance().tutorials[5] == 0){
			itemBtn.gameObject.SetActive(true);
			itemEmptyBtn.gameObject.collider.enabled = false;
		}else{
			itemBtn.gameObject.SetActive(false);
			itemEmptyBtn.gameObject.collider.enabled = true;
		}
		
		// Init has already bound the board's change callback when Show runs.
		shipSelectBoard.Show();
		
		UpdateAllButtons();
		
		if(WeaponManager.Instance().CheckNew())
			sNewCat.SetActive(true);
		else
			sNewCat.SetActive(false);

		if(Database.Instance().CheckNewLevel())
			sNewLevel.SetActive(true);
		else
			sNewLevel.SetActive(false);
		
		// The level button is hidden below player level 5; at level 5 or above its active state is
		// left as it is.
		if(Database.Instance().GetPlayerLevel() < 5)
			bLevel.gameObject.SetActive(false);
		
		// The subship button is hidden on every entry, even though Start binds it.
		subshipBtn.gameObject.SetActive(false);
	}
	
	
	
	/// <summary>
	/// UpdatePresentBtn runs first because it repositions the daily mission button, which is then
	/// forced active before its badge is refreshed.
	/// </summary>
	virtual public void UpdateAllButtons()
	{
		UpdatePresentBtn();
		dailyMissionBtn.gameObject.SetActive(true);
		UpdateDailyMissionBtn();
		UpdateBagBtn();
	}

	virtual public void FadeToTitleMenu()
	{
		FadeTo(ui.titleMenu);
	}

	/// <summary>
	/// The story mode button shows only when the ship at _index is bought; _index indexes
	/// data.ships directly, so it must be in range.
	/// </summary>
	virtual public void ScrollingChanged(int _index)
	{
		if(data.ships[_index].itemState == ItemState.Bought)
			storyModeBtn.gameObject.SetActive(true);
		else
			storyModeBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// With no unclaimed presents the present button hides and the daily mission button moves to
	/// local y 270; otherwise the present button shows and the mission button sits at y 70, keeping
	/// its x and z.
	/// </summary>
	virtual public void UpdatePresentBtn()
	{
		int presentNotYetGet = MenuSystem.Instance().presentMenu.GetPresentNotGotNum();
		presentBtnNum.ShowWithNum(presentNotYetGet);

		if (presentNotYetGet == 0)
		{
			presentBtn.gameObject.SetActive(false);
			
			int y;
			
			y = 270;
			Vector3 _presentPos;
			
			_presentPos = dailyMissionBtn.transform.localPosition;
			_presentPos.y = y;
			dailyMissionBtn.transform.localPosition = _presentPos;
		}
		else
		{
			presentBtn.gameObject.SetActive(true);
			
			int _y;
			
			_y = 70;
			Vector3 _localPos;
			
			_localPos = dailyMissionBtn.transform.localPosition;
			_localPos.y = _y;
			dailyMissionBtn.transform.localPosition = _localPos;
		}
	}
	
	/// <summary>
	/// One pass over the player's items: any item flagged new lights the new badge, and a fossil
	/// whose count reaches its redeem number while its itemID is not owned lights the combine flag.
	/// A fossil with num 5 and redeemNum 5 sets the flag; num 4 does not.
	/// </summary>
	virtual public void UpdateBagBtn()
	{
		var hasNew = false;
		var hasFossilNeedToCombined = false;
		for(int i = 0; i < Database.Instance().player.itemsData.Count; i++) {
			if (Database.Instance().player.itemsData[i].isNew) {
				hasNew = true;
			}
			if (Database.Instance().player.itemsData[i].type == ItemType.Fossil &&
				Database.Instance().player.itemsData[i].num >= Database.Instance().player.itemsData[i].redeemNum &&
				!Database.Instance().ItemIsOwned(Database.Instance().player.itemsData[i].itemID))
			{
				hasFossilNeedToCombined = true;
			}
		}

		if (hasNew) {
			bagBtnNew.SetActive(true);
		} else {
			bagBtnNew.SetActive(false);
		}

		if (hasFossilNeedToCombined) {
			bagBtnFlag.SetActive(true);
		} else {
			bagBtnFlag.SetActive(false);
		}
	}
	
	/// <summary>
	/// The fixed text is shown when any reward tier's ap threshold is met but that tier is not
	/// cleared; for example, 60 points against tiers at 50 and 100 triggers it if the 50 tier is
	/// uncleared.
	/// </summary>
	virtual public void UpdateDailyMissionBtn()
	{
		var isClear = false;
		var curValue = DailyMissionManager.Instance().GetActionPoint();
		for(var i = 0;i<DailyMissionManager.Instance().dailyMissionRewardConfig.configData.Length ;i++)
		{
			if(curValue >= DailyMissionManager.Instance().dailyMissionRewardConfig.configData[i].ap && DailyMissionManager.Instance().dailyMissionRewardConfig.configData[i].IsClear() == false)
			{
				isClear = true;
			}
		}
		if(isClear) dailyMissionBtnNum.ShowWithText("领");
		else
		{
			// Otherwise the badge counts uncleared missions: 5 missions with 2 cleared shows 3.
			var funNum = DailyMissionManager.Instance().missionList.Length;
			for(int i =0;i<DailyMissionManager.Instance().missionList.Length;i++)
			{
				if(DailyMissionManager.Instance().missionList[i].IsClear()){
					funNum -= 1;
				}
			}
			dailyMissionBtnNum.ShowWithNum(funNum);
		}
	}
}
