/*
 * Shows one cat at its current level beside a preview of its next level, with the cost of the next
 * step and buttons to upgrade once or straight to max. ShowMenu or ShowMenuWithCatBar opens it and
 * mutes effects volume, saving the old value so HideMenu can restore it. SetCat and the team bar's
 * slot callback switch which cat is shown. Changes of cat or level end in RefreshMenu, which
 * rebuilds the previews and cost display from WeaponManager's level data. Upgrade checks coins,
 * fish and blueprint items before spending them; RequestUpgradeMax either spends a fixed fish
 * price or routes to a shop purchase, depending on the present flag.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class CatUpgradeMenu : BasePanel {
	public WeaponType weapon;
	public CatDescription catDescription;
	public CatDescription upgradeCatDescription;
	public CustomButton upgradeBtn;
	public CustomButton upgradeToMaxBtn;
	public exSpriteFont textCoins;
	public exSpriteFont textFree;
	public exSpriteFont textUpgrade;
	public GameObject upgradeBlueprint;
	public exSprite upgradeBlueprintSprite;
	public exSpriteFont upgradeBlueprintText;
	public exSpriteFont textBuyPrice;
	public exSpriteBorder bUpgrade;
	public GameObject iconCoin;
	public GameObject iconFish;
	public GameObject upgradeToMaxText;
	public GameObject upgradeToMaxFish;
	public exSpriteFont upgradeToMaxFishNum;
	public GameObject catDetail;
	public GameObject upgradeCatDetail;
	public GameObject upgradeArrow;
	public CatTeamBar catTeamBar;
	public Transform catPosition;
	public Transform upgradedCatPosition;
	/// <summary>
	/// Preview objects owned by this menu; RefreshMenu destroys and recreates them on each call so
	/// only one of each exists at a time.
	/// </summary>
	private GameObject catPreview;
	private GameObject upgradedCatPreview;
	/// <summary>
	/// Effects volume captured when the menu opens; HideMenu writes it back, so a hide with no
	/// prior show restores the field's default of 0.
	/// </summary>
	private float sfxOrigVol;
	/// <summary>
	/// Fish price of upgrading to max once the cat present is got; set to 150 in the constructor,
	/// shown by RefreshMenu and deducted by RequestUpgradeMax.
	/// </summary>
	private int UPGRADE_TO_MAX_FISH;

	public CatUpgradeMenu() {
		UPGRADE_TO_MAX_FISH = 150;
	}

	public new virtual void Start() {
		base.Start();
		// Button callbacks are wired here in Start, so until Start runs the buttons do not call
		// into this menu.
		upgradeBtn.releaseFunc = new CallableAction(this.UpgradeCat);
		upgradeToMaxBtn.releaseFunc = new CallableAction(this.RequestUpgradeMax);
	}

	public override void ShowMenu() {
		WeaponManager weaponMgr = WeaponManager.Instance();
		// With no cat selected the menu stays closed, since RefreshMenu indexes the weapon table
		// by this value.
		if (weapon == WeaponType.None) return;
		base.ShowMenu();
		// Hiding the team bar also makes RefreshMenu pick the taller layout (Y = 80).
		catTeamBar.gameObject.SetActive(false);
		RefreshMenu();
		TutorialManager.Instance().ShowMenu();
		sfxOrigVol = AudioManager.Instance().fxVol;
		// Effects are muted while the menu is open; HideMenu restores sfxOrigVol.
		AudioManager.Instance().fxVol = 0;
		textBuyPrice.text = "省10元";
	}

	public virtual void ShowMenuWithCatBar() {
		if (Database.Instance().GetCurTeam() == null) return;
		// Shows the first cat of the current team; SetCat already refreshes, but that refresh runs
		// before the bar is activated, so the later RefreshMenu below is the one whose layout
		// holds.
		SetCat(Database.Instance().GetCurTeam().weapons[0]);
		base.ShowMenu();
		catTeamBar.gameObject.SetActive(true);
		catTeamBar.UpdateTeam(Database.Instance().GetCurTeam());
		catTeamBar.SetReleaseFunction(new CatTeamSlot.CatTeamSlotFunction(this.CatSlotReleaseFunc));
		RefreshMenu();
		TutorialManager.Instance().ShowMenu();
		sfxOrigVol = AudioManager.Instance().fxVol;
		AudioManager.Instance().fxVol = 0;
	}

	public override void HideMenu() {
		base.HideMenu();
		gameObject.SetActive(false);
		MenuSystem menuSystem = MenuSystem.Instance();
		// After closing, whichever underlying menu is still visible is told to resume or update
		// itself.
		if (menuSystem.countDownMenu.gameObject.activeInHierarchy) PlayerController.Instance().ResumeCountDown();
		if (menuSystem.catsMenu.gameObject.activeInHierarchy) menuSystem.catsMenu.ShowDetailMenu();
		if (menuSystem.resultMenu.gameObject.activeInHierarchy) menuSystem.resultMenu.UpdateLevelUpTimes();
		AudioManager.Instance().fxVol = sfxOrigVol;
	}

	public new virtual void SetCat(WeaponType _weapon) {
		weapon = _weapon;
		RefreshMenu();
	}

	public new virtual void UpgradeCat() {
		WeaponManager weaponMgr = WeaponManager.Instance();
		// A cat at max level cannot be upgraded further, so the press is ignored.
		if (weaponMgr.weapons[(int) weapon].GetLevel() == weaponMgr.catMaxLevel) return;
		// Both branches end in Upgrade; the evolve flag only changes the button's label and border
		// in RefreshMenu.
		if (weaponMgr.weapons[(int) weapon].GetEvolve()) EvolveCat(); else ShowUpgrade();
	}

	public new virtual void RequestUpgradeMax() {
		MenuSystem menuSystem = MenuSystem.Instance();
		Database database = Database.Instance();
		// With the present got, the upgrade to max is paid in fish; otherwise the player is
		// offered a shop purchase whose confirm callback is BuyUpgradeMax.
		if (PresentManager.Instance().GetCatPresentGot()) {
			if (database.player.GetFish() < UPGRADE_TO_MAX_FISH) {
				am.PlaySound(am.errorClip);
				// Choosing the "yes" option opens the fish panel.
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
			} else {
				UpgradeCatToMax();
				database.AddFish(-UPGRADE_TO_MAX_FISH);
			}
		} else {
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), ShopManager.Instance().PurchaseMessage("CatUpgradeToMax"), new CallableAction(this.BuyUpgradeMax));
			MessageManager.Instance().SetYNDisplay("购买", "否");
		}
	}

	public new virtual void BuyUpgradeMax() {
		// Hands the purchase of the current cat to ShopManager; this method itself neither levels
		// the cat nor refreshes the menu.
		ShopManager.Instance().UpgradeCatToMax(weapon);
	}

	public new virtual void UpgradeCatToMax() {
		UpgradeCatToMax(weapon);
	}

	/// <summary>
	/// Works for any weapon type, but RefreshMenu redraws the cat in the weapon field, which may
	/// differ from _weaponType.
	/// </summary>
	public new virtual void UpgradeCatToMax(WeaponType _weaponType) {
		am.PlaySound(am.upgradeMaxClip);
		WeaponManager weaponMgr = WeaponManager.Instance();
		weaponMgr.weapons[(int) _weaponType].LevelupMax();
		RefreshMenu();
		Database.Instance().Save();
	}

	private void ShowUpgrade() {
		Upgrade();
	}

	private void EvolveCat() {
		Upgrade();
	}

	/// <summary>
	/// Rebuilds the whole panel from the current cat's level and level-up cost; called after any
	/// change of cat or level.
	/// </summary>
	private void RefreshMenu() {
		Database database = Database.Instance();
		WeaponManager weaponMgr = WeaponManager.Instance();
		int blueprintCost = weaponMgr.weapons[(int) weapon].GetLevelupCost().blueprint;
		ItemData upgradeData = database.GetCatFossilData(weapon);
		ItemManager itemMgr = ItemManager.Instance();
		float Y;
		// Vertical offset: 0 with the team bar shown, 80 without. Without the bar the detail
		// panels go to y = 80 - 120 = -40 and the previews to 80; with it, to -120 and 0.
		if (catTeamBar.gameObject.activeInHierarchy) Y = 0; else Y = 80;
		catDescription.SetCat(weapon);
		Vector3 catDetailPos = catDetail.transform.localPosition;
		catDetailPos.y = Y - 120;
		catDetail.transform.localPosition = catDetailPos;
		if (catPreview != null) Object.Destroy(catPreview);
		catPreview = weaponMgr.CreateWeaponPreview(weapon, weaponMgr.weapons[(int) weapon].GetLevel());
		catPreview.transform.parent = catPosition;
		catPreview.transform.localPosition = new Vector3(0, Y + 0, 0);
		catPreview.transform.localScale = new Vector3(1, 1, 1);
		if (upgradedCatPreview != null) Object.Destroy(upgradedCatPreview);
		// At max level there is no next level, so the next-level panel and arrow are hidden and no
		// upgraded preview is built.
		if (weaponMgr.weapons[(int) weapon].GetLevel() == weaponMgr.catMaxLevel) {
			upgradeCatDetail.SetActive(false);
			upgradeArrow.SetActive(false);
		} else {
			upgradeCatDetail.SetActive(true);
			upgradeArrow.SetActive(true);
			Vector3 upgradeCatDetailPos = upgradeCatDetail.transform.localPosition;
			upgradeCatDetailPos.y = Y - 120;
			upgradeCatDetail.transform.localPosition = upgradeCatDetailPos;
			upgradeCatDescription.SetCat(weapon, 0, true);
			// The right-hand preview is built one level above the current one.
			upgradedCatPreview = weaponMgr.CreateWeaponPreview(weapon, weaponMgr.weapons[(int) weapon].GetLevel() + 1);
			upgradedCatPreview.transform.parent = upgradedCatPosition;
			upgradedCatPreview.transform.localPosition = new Vector3(0, Y + 000, 0);
			upgradedCatPreview.transform.localScale = new Vector3(1, 1, 1);
		}
		// At max level both upgrade buttons are disabled and hidden.
		if (weaponMgr.weapons[(int) weapon].GetLevel() == weaponMgr.catMaxLevel) {
			upgradeBtn.SetEnabled(false);
			upgradeToMaxBtn.SetEnabled(false);
			upgradeBtn.gameObject.SetActive(false);
			upgradeToMaxBtn.gameObject.SetActive(false);
		} else {
			// Only the first nonzero cost kind, checked in the order coins, fish, blueprints, is
			// displayed, and "FREE" when all three are zero; Upgrade still checks and spends all
			// three.
			if (weaponMgr.weapons[(int) weapon].GetLevelupCost().coins != 0) {
				iconCoin.SetActive(true);
				iconFish.SetActive(false);
				textFree.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				textCoins.gameObject.SetActive(true);
				// "n0" formats with group separators and no decimals, for example 12345 as
				// "12,345" under a comma-grouping culture.
				textCoins.text = weaponMgr.weapons[(int) weapon].GetLevelupCost().coins.ToString("n0");
			} else if (weaponMgr.weapons[(int) weapon].GetLevelupCost().fish != 0) {
				iconCoin.SetActive(false);
				iconFish.SetActive(true);
				textFree.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				textCoins.gameObject.SetActive(true);
				textCoins.text = weaponMgr.weapons[(int) weapon].GetLevelupCost().fish.ToString();
			} else if (weaponMgr.weapons[(int) weapon].GetLevelupCost().blueprint != 0) {
				iconCoin.SetActive(false);
				iconFish.SetActive(false);
				textCoins.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(true);
				textFree.gameObject.SetActive(false);
				upgradeBlueprintSprite.SetSprite(upgradeData.graphics.atlas, upgradeData.graphics.index, true);
				// Label shows the cost, then the count held in the bag; for a cost of 3 with 5
				// held it reads 3(, the localized storage word, 5).
				upgradeBlueprintText.text = string.Format("{0}(" + Language.Get("STORAGE", "Menu") + "{1})", blueprintCost, itemMgr.GetItemNumInBag(upgradeData.item).ToString());
			} else {
				iconCoin.SetActive(false);
				iconFish.SetActive(false);
				textFree.gameObject.SetActive(true);
				textCoins.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				textFree.text = Language.Get("FREE", "Menu");
			}
			upgradeBtn.gameObject.SetActive(true);
			upgradeBtn.SetEnabled(true);
			upgradeToMaxBtn.gameObject.SetActive(true);
			upgradeToMaxBtn.SetEnabled(true);
			// The upgrade-to-max button shows the fish price when the present is got, and a text
			// label otherwise.
			if (PresentManager.Instance().GetCatPresentGot()) {
				upgradeToMaxText.SetActive(false);
				upgradeToMaxFish.SetActive(true);
				upgradeToMaxFishNum.text = UPGRADE_TO_MAX_FISH.ToString();
			} else {
				upgradeToMaxText.SetActive(true);
				upgradeToMaxFish.SetActive(false);
			}
		}
		// Evolving cats get the EVOLVE label with the purple border, others get UPGRADE with the
		// orange one; Commit applies the new text, color and border.
		if (weaponMgr.weapons[(int) weapon].GetEvolve()) {
			textUpgrade.text = Language.Get("EVOLVE", "Menu");
			textUpgrade.outlineColor = new Color(0.34117648f, 0.21960784f, 0.3529412f);
			textUpgrade.Commit();
			bUpgrade.SetBorder(database.purpleBorder.guiBorder, database.purpleBorder.atlas, database.purpleBorder.index);
			bUpgrade.Commit();
		} else {
			textUpgrade.text = Language.Get("UPGRADE", "Menu");
			textUpgrade.outlineColor = new Color(0.78039217f, 0.5764706f, 0.17254902f);
			textUpgrade.Commit();
			bUpgrade.SetBorder(database.orangeBorder.guiBorder, database.orangeBorder.atlas, database.orangeBorder.index);
			bUpgrade.Commit();
		}
	}

	/// <summary>
	/// Checks coins, then fish, then blueprint items; the first shortfall plays the error sound and
	/// shows a message, and nothing is spent. Only when all three suffice are the costs paid and
	/// the cat levelled.
	/// </summary>
	public new virtual void Upgrade() {
		Database database = Database.Instance();
		WeaponManager weaponMgr = WeaponManager.Instance();
		AudioManager audioMgr = AudioManager.Instance();
		ItemManager itemMgr = ItemManager.Instance();
		int coinCost = weaponMgr.weapons[(int) weapon].GetLevelupCost().coins;
		int fishCost = weaponMgr.weapons[(int) weapon].GetLevelupCost().fish;
		int blueprintCost = weaponMgr.weapons[(int) weapon].GetLevelupCost().blueprint;
		ItemData upgradeData = database.GetCatFossilData(weapon);
		MessageManager msgMgr = MessageManager.Instance();
		if (database.player.GetCoins() < coinCost) {
			audioMgr.PlaySound(audioMgr.errorClip);
			// Coin and fish shortfalls link their "yes" option to the matching purchase panel; the
			// blueprint message below has no callback.
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else if (database.player.GetFish() < fishCost) {
			audioMgr.PlaySound(audioMgr.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else if (itemMgr.GetItemNumInBag(upgradeData.item) < blueprintCost) {
			audioMgr.PlaySound(audioMgr.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient cat's toy.", "Menu") + Language.Get(upgradeData.id + "_Draw", "Item"));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		} else {
			// The level logged here, and in the event below, is the level before Levelup.
			Stats.Analytics.LogCatLevelUp(weapon.ToString(), weaponMgr.weapons[(int) weapon].GetLevel());
			if (DataAnalytics.Instance() != null) {
				DataAnalytics da = DataAnalytics.Instance();
				Hash evt = new Hash();
				evt.Add("Event", "UpgradeCat");
				evt.Add("Cat", weaponMgr.weapons[(int) weapon].type.ToString());
				evt.Add("Level", weaponMgr.weapons[(int) weapon].GetLevel());
				da.AddEvent(evt);
			}
			// Only positive costs are spent and logged, so a zero cost leaves the balance
			// untouched.
			if (coinCost > 0) {
				database.AddCoins(-coinCost);
				Stats.Analytics.LogEventCount("SpendCoins", coinCost, "Item", "UpgradeCat");
			}
			if (fishCost > 0) {
				database.AddFish(-fishCost);
				Stats.Analytics.LogEventCount("SpendFish", fishCost, "Item", "UpgradeCat");
			}
			if (blueprintCost > 0) itemMgr.DeleteMultiItemsFromBag(upgradeData.item, blueprintCost);
			weaponMgr.weapons[(int) weapon].Levelup();
			// The sound is chosen from the new level, so reaching the max level plays the max
			// clip.
			if (weaponMgr.weapons[(int) weapon].GetLevel() == weaponMgr.catMaxLevel) audioMgr.PlaySound(audioMgr.upgradeMaxClip); else audioMgr.PlaySound(audioMgr.upgradeClip);
			database.Save();
			// During the upgrade tutorial stage, a successful upgrade advances the tutorial.
			if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)) {
				Stats.Analytics.LogEvent("TapCatUpgradeInTutorial");
				TutorialManager.Instance().curTutorial.NextStage();
			}
			RefreshMenu();
			DailyMissionManager.Instance().DailyMissionCheck_UpgradeCat();
		}
	}

	/// <summary>
	/// Callback for team bar slots: tapping a slot switches the panel to that slot's cat.
	/// </summary>
	public new virtual void CatSlotReleaseFunc(CatTeamSlot _catTeamSlot) {
		SetCat(_catTeamSlot.GetWeapon());
	}
}
