/*
 * Tracks which of seven presents the player has claimed, stored as bits in the saved player
 * presentInfo integer, and grants each present's rewards. LoadPresentInfo unpacks that integer
 * into presentGot, and SavePresentInfo packs it back and saves the database. The query methods
 * reload before reading, but PresentGot reads presentGot directly, so a load must come first.
 * GetPresent sends index 0 straight to PresentGot and any other index to the shop's special-pack
 * purchase. The cat presents open an OK message whose callback starts a three-draw cat roll
 * through the menu's slot panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PresentManager : MonoBehaviour
{
	[NonSerialized]
	private static PresentManager instance;

	public string[] presentText;

	public bool PopUpAtStart;

	public bool PopUpInLevel;

	public bool ShowInResult;

	[HideInInspector]
	public int MAX_PRESENT_NUM;

	[HideInInspector]
	public int FREE_PRESENT_INDEX;

	[HideInInspector]
	public int NEWBIE_PRESENT_INDEX;

	[HideInInspector]
	public int CAT_PRESENT_INDEX;

	[HideInInspector]
	public int SHIP_PRESENT_INDEX;

	[HideInInspector]
	public int DEFAULT_CAT_LEVEL;

	private bool[] presentGot;

	public static PresentManager Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(PresentManager)) as PresentManager;
		}
		return instance;
	}

	/// <summary>
	/// These hidden fields are assigned here rather than at declaration, so until Start runs they
	/// are all zero. Any earlier caller therefore sees MAX_PRESENT_NUM as 0.
	/// </summary>
	public virtual void Start()
	{
		MAX_PRESENT_NUM = 7;
		FREE_PRESENT_INDEX = 0;
		NEWBIE_PRESENT_INDEX = 1;
		CAT_PRESENT_INDEX = 2;
		SHIP_PRESENT_INDEX = 4;
		DEFAULT_CAT_LEVEL = 0;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Reloads from the database first, so the count reflects the saved state. For example,
	/// presentInfo 5 (bits 0 and 2) gives 2.
	/// </summary>
	public virtual int GetPresentGotNum()
	{
		bool got = true;
		int gotCount = default(int);
		gotCount = 0;
		int index = default(int);
		LoadPresentInfo();
		index = 0;
		while (index < MAX_PRESENT_NUM)
		{
			if (presentGot[index] == got)
			{
				gotCount++;
			}
			index++;
		}
		return gotCount;
	}

	/// <summary>
	/// Also reloads first. Together with GetPresentGotNum it always sums to MAX_PRESENT_NUM.
	/// </summary>
	public virtual int GetPresentNotGotNum()
	{
		int notGotCount = default(int);
		notGotCount = 0;
		int index = default(int);
		LoadPresentInfo();
		index = 0;
		while (index < MAX_PRESENT_NUM)
		{
			if (!presentGot[index])
			{
				notGotCount++;
			}
			index++;
		}
		return notGotCount;
	}

	/// <summary>
	/// Out-of-range indices are clamped, so -1 reads present 0 and 9 reads present 6.
	/// </summary>
	public virtual bool GetPresentGot(int _index)
	{
		LoadPresentInfo();
		int index = Mathf.Clamp(_index, 0, MAX_PRESENT_NUM - 1);
		return presentGot[index];
	}

	public virtual bool GetShipPresentGot()
	{
		return GetPresentGot(SHIP_PRESENT_INDEX);
	}

	public virtual bool GetCatPresentGot()
	{
		return GetPresentGot(CAT_PRESENT_INDEX);
	}

	/// <summary>
	/// Only the clamped index 0, the free present, is granted here without a purchase step.
	/// </summary>
	public virtual void GetPresent(int _index)
	{
		int index = Mathf.Clamp(_index, 0, MAX_PRESENT_NUM - 1);
		if (index == 0)
		{
			PresentGot(0);
		}
		else
		{
			ShopManager.Instance().BuySpecialPack(index);
		}
	}

	/// <summary>
	/// Rewards are granted and the flag is set only for an unclaimed present. Saving and refreshing
	/// both present menus happen on every call, including repeats.
	/// </summary>
	public virtual void PresentGot(int _index)
	{
		MenuSystem menuSys = MenuSystem.Instance();
		int index = Mathf.Clamp(_index, 0, MAX_PRESENT_NUM - 1);
		ItemManager instance = ItemManager.Instance();
		Database database = Database.Instance();
		// presentGot must already hold loaded data; this method does not call LoadPresentInfo
		// itself.
		if (!presentGot[index])
		{
			AudioManager.Instance().PlaySound(AudioManager.Instance().upgradeClip);
			switch (_index)
			{
			case 0:
				instance.AddItemToBag(database.GetItemData("ITEM_1").item, 5);
				instance.AddItemToBag(database.GetItemData("ITEM_0").item, 5);
				ShowPresentContent(_index);
				break;
			case 1:
				database.AddFish(50);
				database.AddCoins(50000);
				instance.AddItemToBag(database.GetItemData("ITEM_2").item, 2);
				instance.AddItemToBag(database.GetItemData("ITEM_3").item, 2);
				instance.AddItemToBag(database.GetItemData("ITEM_0").item, 5);
				ShowPresentContent(_index);
				break;
			case 2:
				// The cat draws start only when the player confirms the message and its OK
				// callback runs GetThreeRandomCats.
				MessageManager.Instance().AddOKMessage("恭喜您！", "您获得了以下物品：\n" + presentText[_index], new CallableAction(GetThreeRandomCats));
				break;
			case 3:
				// Unlike present 2, this one also grants fish, coins and items immediately, before
				// the message is confirmed.
				MessageManager.Instance().AddOKMessage("恭喜您！", "您获得了以下物品：\n" + presentText[_index], new CallableAction(GetThreeRandomCats));
				database.AddFish(200);
				database.AddCoins(10000);
				instance.AddItemToBag(database.GetItemData("ITEM_1").item, 15);
				break;
			case 4:
				database.ShipUnlock(100001);
				database.AddFish(300);
				instance.AddItemToBag(database.GetItemData("ITEM_1").item, 30);
				instance.AddItemToBag(database.GetItemData("ITEM_0").item, 10);
				ShowPresentContent(_index);
				break;
			case 5:
				database.AddFish(500);
				instance.AddItemToBag(database.GetItemData("ITEM_1").item, 10);
				instance.AddItemToBag(database.GetItemData("ITEM_0").item, 10);
				ShowPresentContent(_index);
				break;
			case 6:
			{
				// Present 6 reports its reward through the localized purchase tip rather than
				// ShowPresentContent. It also replaces the fish panel's first shop button with its
				// grey button.
				database.AddFish(12);
				AudioManager audioManager = AudioManager.Instance();
				audioManager.PlaySound(audioManager.upgradeClip);
				string arg = Language.Get("BuySucessTip", "Tip");
				string fishName = Language.Get("fish", "Menu");
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(arg, "12", fishName));
				MenuSystem.Instance().fishPanel.shopItemBtns[0].gameObject.SetActive(false);
				MenuSystem.Instance().fishPanel.greyBtn.gameObject.SetActive(true);
				break;
			}
			}
			presentGot[index] = true;
		}
		// During the GetGift tutorial stage, taking the free present advances the tutorial and
		// turns the menu to the newbie present's page.
		if (index == 0 && TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
		{
			Stats.Analytics.LogEvent("TapPresentButtonInTutorial");
			TutorialManager.Instance().curTutorial.NextStage();
			menuSys.presentMenu.SetIndex(NEWBIE_PRESENT_INDEX);
		}
		SavePresentInfo();
		menuSys.presentMenu.RefreshMenu();
		menuSys.singlePresentMenu.AfterGetPresent();
	}

	/// <summary>
	/// Present i adds 2^i to the packed value. For example, presents 0, 1 and 4 claimed give 1 + 2
	/// + 16 = 19.
	/// </summary>
	public virtual void SavePresentInfo()
	{
		bool got = true;
		Database database = Database.Instance();
		int presentInfo = default(int);
		presentInfo = 0;
		int index = default(int);
		index = 0;
		while (index < MAX_PRESENT_NUM)
		{
			if (presentGot[index] == got)
			{
				presentInfo = (int)((float)presentInfo + Mathf.Pow(2, index));
			}
			index++;
		}
		database.player.presentInfo = presentInfo;
		database.Save();
	}

	/// <summary>
	/// Builds a fresh array each call and decodes from the highest bit down by subtracting powers
	/// of two. Decoding 19 sets index 4 (19 - 16 = 3), then index 1 (3 - 2 = 1), then index 0.
	/// </summary>
	public virtual void LoadPresentInfo()
	{
		Database database = Database.Instance();
		int presentInfo = default(int);
		presentInfo = 0;
		int index = default(int);
		presentGot = new bool[MAX_PRESENT_NUM];
		presentInfo = database.player.presentInfo;
		for (index = MAX_PRESENT_NUM - 1; index >= 0; index--)
		{
			if (!((float)presentInfo < Mathf.Pow(2, index)))
			{
				presentInfo = (int)((float)presentInfo - Mathf.Pow(2, index));
				presentGot[index] = true;
			}
		}
	}

	/// <summary>
	/// Sets up the slot panel for three draws, with GetRandomCat as its per-draw callback, then
	/// performs the first draw at once. Later draws happen only when the slot panel invokes
	/// showNewItemFunc.
	/// </summary>
	private void GetThreeRandomCats()
	{
		MenuSystem instance = MenuSystem.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		instance.slotPanel.isTenGacha = true;
		instance.slotPanel.times = 3;
		instance.slotPanel.showNewItemFunc = new CallableAction(GetRandomCat);
		GetRandomCat();
	}

	/// <summary>
	/// Collects cat types 0 to 14 whose state is not Bought and picks one uniformly. That cat is
	/// set to DEFAULT_CAT_LEVEL, marked Bought and new, selected in the cats menu, and the database
	/// is saved.
	/// </summary>
	private void GetRandomCat()
	{
		MenuSystem instance = MenuSystem.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		List<int> list = new List<int>();
		int num = default(int);
		num = 0;
		int catIndex = default(int);
		catIndex = 0;
		int randomIndex = default(int);
		randomIndex = 0;
		WeaponType type = default(WeaponType);
		catIndex = 0;
		while (catIndex < 15)
		{
			if (weaponManager.GetState((WeaponType)catIndex) != ItemState.Bought)
			{
				list.Add(catIndex);
			}
			catIndex++;
		}
		// When all fifteen are already owned, a random weapon is shown as owned and seven of its
		// matching bag items are added instead.
		if (list.Count == 0)
		{
			randomIndex = UnityEngine.Random.Range(0, weaponManager.weapons.Length);
			type = weaponManager.weapons[randomIndex].type;
			instance.slotPanel.ShowNewCat(type, isOwn: true);
			for (int i = 0; i < 7; i++)
			{
				ItemManager.Instance().AddItemToBag(ItemManager.Instance().GetItemInfoFromCatType(type));
			}
			Database.Instance().Save();
			return;
		}
		randomIndex = UnityEngine.Random.Range(0, list.Count);
		type = (WeaponType)list[randomIndex];
		instance.slotPanel.ShowNewCat(type, WeaponManager.Instance().GetState(type) == ItemState.Bought);
		WeaponManager.Instance().weapons[(int)type].SetLevel(DEFAULT_CAT_LEVEL);
		WeaponManager.Instance().weapons[(int)type].itemState = ItemState.Bought;
		WeaponManager.Instance().weapons[(int)type].newGet = 1;
		MenuSystem.Instance().catsMenu.SetCat(type);
		Database.Instance().Save();
		list.RemoveAt(randomIndex);
	}

	/// <summary>
	/// presentText needs an entry for every index shown here.
	/// </summary>
	private void ShowPresentContent(int _index)
	{
		MessageManager.Instance().AddMessage("恭喜您！", "您获得了以下物品：\n" + presentText[_index]);
	}

	/// <summary>
	/// The closure keeps _index, so whoever later calls the returned callable shows that present's
	/// text.
	/// </summary>
	private Boo.Lang.ICallable ShowPresentContentFunc(int _index)
	{
		return new CallableAction(delegate
		{
			ShowPresentContent(_index);
		});
	}
}
