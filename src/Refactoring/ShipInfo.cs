/*
 * Drives one ship card in a menu. UpdateInfo reloads the ship's record by id and adjusts its lock
 * or sale state with rules tied to specific ids. It then shows or hides the lock overlay, equip
 * slots and subships, and tints the ship sprites. Buy, Upgrade and PayToUnlock spend in-game coins
 * or fish, save the database and refresh the board text. RequestBuy and RequestUpgradeMax only
 * hand a product description to an in-app purchase request. Start wires the slot callbacks, and
 * Init performs the first UpdateInfo; most actions read shipData, so that refresh should come
 * first.
 */
using System;

[System.Serializable]
public class ShipInfo :  UnityEngine.MonoBehaviour {
    public int id;
    public ShipData shipData;
    public ShipBoard shipBoard;
    public UnityEngine.GameObject lockObj;
	public exSpriteFont textLevel;
	public EquipSlotPreview[] equipSlots;
	public SubshipPreview[] subships;
	public CatSelectBar catSelectBar;
	public exSprite[] shipPartSprites;
	private Boo.Lang.ICallable[] showSelectBarFuncs;
	private int UNLOCK_NOW_FISH = 25;
	/// <summary>
	/// Grey tint used for the ship part sprites while the ship is locked or on sale; white restores
	/// them once the ship is bought.
	/// </summary>
	private UnityEngine.Color LOCKED_COLOR = new UnityEngine.Color(0.3f, 0.3f, 0.3f, 1);
	/// <summary>
	/// Builds the release callback for one equip slot. The index arrives boxed, so i must hold an
	/// int. Presses made while the board reports movement do nothing.
	/// </summary>
	public virtual System.Action Generate(object i) {
		return () => {
			if (!shipBoard.IsMoved()) {
				catSelectBar.SelectCat(shipData.team, (int)i);
			}
		};
	}
	public virtual void Start() {
		showSelectBarFuncs = new Boo.Lang.ICallable[equipSlots.Length];
		// Routing the index through Generate's parameter gives each closure its own value. A
		// lambda capturing the for-loop variable directly would share one variable and see
		// equipSlots.Length.
		for (int i = 0; i < equipSlots.Length; i++) {
			equipSlots[i].releaseFunc = new CallableAction(Generate(i));
		}
	}
	public virtual void Init () {
		// The completion hook is set before the first refresh, so a finished cat selection asks
		// the board to rebuild the ship.
		catSelectBar.setCatComplete = shipBoard.RefreshShip;
		UpdateInfo();
	}
	public virtual void UpdateInfo() {
		var level = 0;
		var playerLevel = Database.Instance().GetPlayerLevel();
		// shipData is looked up again on every call, and the itemState changes below are made on
		// the object returned here.
		shipData = Database.Instance().GetShipByID(id);
		var levelStr = Language.Get("Level", "Menu") + shipData.requireLevel;
		var displayStr = String.Empty;
		// Locked ships with ids 100002, 100003 or 100005 become OnSale once the player reaches
		// requireLevel. For example, requireLevel 5 with player level 5 gives OnSale.
		if (shipData.itemState == ItemState.Locked) {
			if ((shipData.id == 100002 || shipData.id == 100003 || shipData.id == 100005)) {
				if (shipData.requireLevel <= playerLevel) {
					shipData.itemState = ItemState.OnSale;
				}
			}
		}
		// Runs after the promotion step, so ids 100004 and 100001 that are OnSale are forced back
		// to Locked whatever the player's level.
		if (shipData.itemState == ItemState.OnSale) {
			if (shipData.id == 100004 || shipData.id == 100001) {
				shipData.itemState = ItemState.Locked;
			}
		}
		// Every subship is hidden in each state; UpdateSubship returns early only when shipData is
		// null.
		UpdateSubship();
		if (shipData.itemState == ItemState.Bought) {
			if (lockObj != null) {
				lockObj.SetActive(false);
			}
			for (level = 0; level < equipSlots.Length; level++) {
				equipSlots[level].gameObject.SetActive(true);
			}
			UpdateCat();
			BoughtShipPreview();
		} else if (shipData.itemState == ItemState.Locked) {
			if (lockObj != null) {
				lockObj.SetActive(true);
				// LockTip is formatted with the level text, and two ids replace it with fixed
				// tips. textLevel is written only when lockObj exists.
				displayStr = String.Format(Language.Get("LockTip", "Tip"), levelStr);
				if (shipData.id == 100001) {
					displayStr = Language.Get("PresentLockTip", "Tip");
				}
				else if (shipData.id == 100004) {
					displayStr = Language.Get("SlotLockTip", "Tip");
				}
				textLevel.text = displayStr;
			}
			for (level = 0; level < equipSlots.Length; level++) {
				equipSlots[level].gameObject.SetActive(false);
			}
			LockedShipPreview();
		} else if (shipData.itemState == ItemState.OnSale) {
			if (lockObj != null) {
				lockObj.SetActive(false);
			}
			for (level = 0; level < equipSlots.Length; level++) {
				equipSlots[level].gameObject.SetActive(false);
			}
			OnSaleShipPreview();
		}
	}
	public virtual void RequestUpgradeMax() {
		var iap = new ShopIAPItem();
		// productid is sent as a JSON string mapping channel keys to product-id names. This method
		// changes neither shipData nor the database.
		var AGREGATOR_CHANNEL_ID = new Boo.Lang.Hash () {
			{"cm", "CM_UPGRADE_PRODUCT_ID"}, //移动MM
			{"unicom", "UNICOM_UPGRADE_PRODUCT_ID"}, //联通沃商店
			{"telcom", "TELCOM_UPGRADE_PRODUCT_ID"}, //电信爱游戏
			{"telcomAlter", "TELCOM_ALTER_UPGRADE_PRODUCT_ID"} //电信爱游戏备用
		};
		var aggregatorID = UniParseJSON.JSONHelper.JsonEncode(AGREGATOR_CHANNEL_ID);
		iap.SetProduct(new Boo.Lang.Hash(){
			{"type", "iapupgradeship"},
			{"ship", id},
			{"productname", "一键满级"},
			{"price", "6"},
			{"productid", aggregatorID },
		});
		iap.RequestDeal();
	}
	public virtual void ShowUpgrade() {
		// The first choice runs Upgrade with in-game currency, and the second runs the paid
		// full-level request.
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("UpgradeShipTip", "Tip"), new CallableAction(Upgrade), new CallableAction(RequestUpgradeMax));
		MessageManager.Instance().SetChooseDisplay(Language.Get("UPGRADE", "Menu"), Language.Get("Upgrade to Max Now", "Menu"), Language.Get("RATE_LATER", "Menu"));
	}
	public virtual void Upgrade() {
		var db = Database.Instance();
		var am = AudioManager.Instance();
		// Acts only on bought ships below max level. In every other case it returns silently with
		// no sound or message.
		if (shipData.itemState == ItemState.Bought) {
			if (shipData.GetLevel() >= shipData.GetMaxLevel()) {
				return;
			}
			var coins = shipData.GetLevelupCost().coins;
			var fish = shipData.GetLevelupCost().fish;
			// Coins are checked before fish, so at most one shortage dialog appears, and its
			// button opens the matching shop panel.
			if (db.player.GetCoins() < coins) {
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
			} else if (db.player.GetFish() < fish) {
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
			} else {
				// A zero cost skips both the spend and its analytics count.
				if (coins > 0) {
					db.AddCoins(-coins);
					Stats.Analytics.LogEventCount("SpendCoins", coins, "Item", "UpgradeShip");
				}
				if (fish > 0) {
					db.AddFish(-fish);
					Stats.Analytics.LogEventCount("SpendFish", fish, "Item", "UpgradeShip");
				}
				if (DataAnalytics.Instance() != null) {
					// Logged before Levelup, so Level records the level being left.
					DataAnalytics.Instance().AddEvent(new Boo.Lang.Hash () {
						{"Event", "UpgradeShip"},
						{"Ship", shipData.name},
						{"Level", shipData.GetLevel()}
					});
				}
				shipData.Levelup();
				// Chosen after leveling. With a max of 10, going from 9 to 10 plays
				// upgradeMaxClip.
				if (shipData.GetLevel() == shipData.GetMaxLevel()) {
					am.PlaySound(am.upgradeMaxClip);
				} else {
					am.PlaySound(am.upgradeClip);
				}
				// Saving comes after both the spend and the level-up, so they are written
				// together.
				db.Save();
				shipBoard.UpdateText();
				Stats.Analytics.LogEvent("UpgradeShip", "Ship", shipData.name);
				DailyMissionManager.Instance().DailyMissionCheck_UpgradeShip();
				if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip)) {
					TutorialManager.Instance().curTutorial.NextStage();
				}
			}
		}
	}
	public virtual void RequestBuy () {
		var db = Database.Instance();
		var am = AudioManager.Instance();
		var wm = WeaponManager.Instance();
		var mm = MessageManager.Instance();
		// Needs at least shipData.cats cats owned. For example, cats 3 with 2 owned shows
		// ShipBuyTip formatted with 3, and no purchase request is made.
		if (wm.GetCatCount() < shipData.cats) {
			am.PlaySound(am.errorClip);
			mm.AddMessage(Language.Get("Tip", "Menu"), String.Format(Language.Get("ShipBuyTip", "Tip"), shipData.cats));
		} else {
			var iap = new ShopIAPItem();
			var AGREGATOR_CHANNEL_ID = new Boo.Lang.Hash () {
				{"cm", "CM_BUY_PRODUCT_ID"}, //移动MM
				{"unicom", "UNICOM_BUY_PRODUCT_ID"}, //联通沃商店
				{"telcom", "TELCOM_BUY_PRODUCT_ID"}, //电信爱游戏
				{"telcomAlter", "TELCOM_ALTER_BUY_PRODUCT_ID"} //电信爱游戏备用
			};
			var aggregatorID = UniParseJSON.JSONHelper.JsonEncode(AGREGATOR_CHANNEL_ID);
			iap.SetProduct(new Boo.Lang.Hash(){
				{"type", "iapbuyship"},
				{"ship", id},
				{"productname", "立即购买"},
				{"price", "8"},
				{"productid", aggregatorID },
			});
			iap.RequestDeal();
		}
	}
	
	/// <summary>
	/// Unlike RequestBuy, this gates only on coins and fish held against the ship's listed price.
	/// </summary>
	public virtual void Buy() {
		var db = Database.Instance();
		var am = AudioManager.Instance();
		var wm = WeaponManager.Instance();
		var mm = MessageManager.Instance();
		var coins = shipData.coins;
		var fish = shipData.fish;
		if (db.player.GetCoins() < coins) {
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else if (db.player.GetFish() < fish) {
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else {
			if (coins > 0) {
				db.AddCoins(-coins);
				Stats.Analytics.LogEventCount("SpendCoins", coins, "Item", "BuyShip");
			}
			if (fish > 0) {
				db.AddFish(-fish);
				Stats.Analytics.LogEventCount("SpendFish", fish, "Item", "BuyShip");
			}
			am.PlaySound(am.upgradeClip);
			// Unlocks the ship and makes it current before the mission report and the save, so
			// both are stored.
			db.ShipUnlock(shipData.id);
			db.player.curShip = shipData.id;
			MissionManager.Instance().ReportNewShip();
			db.Save();
			shipBoard.UpdateText();
			Stats.Analytics.LogEvent("Buy", "Ship", shipData.name);
		}
	}
	public virtual void Unlock () {
		Database.Instance().ShipUnlock(shipData.id);
	}
	public virtual void PayToUnlock () {
		var db = Database.Instance();
		var am = AudioManager.Instance();
		var wm = WeaponManager.Instance();
		var mm = MessageManager.Instance();
		int fish = 0;
		int slot = 0;
		// Price and slot depend on id: 100003 costs 25 fish and slot 3, and 100001 costs 40 fish
		// and slot 2. Any other id costs 0 and passes slot 0.
		if (id == 100003) {
			slot = 3;
			fish = 25;
		}
		else if (id == 100001) {
			slot = 2;
			fish = 40;
		}
		if (db.player.GetFish() < fish) {
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else {
			// Fish are subtracted even when the price is zero. The new-ship panel is shown with
			// the slot chosen above.
			db.AddFish(-fish);
			am.PlaySound(am.upgradeClip);
			db.ShipUnlock(shipData.id);
			MenuSystem.Instance().slotPanel.ShowNewShip(slot);
			db.player.curShip = shipData.id;
			MissionManager.Instance().ReportNewShip();
			db.Save();
			shipBoard.UpdateText();
		}
	}
	private void UpdateSubship () {
		if (shipData == null) {
			return;
		}
		for (var i = 0; i < subships.Length; i++) {
			subships[i].gameObject.SetActive(false);
		}
	}
	private void UpdateCat() {
		// Min keeps both arrays in bounds. With 4 weapons and 3 slots, only the first 3 weapons
		// are shown.
		for (var i = 0; i < UnityEngine.Mathf.Min(shipData.team.weapons.Length, equipSlots.Length); i++) {
			equipSlots[i].SetCat(shipData.team.weapons[i]);
		}
	}
	private void BoughtShipPreview () {
		// Tolerates a missing array and null entries; the three preview methods differ only in the
		// color they apply.
		if (shipPartSprites == null) {
			return;
		}
		for (var i = 0; i < shipPartSprites.Length; i++) {
			if (shipPartSprites[i] == null) {
				continue;
			}
			shipPartSprites[i].color = UnityEngine.Color.white;
		}
	}
	private void LockedShipPreview () {
		if (shipPartSprites == null) {
			return;
		}
		for (var i = 0; i < shipPartSprites.Length; i++) {
			if (shipPartSprites[i] == null) {
				continue;
			}
			shipPartSprites[i].color = LOCKED_COLOR;
		}
	}
	private void OnSaleShipPreview () {
		if (shipPartSprites == null) {
			return;
		}
		for (var i = 0; i < shipPartSprites.Length; i++) {
			if (shipPartSprites[i] == null) {
				continue;
			}
			shipPartSprites[i].color = LOCKED_COLOR;
		}
	}
}
