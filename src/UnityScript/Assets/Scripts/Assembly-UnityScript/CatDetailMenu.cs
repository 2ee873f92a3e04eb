/*
 * Drives the detail screen for one selected cat. It shows the cat's next level, upgrade cost, mood
 * and tier border, and handles feeding, paid upgrades, evolve prompts, a one-tap max-upgrade
 * purchase and a video-reward free upgrade. SetCat stores the cat's WeaponType, and nearly every
 * other method casts it to an index into WeaponManager's weapons list, so SetCat must run before
 * UpdateText or any button handler. Button presses open MessageManager dialogs, and their confirm
 * callbacks do the real work. ConfirmSlotFood charges coins and then slots food. Upgrade and
 * FreeUpgrade show the level-up panel, level the cat, save, and finish with UpdateText so the
 * screen reflects the new level.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UniParseJSON;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class CatDetailMenu : GameMenu {
	public CustomButton backBtn;

	public exSpriteFont textLevel;

	public exSpriteFont textCoins;

	public exSpriteFont textFish;

	public exSpriteFont textName;

	public CustomButton upgradeBtn;

	public CatDescription catDescription;

	public HPbar moodPoint;

	public exSpriteAnimation face;

	public CustomButton feedBtn;

	public CustomButton feedEmptyBtn;

	public CustomButton freeUpgradeBtn;

	public FoodSlotMenu foodSlotMenu;

	/// <summary>
	/// Coin price of feeding. SlotFood and UpdateText reload it from the cat config, and
	/// ConfirmSlotFood sets it to zero while the feed tutorial is active.
	/// </summary>
	public int feedCoins = 100;

	public CatLevelupPanel levelupPanel;

	public exSpriteFont tFeedCoins;

	public exSpriteFont tUpgrade;

	public exSpriteBorder bUpgrade;

	public exSpriteFont textFree;

	public exSpriteFont tDescription;

	public exSpriteBorder[] borders;

	public UnityEngine.GameObject preview;

	/// <summary>
	/// Cat shown by this menu. Until SetCat runs it holds the enum's default value.
	/// </summary>
	private WeaponType weapon;

	public UnityEngine.GameObject evolveFX;

	public UnityEngine.GameObject upgradeFX;

	/// <summary>
	/// Wires the feed buttons and hides the free-upgrade button until ShowFreeButton or
	/// GrayFreeButton activates it.
	/// </summary>
	public override void Start()
	{
		feedBtn.releaseFunc = new CallableAction(SlotFood);
		feedEmptyBtn.releaseFunc = new CallableAction(ShowFeedUnlock);
		freeUpgradeBtn.gameObject.SetActive(false);
		freeUpgradeBtn.releaseFunc = new CallableAction(FreeUpgradeWithVideo);
	}

	/// <summary>
	/// Reloads feedCoins from config before asking, so the price in the tip matches the price
	/// ConfirmSlotFood charges.
	/// </summary>
	public virtual void SlotFood()
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		feedCoins = ConfigHelper.Instance().catConfig.feedCoins;
		string text = string.Format(Language.Get("FeedCatTip", "Tip"), feedCoins);
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), text, new CallableAction(ConfirmSlotFood));
	}

	public virtual void ConfirmSlotFood()
	{
		// During the feed tutorial the price becomes zero, so the check below passes for any
		// non-negative balance and AddCoins receives 0.
		if (TutorialManager.Instance().InTutorial(TutorialStage.FeedCat))
		{
			feedCoins = 0;
		}
		AudioManager instance = AudioManager.Instance();
		// With too few coins it plays the error sound and shows a dialog whose confirm button
		// opens the coin panel; nothing is charged.
		if (Database.Instance().player.GetCoins() < feedCoins)
		{
			instance.PlaySFX(instance.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(((CoinPanel)MenuSystem.Instance().coinPanel).ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		}
		else
		{
			// Coins are deducted before the food is slotted; with feedCoins 100 the balance drops
			// by 100 and SpendCoins logs a count of 100.
			Database.Instance().AddCoins(-feedCoins);
			Stats.Analytics.LogEventCount("SpendCoins", feedCoins, new object[2]
			{
				"Item",
				"FeedCat"
			});
			// The extra analytics event is sent only when a DataAnalytics instance exists.
			if ((DataAnalytics.Instance() != null))
			{
				DataAnalytics analytics = DataAnalytics.Instance();
				Boo.Lang.Hash hash = new Boo.Lang.Hash();
				((Hashtable)hash).Add("Event", "FeedCat");
				((Hashtable)hash).Add("Cat", WeaponManager.Instance().weapons[(int)weapon].type.ToString());
				analytics.AddEvent((Hashtable)hash);
			}
			foodSlotMenu.SlotFood();
		}
	}

	public virtual void SetCat(WeaponType _weapon)
	{
		weapon = _weapon;
	}

	public override void SetBackFunc(Boo.Lang.ICallable _func)
	{
		backBtn.releaseFunc = _func;
	}

	/// <summary>
	/// Tells the player how many missions remain before feeding unlocks; with curMissionIndex 0 the
	/// tip is formatted with 2 - 0 = 2.
	/// </summary>
	public virtual void ShowFeedUnlock()
	{
		int curMissionIndex = MissionManager.Instance().curMissionIndex;
		int unlockMissionIndex = 2;
		string text = Language.Get("UnlockTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(text, unlockMissionIndex - curMissionIndex));
	}

	public override void ShowMenu()
	{
	}

	public virtual void SlideToCatsMenu()
	{
		((GameMenu)this).SlideTo((GameMenu)MenuSystem.Instance().catsMenu);
	}

	/// <summary>
	/// Asks for confirmation first; only the confirm callback starts the video through
	/// PlayVideoToUpgrade.
	/// </summary>
	public virtual void FreeUpgradeWithVideo()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdAskUpgrade", "Tip"), new CallableAction(PlayVideoToUpgrade));
	}

	public virtual void PlayVideoToUpgrade()
	{
		// Play receives four callbacks and the catUpgrade placement. The first and third are
		// empty, the second shows an OK message whose button runs FreeUpgrade, and the fourth
		// recomputes the free button's state.
		WatchVideoManager.Instance().Play(new CallableAction(() =>
		{
		}), new CallableAction(() => MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdCatUpgradeSuccess", "Tip"), new CallableAction(() => FreeUpgrade()))), new CallableAction(() =>
		{
		}), new CallableAction(() =>
		{
			// When the cat qualifies, the placement's FreeButtonStatus picks show, gray or hide;
			// otherwise the button is hidden.
			if (CanShowFreeButton())
			{
				if (WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catUpgrade) == FreeButtonStatus.show)
				{
					ShowFreeButton();
				}
				else if (WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catUpgrade) == FreeButtonStatus.gray)
				{
					GrayFreeButton();
				}
				else
				{
					HideFreeButton();
				}
			}
			else
			{
				HideFreeButton();
			}
		}), Placement.catUpgrade);
	}

	/// <summary>
	/// Makes the free button active and blue, leading back into the video-upgrade prompt.
	/// </summary>
	public virtual void ShowFreeButton()
	{
		Database instance = Database.Instance();
		freeUpgradeBtn.gameObject.SetActive(true);
		// Restores the video handler, since GrayFreeButton swaps it for NoVideo.
		freeUpgradeBtn.releaseFunc = new CallableAction(FreeUpgradeWithVideo);
		((exSpriteBorder)freeUpgradeBtn.GetComponent(typeof(exSpriteBorder))).SetBorder(instance.blueBorder.guiBorder, instance.blueBorder.atlas, instance.blueBorder.index);
	}

	public virtual void HideFreeButton()
	{
		freeUpgradeBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps the button visible but gray, with NoVideo as its action.
	/// </summary>
	public virtual void GrayFreeButton()
	{
		Database instance = Database.Instance();
		freeUpgradeBtn.gameObject.SetActive(true);
		freeUpgradeBtn.releaseFunc = new CallableAction(NoVideo);
		((exSpriteBorder)freeUpgradeBtn.GetComponent(typeof(exSpriteBorder))).SetBorder(instance.grayBorder.guiBorder, instance.grayBorder.atlas, instance.grayBorder.index);
	}

	public virtual void NoVideo()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdNoVideo", "Tip"));
	}

	/// <summary>
	/// The cat qualifies when the level-up costs only coins, at most videoGoldValue, or only fish,
	/// at most videoFishValue, and tutorials[1] is not 1. For example, coins 500 and fish 0 with
	/// videoGoldValue 1000 pass the coin branch. Coins 0 and fish 5 with videoFishValue 10 fail it,
	/// then pass the fish branch.
	/// </summary>
	public virtual bool CanShowFreeButton()
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		AudioManager instance = AudioManager.Instance();
		int coins = weaponManager.weapons[(int)weapon].GetLevelupCost().coins;
		int fish = weaponManager.weapons[(int)weapon].GetLevelupCost().fish;
		bool canShow = coins <= WatchVideoManager.Instance().videoGoldValue;
		if (canShow)
		{
			canShow = (coins > 0);
		}
		if (canShow)
		{
			canShow = (fish == 0);
		}
		// The fish branch is tried only after the coin branch fails; a cost of zero, or one that
		// needs both currencies, fails both branches.
		if (!canShow)
		{
			canShow = (fish <= WatchVideoManager.Instance().videoFishValue);
			if (canShow)
			{
				canShow = (fish > 0);
			}
			if (canShow)
			{
				canShow = (coins == 0);
			}
		}
		if (canShow)
		{
			canShow = (Database.Instance().tutorials[1] != 1);
		}
		return canShow;
	}

	/// <summary>
	/// Levels the cat without charging after a rewarded video. Otherwise it follows Upgrade's
	/// success path, without the DataAnalytics event.
	/// </summary>
	public virtual void FreeUpgrade()
	{
		Database instance = Database.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		AudioManager audioManager = AudioManager.Instance();
		int coins = weaponManager.weapons[(int)weapon].GetLevelupCost().coins;
		int fish = weaponManager.weapons[(int)weapon].GetLevelupCost().fish;
		MessageManager messageManager = MessageManager.Instance();
		Stats.Analytics.LogEvent("UpgradeCat", new object[4]
		{
			"Cat",
			weaponManager.weapons[(int)weapon].type,
			"Level",
			weaponManager.weapons[(int)weapon].GetLevel()
		});
		// ShowCat adds 1 to the current level, so it must run before Levelup or the panel would
		// show one level too high.
		levelupPanel.ShowCat(weapon, 1);
		weaponManager.weapons[(int)weapon].Levelup();
		// The level is compared after levelling; with catMaxLevel 10, going from 9 to 10 plays
		// upgradeMaxClip.
		if (weaponManager.weapons[(int)weapon].GetLevel() == weaponManager.catMaxLevel)
		{
			audioManager.PlaySound(audioManager.upgradeMaxClip);
		}
		else
		{
			audioManager.PlaySound(audioManager.upgradeClip);
		}
		instance.Save();
		if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
		{
			TutorialManager.Instance().curTutorial.NextStage();
		}
		// The refresh shows the new level's next cost, or LV.MAX.
		UpdateText();
	}

	/// <summary>
	/// Checks coins first, then fish, and the first shortfall shows its own dialog with nothing
	/// spent. For example, a cost of 300 coins and 2 fish, with 500 coins and 1 fish held, reaches
	/// the fish dialog, whose confirm opens the fish panel.
	/// </summary>
	public virtual void Upgrade()
	{
		Database instance = Database.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		AudioManager audioManager = AudioManager.Instance();
		int coins = weaponManager.weapons[(int)weapon].GetLevelupCost().coins;
		int fish = weaponManager.weapons[(int)weapon].GetLevelupCost().fish;
		MessageManager messageManager = MessageManager.Instance();
		if (instance.player.GetCoins() < coins)
		{
			audioManager.PlaySound(audioManager.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), new CallableAction(((CoinPanel)MenuSystem.Instance().coinPanel).ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		}
		else if (instance.player.GetFish() < fish)
		{
			audioManager.PlaySound(audioManager.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(((FishPanel)MenuSystem.Instance().fishPanel).ShowMenu));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		}
		else
		{
			// Both analytics records take the level before Levelup runs.
			Stats.Analytics.LogEvent("UpgradeCat", new object[4]
			{
				"Cat",
				weaponManager.weapons[(int)weapon].type,
				"Level",
				weaponManager.weapons[(int)weapon].GetLevel()
			});
			if (DataAnalytics.Instance() != null)
			{
				DataAnalytics analytics = DataAnalytics.Instance();
				Boo.Lang.Hash hash = new Boo.Lang.Hash();
				((Hashtable)hash).Add("Event", "UpgradeCat");
				((Hashtable)hash).Add("Cat", weaponManager.weapons[(int)weapon].type.ToString());
				((Hashtable)hash).Add("Level", weaponManager.weapons[(int)weapon].GetLevel());
				analytics.AddEvent((Hashtable)hash);
			}
			// Each currency is deducted and logged only when its cost is positive.
			if (coins > 0)
			{
				instance.AddCoins(-coins);
				Stats.Analytics.LogEventCount("SpendCoins", coins, new object[2]
				{
					"Item",
					"UpgradeCat"
				});
			}
			if (fish > 0)
			{
				instance.AddFish(-fish);
				Stats.Analytics.LogEventCount("SpendFish", fish, new object[2]
				{
					"Item",
					"UpgradeCat"
				});
			}
			// The same order as in FreeUpgrade applies: the panel reads the old level and adds 1
			// itself.
			levelupPanel.ShowCat(weapon, 1);
			weaponManager.weapons[(int)weapon].Levelup();
			if (weaponManager.weapons[(int)weapon].GetLevel() == weaponManager.catMaxLevel)
			{
				audioManager.PlaySound(audioManager.upgradeMaxClip);
			}
			else
			{
				audioManager.PlaySound(audioManager.upgradeClip);
			}
			instance.Save();
			if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
			{
				TutorialManager.Instance().curTutorial.NextStage();
			}
			UpdateText();
		}
	}

	/// <summary>
	/// Three-label dialog: the first button runs Upgrade, the second runs RequestUpgradeMax, and
	/// the third label gets no callback here.
	/// </summary>
	public virtual void ShowUpgrade()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("UpgradeCatTip", "Tip"), new CallableAction(Upgrade), new CallableAction(RequestUpgradeMax));
		MessageManager.Instance().SetChooseDisplay(Language.Get("UPGRADE", "Menu"), Language.Get("Upgrade to Max", "Menu"), Language.Get("RATE_LATER", "Menu"));
	}

	/// <summary>
	/// Builds a purchase request for maxing this cat. The product hash carries the cat index, the
	/// price as the string 6, and, as productid, a JSON-encoded map of four keys to product ID
	/// strings; RequestDeal then starts the purchase.
	/// </summary>
	public virtual void RequestUpgradeMax()
	{
		ShopIAPItem shopIAPItem = new ShopIAPItem();
		int catIndex = (int)weapon;
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		((Hashtable)hash).Add("cm", "CM_PRODUCT_ID");
		((Hashtable)hash).Add("unicom", "UNICOM_PRODUCT_ID");
		((Hashtable)hash).Add("telcom", "TELCOM_PRODUCT_ID");
		((Hashtable)hash).Add("telcomAlter", "TELCOM_ALTER_PRODUCT_ID");
		string productid_value = JSONHelper.JsonEncode(hash);
		shopIAPItem.SetProduct(new Boo.Lang.Hash
		{
			{
				"type",
				"iapupgradecats"
			},
			{
				"cat",
				catIndex
			},
			{
				"productname",
				"一键升满"
			},
			{
				"price",
				"6"
			},
			{
				"productid",
				productid_value
			}
		});
		shopIAPItem.RequestDeal();
	}

	/// <summary>
	/// The same dialog as ShowUpgrade with evolve wording; evolving runs the same Upgrade method.
	/// </summary>
	public virtual void EvolveCat()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("EvolveTip", "Tip"), new CallableAction(Upgrade), new CallableAction(RequestUpgradeMax));
		MessageManager.Instance().SetChooseDisplay(Language.Get("EVOLVE", "Menu"), Language.Get("Upgrade to Max", "Menu"), Language.Get("RATE_LATER", "Menu"));
	}

	/// <summary>
	/// Rebuilds the whole screen for the current cat: mood, description, tier highlight, level
	/// label, cost texts and the upgrade button's action.
	/// </summary>
	public virtual void UpdateText()
	{
		Database instance = Database.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		UpdateMood();
		catDescription.SetCat(weapon);
		// Highlights one of three borders by level: up to 2 lights borders[0], 3 to 6 lights
		// borders[1], and 7 and up lights borders[2]. For example, level 5 lights borders[1] and
		// dims the other two.
		if (weaponManager.weapons[(int)weapon].GetLevel() <= 2)
		{
			borders[0].color = new UnityEngine.Color(106f / 255f, 0.7294118f, 233f / 255f);
			borders[1].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
			borders[2].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
		}
		else if (weaponManager.weapons[(int)weapon].GetLevel() < 7)
		{
			borders[0].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
			borders[1].color = new UnityEngine.Color(106f / 255f, 0.7294118f, 233f / 255f);
			borders[2].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
		}
		else if (weaponManager.weapons[(int)weapon].GetLevel() >= 7)
		{
			borders[0].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
			borders[1].color = new UnityEngine.Color(80f / 255f, 100f / 255f, 130f / 255f);
			borders[2].color = new UnityEngine.Color(106f / 255f, 0.7294118f, 233f / 255f);
		}
		// At max level the cost texts, both effects and the upgrade border are hidden and the
		// button is disabled.
		if (weaponManager.weapons[(int)weapon].GetLevel() == weaponManager.catMaxLevel)
		{
			textLevel.text = "LV.MAX";
			textCoins.gameObject.SetActive(false);
			textFish.gameObject.SetActive(false);
			upgradeBtn.SetEnabled(false);
			upgradeFX.SetActive(false);
			evolveFX.SetActive(false);
			bUpgrade.SetBorder(instance.grayBorder.guiBorder, instance.grayBorder.atlas, instance.grayBorder.index);
			bUpgrade.gameObject.SetActive(false);
		}
		else
		{
			bUpgrade.gameObject.SetActive(true);
			// The label shows the level the upgrade leads to; a level-4 cat shows LV.5.
			textLevel.text = string.Format("LV.{0}", weaponManager.weapons[(int)weapon].GetLevel() + 1);
			// n0 adds group separators, so 12500 appears as 12,500 under an English culture.
			textCoins.text = weaponManager.weapons[(int)weapon].GetLevelupCost().coins.ToString("n0");
			textFish.text = weaponManager.weapons[(int)weapon].GetLevelupCost().fish.ToString();
			feedCoins = ConfigHelper.Instance().catConfig.feedCoins;
			tFeedCoins.text = feedCoins.ToString("n0");
			// Evolve-ready cats get the purple border, the evolve effect and EvolveCat; the others
			// get orange, the upgrade effect and ShowUpgrade.
			if (weaponManager.weapons[(int)weapon].GetEvolve())
			{
				tUpgrade.text = Language.Get("EVOLVE", "Menu");
				bUpgrade.SetBorder(instance.purpleBorder.guiBorder, instance.purpleBorder.atlas, instance.purpleBorder.index);
				bUpgrade.Commit();
				upgradeFX.SetActive(false);
				evolveFX.SetActive(true);
				upgradeBtn.releaseFunc = new CallableAction(EvolveCat);
			}
			else
			{
				tUpgrade.text = Language.Get("UPGRADE", "Menu");
				bUpgrade.SetBorder(instance.orangeBorder.guiBorder, instance.orangeBorder.atlas, instance.orangeBorder.index);
				bUpgrade.Commit();
				upgradeFX.SetActive(true);
				evolveFX.SetActive(false);
				upgradeBtn.releaseFunc = new CallableAction(ShowUpgrade);
			}
			// A zero coin cost shows fish only, a zero fish cost shows coins only, and the last
			// check overrides both to show the free text when both costs are zero.
			if (weaponManager.weapons[(int)weapon].GetLevelupCost().coins == 0)
			{
				textFree.gameObject.SetActive(false);
				textCoins.gameObject.SetActive(false);
				textFish.gameObject.SetActive(true);
			}
			if (weaponManager.weapons[(int)weapon].GetLevelupCost().fish == 0)
			{
				textFree.gameObject.SetActive(false);
				textCoins.gameObject.SetActive(true);
				textFish.gameObject.SetActive(false);
			}
			if (weaponManager.weapons[(int)weapon].GetLevelupCost().coins == 0 && weaponManager.weapons[(int)weapon].GetLevelupCost().fish == 0)
			{
				textCoins.gameObject.SetActive(false);
				textFish.gameObject.SetActive(false);
				textFree.gameObject.SetActive(true);
			}
			upgradeBtn.SetEnabled(true);
		}
	}

	/// <summary>
	/// Adds to the cat's mood, redraws the mood bar and face, and saves right away.
	/// </summary>
	public virtual void AddMoodPoint(float _point)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		weaponManager.weapons[(int)weapon].AddMoodPoint(_point);
		UpdateMood();
		Database.Instance().Save();
	}

	/// <summary>
	/// The mood bar always updates; the face is shown, with a frame picked by the cat's mood value,
	/// only when catsMoodOn is set.
	/// </summary>
	public virtual void UpdateMood()
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		moodPoint.SetValue(weaponManager.weapons[(int)weapon].moodPoint);
		face.animation.Play("catfacehappy");
		if (WeaponManager.Instance().catsMoodOn)
		{
			face.gameObject.SetActive(true);
			face.SetFrame("CatFace", WeaponManager.Instance().weapons[(int)weapon].mood);
		}
		else
		{
			face.gameObject.SetActive(false);
		}
	}
}
