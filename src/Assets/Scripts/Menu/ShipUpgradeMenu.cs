using UnityEngine;
using System.Collections;

/// <summary>
/// Panel for levelling up one bought ship, paid in coins, fish or blueprints, or upgraded straight
/// to max level through a fish payment or a purchase.
/// </summary>
public class ShipUpgradeMenu : BasePanel 
{
	public ShipDetailPanel originShipDetail;			// origin ship's detail
	public ShipDetailPanel upgradedShipDetail;			// after-upgrade ship's detail 
	public GameObject upgradeArrow;					// arrow, presents what the upgrade is
	
	public exSprite upgradeCoin;					// upgrade cost and prices w/ coin sprite
	public exSprite upgradeFish;					// upgrade cost and prices w/ fish sprite
	public exSpriteFont upgradeText;						// upgrade text
	public exSpriteFont textBuyPrice;						// buy price in $
	
	public GameObject upgradeBlueprint;				// upgrade w/ blueprint
	public exSprite upgradeBlueprintSprite;			// blueprint sprite
	public exSpriteFont upgradeBlueprintText;				// text that shows current blueprint number
	
	public GameObject upgradeFree;					// cost nothing sprite
	
	public GameObject payUpgradePay;				// pay gadget in $
	public GameObject payUpgradeFish;				// pay gadget in fish
	
	public CustomButton upgradeBtn;					// button for upgrade
	public CustomButton payUpgradeBtn;				// button for upgrade to full w/ premium currency
	
	public Transform shipPreviewPos;				// preview position of ship 
	
	private GameObject shipPreview;
	
	
	
 		
	
	/// <summary>
	/// Fish charged by RequestUpgradeMax once the ship present has been got.
	/// </summary>
	private int UPGRADE_TO_MAX_FISH = 150;
	
		
	
	private ShipData shipData;
	
	
	
	// init
	public override void Start() 
	{
		base.Start();
	
		// add call back function to upgrade button
		upgradeBtn.releaseFunc = new CallableAction(Upgrade);
		

		payUpgradeBtn.releaseFunc = new CallableAction(RequestUpgradeMax);
		
		// This fixed label is set once here and never changed by this class.
		textBuyPrice.text = "省10元";
	}
	
	// update
	public virtual void Update() 
	{
	}
	
	// show menu
	public override void ShowMenu()
	{
		int shipID = Database.Instance().player.curShip;
		
		ShowMenuWithShipID(shipID);
	}
	
	// show upgrade panel with blueprint
	public virtual void ShowMenuWithItemID(string _itemID)
	{
		Database database = Database.Instance();
		ItemData itemData = database.GetItemData(_itemID);

		// no ItemData for id
		if (itemData == null)
		{
			Debug.Log("Invalid Item ID");
			return;
		}
		else	// get id
		{
			
			// check blueprint
			if (itemData.item.type != ItemType.Blueprint)
			{
				Debug.Log("Not a ship item id");
				return;
			}
			else
			{
				// The blueprint's shipID selects which ship the panel opens on.
				int shipID = itemData.item.shipID;
				
				ShowMenuWithShipID(shipID);
			}
		}
	}
	 
	// show upgrade panel with ship
	public virtual void ShowMenuWithShipID(int _shipID)
	{
		// The base panel is shown first, and shipData is assigned before RefreshMenu, which reads
		// it.
		base.ShowMenu();
		
		shipData = Database.Instance().GetShipByID(_shipID);
		
		RefreshMenu();
		
		TutorialManager.Instance().ShowMenu();
	}
	
	// back to ready menu
	public override void HideMenu()  
	{
		base.HideMenu();
		
		gameObject.SetActive(false);
		
		// These checks are separate ifs, so every panel found active gets its own follow-up.
		MenuSystem menuSys = MenuSystem.Instance();
		
		if(menuSys.readyMenu.gameObject.activeInHierarchy)
		{
			menuSys.readyMenu.shipSelectBoard.SelectShip();
		}
		// 复活回来
		if(menuSys.countDownMenu.gameObject.activeInHierarchy)
		{
			PlayerController.Instance().ResumeCountDown();
		}
		
		// 升级回来
		if(menuSys.resultMenu.gameObject.activeInHierarchy)
		{
			menuSys.resultMenu.UpdateLevelUpTimes();
		}
	}
	
	
	// upgrade ship
	public virtual void Upgrade()  
	{
		Database database = Database.Instance();
		ItemManager itemManager = ItemManager.Instance();
		AudioManager audioManager = AudioManager.Instance();
		
		// Looked up before the checks below, but only used when the cost includes blueprints.
		ItemData blueprintData = database.GetBlueprintData(shipData.id);
		
		// only can click bought ship
		if (shipData.itemState != ItemState.Bought)
		{
			return;
		}
		
		// while ship is max level, can not be levelup
		if (shipData.GetLevel() >= shipData.GetMaxLevel())
		{
			return;
		}
				
		// get upgrade cost
		int coin = shipData.GetLevelupCost().coins;
		// Every cost that is above zero is checked and charged, in the order coins, fish,
		// blueprints. The panel shows only the first of these that is above zero.
		int fish = shipData.GetLevelupCost().fish;
		int bp = shipData.GetLevelupCost().blueprint;

		// check upgrade style
		// upgrade with coin
		if (coin > 0)
		{
			// upgrade is not satisfied
			if (database.player.GetCoins() < coin)
			{
				audioManager.PlaySound(audioManager.errorClip);
				
				MessageManager msgManager = MessageManager.Instance();		
				
				msgManager.AddMessage(Language.Get("Message","Menu"), Language.Get("Insufficient coins.","Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
				msgManager.SetYNDisplay(Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu"));
				
				return;
			}
			
			// A negative amount takes coins away from the player.
			database.AddCoins(-coin);
			Stats.Analytics.LogEventCount("SpendCoins", (float)coin, "Item", "UpgradeShip");
		}
		
		// upgrade with fish
		if (fish > 0)
		{
			// upgrade is not satisfied
			if (database.player.GetFish() < fish)
			{
				audioManager.PlaySound(audioManager.errorClip);

				MessageManager msgManager = MessageManager.Instance();
				
				msgManager.AddMessage(Language.Get("Message","Menu"), Language.Get("Insufficient fish.","Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
				msgManager.SetYNDisplay(Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu"));
				return;
			}
			
			database.AddFish(-fish);
			Stats.Analytics.LogEventCount("SpendFish", (float)fish, "Item", "UpgradeShip");
		}
		
		// upgrade with blueprint
		if (bp > 0)
		{
			// upgrade is not satisfied
			if (itemManager.GetItemNumInBag(blueprintData.item) < bp)
			{
				audioManager.PlaySound(audioManager.errorClip);
				
				MessageManager msgManager = MessageManager.Instance();
				
				msgManager.AddMessage(Language.Get("Message","Menu"), 
					Language.Get("Insufficient blueprints.","Menu") + Language.Get(blueprintData.id + "_Draw","Item"));
				msgManager.SetYNDisplay(Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu"));
				return;
			}
			
			itemManager.DeleteMultiItemsFromBag(blueprintData.item, bp);
		}
		
				
		// upgrade the ship
		Stats.Analytics.LogShipLevelUp(shipData.id, shipData.GetLevel());
		if (DataAnalytics.Instance() != null) {
			DataAnalytics.Instance().AddEvent(new Hashtable() {
				{"Event", "UpgradeShip"},
				{"Ship", shipData.name},
				{"Level", shipData.GetLevel()}
			});
		}
		shipData.Levelup();
		
		// upgrade sound 
		if(shipData.GetLevel() == shipData.GetMaxLevel())
		{
			audioManager.PlaySound(audioManager.upgradeMaxClip);
		}
		else
		{
			audioManager.PlaySound(audioManager.upgradeClip);
		}
		
		// save database
		database.Save();
		
		// refresh panel
		RefreshMenu();
		
		// stats log events !
		Stats.Analytics.LogEvent("UpgradeShip","Ship",shipData.name);
		
		// daily missions log
		DailyMissionManager.Instance().DailyMissionCheck_UpgradeShip();

		// tutorial ship level up
		if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
		{
			TutorialManager.Instance().curTutorial.NextStage();
		}
	} 
		
	public virtual void GoBack()
	{
	}
	
	// change scene to catslot menu
	public virtual void GoToSlotCat()
	{
		SlideToCatsSlotMenu();
	}
	
	// change scene to catslot menu
	public virtual void SlideToCatsSlotMenu()
	{
		MenuSystem menuSys = MenuSystem.Instance();
		
		// 变更 2013/7/3 23:28:6 再插入cat之前的tutorial提示
		if(Database.Instance().tutorials[2] != 0 && TutorialManager.Instance().InTutorial(TutorialStage.SlotCat) == false)
		{
			// 变更 2013/7/14 15:39:53 3到第一个tutorial结束的任务进度差
			int curMissionIndex = MissionManager.Instance().curMissionIndex;
			
			int TUTORIAL_CAT_SLOT = 3;
			
			string str = Language.Get ("UnlockTip","Tip");
			// The tip counts missions left. For example, with curMissionIndex 1 it shows 3 - 1 =
			// 2.
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),string.Format(str,TUTORIAL_CAT_SLOT-curMissionIndex));
			return;
		}
		else
		{
		HideMenu();
		
		// set action
		menuSys.catSlotMenu.backBtn.releaseFunc = new CallableAction(menuSys.catSlotMenu.SlideToReadyMenu);
	
		// change scene
		menuSys.readyMenu.SlideTo(menuSys.catSlotMenu);
	}	
	}
	

	/// <summary>
	/// With the ship present got, the max upgrade costs UPGRADE_TO_MAX_FISH fish. Otherwise it asks
	/// the player to make the ShipUpgradeToMax purchase.
	/// </summary>
	public virtual void RequestUpgradeMax()
	{
		MenuSystem menuSys = MenuSystem.Instance();
		Database database = Database.Instance();
		
		// get free present
		if (PresentManager.Instance().GetShipPresentGot())
		{
			// fish isnt enough
			if (database.player.GetFish() < UPGRADE_TO_MAX_FISH)
			{
				am.PlaySound(am.errorClip);

				MessageManager msgManager = MessageManager.Instance();
				
				msgManager.AddMessage(Language.Get("Message","Menu"),
					Language.Get("Insufficient fish.","Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
				msgManager.SetYNDisplay(Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu"));
				return;
			}
			
			// Works on the ship currently in shipData.
			UpgradeToFull();
			database.AddFish(-UPGRADE_TO_MAX_FISH);
		}
		else
		{
			// 变更 2013/8/15 16:23:38 升级到满级的IAP
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), ShopManager.Instance().PurchaseMessage("ShipUpgradeToMax"),new CallableAction(BuyUpgradeMax));
			MessageManager.Instance().SetYNDisplay("购买", "否");
		}
	}
	
	public virtual void BuyUpgradeMax()
	{
		// Targets the player's current ship from Database, not the shipData field.
		int shipID = Database.Instance().GetCurShip().id;
		ShopManager.Instance().UpgradeShipToMax(shipID);
	}
	
	/// <summary>
	/// Reloads the ship by id. The local shipData hides the field of the same name.
	/// </summary>
	public virtual void UpgradeToFull(int _shipID)
	{
		// get ship 
		ShipData shipData = Database.Instance().GetShipByID(_shipID);
		
		// upgrade
		shipData.LevelupMax();
		
		// upgrade sound
		am.PlaySound(am.upgradeMaxClip);
		
		
		// tutorial ship level up
		if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
		{
			TutorialManager.Instance().curTutorial.NextStage();
		}
	
		// save data
		Database.Instance().Save(); 
		
		(this as ShipUpgradeMenu).RefreshMenu();
	}
	
	
	//
	// FUNCTION 
	//
	// refresh panel
	private void RefreshMenu()
	{
		Database database = Database.Instance();
		MenuSystem menuSys = MenuSystem.Instance();
		ItemManager itemManager = ItemManager.Instance();
		
		ItemData blueprintData = database.GetBlueprintData(shipData.id);
		
		// only can click bought ship
		if (shipData.itemState != ItemState.Bought)
		{
			return;
		}

		// destroy preview
		if (shipPreview != null)
		{
			// The old preview is removed first, so only one preview is ever under shipPreviewPos.
			Destroy(shipPreview);
		}
		
		// show selected ship preview
		shipPreview = Instantiate(shipData.GetPreview()) as GameObject;
		shipPreview.transform.position = shipPreviewPos.position;
		// The position is set in world space before parenting. The scale that follows is local to
		// shipPreviewPos.
		shipPreview.transform.parent = shipPreviewPos;
		shipPreview.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		
		originShipDetail.UpdateDetail(shipData,0); 
		
		// while ship is max level, show cur info
		if (shipData.GetLevel() >= shipData.GetMaxLevel())
		{
			upgradeBtn.gameObject.SetActive(false);
			payUpgradeBtn.gameObject.SetActive(false);
			upgradedShipDetail.gameObject.SetActive(false);
			upgradeArrow.gameObject.SetActive(false);
		}
		// while ship is not max level, show upgrade info
		else
		{
			upgradeBtn.gameObject.SetActive(true);
			payUpgradeBtn.gameObject.SetActive(true);
			upgradedShipDetail.gameObject.SetActive(true);
			upgradeArrow.gameObject.SetActive(true);

			upgradedShipDetail.UpdateDetail(shipData,1); 
			
			// get upgrade cost
			int coin = shipData.GetLevelupCost().coins;
			int fish = shipData.GetLevelupCost().fish;
			int bp = shipData.GetLevelupCost().blueprint;
			
			// upgrade text sprite
			if (coin > 0)
			{
				upgradeText.gameObject.SetActive(true);
				upgradeText.text = coin.ToString();
				
				upgradeCoin.gameObject.SetActive(true);
				upgradeFish.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				upgradeFree.SetActive(false);
			}
			else if (fish > 0)
			{
				upgradeText.gameObject.SetActive(true);
				upgradeText.text = fish.ToString();
				
				upgradeCoin.gameObject.SetActive(false);
				upgradeFish.gameObject.SetActive(true);
				upgradeBlueprint.SetActive(false);
				upgradeFree.SetActive(false);
			}
			else if (bp > 0)
			{
				upgradeText.gameObject.SetActive(false);
				upgradeCoin.gameObject.SetActive(false);
				upgradeFish.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(true);
				
				upgradeBlueprintSprite.SetSprite(blueprintData.graphics.atlas, blueprintData.graphics.index, true);
				// For example, a cost of 2 with 5 in the bag reads "2(" + the STORAGE label +
				// "5)".
				upgradeBlueprintText.text = string.Format("{0}(" + Language.Get("STORAGE","Menu") + "{1})" ,bp, itemManager.GetItemNumInBag(blueprintData.item).ToString());

				
				upgradeFree.SetActive(false);
			}
			else
			{
				upgradeText.gameObject.SetActive(false);
				upgradeCoin.gameObject.SetActive(false);
				upgradeFish.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				upgradeFree.SetActive(true);
			}
			
			// show gadget in money or show fish
			if (PresentManager.Instance().GetShipPresentGot())
			{
				payUpgradePay.SetActive(false);
				payUpgradeFish.SetActive(true);
			}
			else
			{
				payUpgradePay.SetActive(true);
				payUpgradeFish.SetActive(false);
			}
		}
	}
	
	
	
	// upgrade to full 
	private void UpgradeToFull()
	{
		UpgradeToFull(shipData.id);
	}
}
