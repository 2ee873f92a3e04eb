/*
 * Runs one page of the bag menu: a row of item slots plus a name label, a description label and
 * three action buttons (redeem, sell, switch). Picking a slot goes through UpdateBagBoard, which
 * stores its index in bagBoardManager.selectedSlotIndex. UpdateFrame, RedeemItem, SellItem and
 * SwitchPanel all read that stored index back. Redeem and sell change the bag contents through
 * ItemManager and Database, then call UpdateFrame so the labels and buttons match the new counts.
 */
using System;
using UnityEngine;

[Serializable]
public class BagBoard : MonoBehaviour
{
	/// <summary>
	/// Slot order matters: bagBoardManager.selectedSlotIndex is a position in this array.
	/// </summary>
	public BagItemSlot[] items;

	public exSpriteFont itemName;

	public exSpriteFont itemDesc;

	public bool isUnlock;

	public BagBoardManager bagBoardManager;

	public CustomButton sellBtn;

	public CustomButton redeemBtn;

	public CustomButton switchBtn;

	public exSpriteFont _titleText;

	public virtual void Start()
	{
		// The buttons call these methods on release, and each one acts on whichever slot index is
		// stored at that moment.
		redeemBtn.releaseFunc = new CallableAction(RedeemItem);
		sellBtn.releaseFunc = new CallableAction(SellItem);
		switchBtn.releaseFunc = new CallableAction(SwitchPanel);
		if (_titleText != null)
		{
			// Only the board whose GameObject is named "Board2" gets a localized title; other
			// boards keep their existing text.
			if (gameObject.name == "Board2")
			{
				_titleText.text = Language.Get("CAT_FOOD_AND_ITEM", "Menu");
			}
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Finds the clicked slot by reference, stores its index, fills the labels and picks which
	/// buttons to show. Every other slot loses its frame and selection. If itemSlot is not in
	/// items, no index is stored and no frame is shown.
	/// </summary>
	public virtual void UpdateBagBoard(BagItemSlot itemSlot)
	{
		// Hidden first, so the info object stays off when the slot is empty or when no slot
		// matches.
		bagBoardManager.InfoObj.SetActive(false);
		int i;
		for (i = 0; i < items.Length; i++)
		{
			if (items[i] == itemSlot)
			{
				bagBoardManager.selectedSlotIndex = i;
				items[i].ShowFrame(true);
				// An empty itemID marks an empty slot.
				if (items[i].itemInfo.itemID != string.Empty)
				{
					// Viewing an item clears its "new" mark both in ItemManager and on the slot's
					// flag.
					ItemManager.Instance().SetItemsNewState(items[i].itemInfo.itemID, false);
					items[i].newFlag.SetActive(false);
					itemName.text = Language.Get(items[i].itemInfo.itemID, "Item");
					itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
					// All buttons start hidden, so item types other than Fossil and Blueprint show
					// no action at all.
					redeemBtn.gameObject.SetActive(false);
					sellBtn.gameObject.SetActive(false);
					switchBtn.gameObject.SetActive(false);
					bagBoardManager.InfoObj.SetActive(true);
					bagBoardManager.itemDrawInfo = ItemManager.Instance().GetItemDrawInfo(items[i].itemInfo.itemID);
					// For an unowned fossil, redeem appears once the bag holds at least redeemNum
					// pieces; with redeemNum 3, three pieces show redeem and two show nothing. For
					// an owned fossil, sell appears only if at least one piece is in the bag and
					// the weapon at index catType is at max level.
					if (items[i].itemInfo.type == ItemType.Fossil)
					{
						if (!Database.Instance().ItemIsOwned(items[i].itemInfo.itemID))
						{
							if (ItemManager.Instance().GetItemNumInBag(items[i].itemInfo) >= items[i].itemInfo.redeemNum)
							{
								redeemBtn.gameObject.SetActive(true);
								sellBtn.gameObject.SetActive(false);
								itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
							}
							else
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(false);
								itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
							}
						}
						else if (ItemManager.Instance().GetItemNumInBag(items[i].itemInfo) > 0 && WeaponManager.Instance().weapons[(int)items[i].itemInfo.catType].IsMaxLevel())
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(true);
							itemDesc.text = Language.Get("CanSellItem", "Tip");
						}
						else
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(false);
						}
					}
					else if (items[i].itemInfo.type == ItemType.Blueprint)
					{
						// For a blueprint, the upgrade check runs before the max-level check. An
						// upgradable ship therefore shows only switch, because sell and redeem
						// stay hidden from the earlier reset.
						itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
						if (Database.Instance().ItemIsOwned(items[i].itemInfo.itemID))
						{
							if (Database.Instance().CanUpgradeShipWithBlueprint(items[i].itemInfo.itemID))
							{
								switchBtn.gameObject.SetActive(true);
							}
							else if (Database.Instance().ShipIsMaxLevel(items[i].itemInfo.shipID))
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(true);
								switchBtn.gameObject.SetActive(false);
							}
							else
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(false);
								switchBtn.gameObject.SetActive(false);
							}
						}
						else
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(false);
							switchBtn.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// Empty slot: clears both labels and hides every action.
					redeemBtn.gameObject.SetActive(false);
					sellBtn.gameObject.SetActive(false);
					switchBtn.gameObject.SetActive(false);
					bagBoardManager.InfoObj.SetActive(false);
					itemName.text = string.Empty;
					itemDesc.text = string.Empty;
				}
			}
			else
			{
				// isSelected is only cleared here; the matched slot's isSelected is never set by
				// this method.
				items[i].isSelected = false;
				items[i].ShowFrame(false);
			}
		}
	}

	/// <summary>
	/// Redraws the board from the stored selectedSlotIndex rather than from a slot reference, after
	/// bagBoardManager.ResetUI. Buttons follow the same rules as UpdateBagBoard. If the index is
	/// outside the array, no slot is framed and the labels are left alone.
	/// </summary>
	public virtual void UpdateFrame()
	{
		bagBoardManager.ResetUI();
		int i;
		for (i = 0; i < items.Length; i++)
		{
			if (i == bagBoardManager.selectedSlotIndex)
			{
				items[i].ShowFrame(true);
				if (items[i].itemInfo.itemID != string.Empty)
				{
					ItemManager.Instance().SetItemsNewState(items[i].itemInfo.itemID, false);
					items[i].newFlag.SetActive(false);
					itemName.text = Language.Get(items[i].itemInfo.itemID, "Item");
					itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
					bagBoardManager.InfoObj.SetActive(true);
					bagBoardManager.itemDrawInfo = ItemManager.Instance().GetItemDrawInfo(items[i].itemInfo.itemID);
					// Buttons are reset after the info object is shown, so the type checks below
					// start from all hidden.
					redeemBtn.gameObject.SetActive(false);
					sellBtn.gameObject.SetActive(false);
					switchBtn.gameObject.SetActive(false);
					if (items[i].itemInfo.type == ItemType.Fossil)
					{
						if (!Database.Instance().ItemIsOwned(items[i].itemInfo.itemID))
						{
							if (ItemManager.Instance().GetItemNumInBag(items[i].itemInfo) >= items[i].itemInfo.redeemNum)
							{
								redeemBtn.gameObject.SetActive(true);
								sellBtn.gameObject.SetActive(false);
								itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
							}
							else
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(false);
								itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
							}
						}
						else if (ItemManager.Instance().GetItemNumInBag(items[i].itemInfo) > 0 && WeaponManager.Instance().weapons[(int)items[i].itemInfo.catType].IsMaxLevel())
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(true);
							itemDesc.text = Language.Get("CanSellItem", "Tip");
						}
						else
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(false);
						}
					}
					else if (items[i].itemInfo.type == ItemType.Blueprint)
					{
						itemDesc.text = ItemManager.Instance().GetItemDescription(items[i].itemInfo.itemID);
						if (Database.Instance().ItemIsOwned(items[i].itemInfo.itemID))
						{
							if (Database.Instance().CanUpgradeShipWithBlueprint(items[i].itemInfo.itemID))
							{
								switchBtn.gameObject.SetActive(true);
							}
							else if (Database.Instance().ShipIsMaxLevel(items[i].itemInfo.shipID))
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(true);
								switchBtn.gameObject.SetActive(false);
							}
							else
							{
								redeemBtn.gameObject.SetActive(false);
								sellBtn.gameObject.SetActive(false);
								switchBtn.gameObject.SetActive(false);
							}
						}
						else
						{
							redeemBtn.gameObject.SetActive(false);
							sellBtn.gameObject.SetActive(false);
							switchBtn.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					redeemBtn.gameObject.SetActive(false);
					sellBtn.gameObject.SetActive(false);
					switchBtn.gameObject.SetActive(false);
					bagBoardManager.InfoObj.SetActive(false);
					itemName.text = string.Empty;
					itemDesc.text = string.Empty;
				}
			}
			else
			{
				items[i].isSelected = false;
				items[i].ShowFrame(false);
			}
		}
	}

	/// <summary>
	/// Acts on the selected slot. If the bag holds at least redeemNum pieces, it removes exactly
	/// that many and hides the slot's redeem marker. For a fossil it unlocks the cat at catType and
	/// posts a localized notice.
	/// </summary>
	public virtual void RedeemItem()
	{
		int i;
		for (i = 0; i < items.Length; i++)
		{
			if (i == bagBoardManager.selectedSlotIndex)
			{
				if (items[i].itemInfo.itemID != string.Empty)
				{
					if (ItemManager.Instance().GetItemNumInBag(items[i].itemInfo) >= items[i].itemInfo.redeemNum)
					{
						ItemManager.Instance().DeleteMultiItemsFromBag(items[i].itemInfo, items[i].itemInfo.redeemNum);
						items[i].redeemFlag.SetActive(false);
					}
					string messageType = string.Empty;
					string message = string.Empty;
					string name = string.Empty;
					if (items[i].itemInfo.type == ItemType.Fossil)
					{
						Database.Instance().CatUnlock(items[i].itemInfo.catType);
						messageType = Language.Get("UnlockCat", "Tip");
						// The cat's display name comes from the weapon's name plus "_Name", looked
						// up in the "Cats" table.
						name = Language.Get(WeaponManager.Instance().weapons[(int)items[i].itemInfo.catType].name + "_Name", "Cats");
						message = string.Format(Language.Get("UnlockCatSuccess", "Tip"), name);
					}
					MessageManager.Instance().AddMessage(messageType, message);
				}
			}
			else
			{
				items[i].isSelected = false;
				items[i].ShowFrame(false);
			}
		}
		// Redraws so the buttons reflect the reduced count and the new unlock.
		UpdateFrame();
	}

	/// <summary>
	/// Sells the whole stack of the selected item, not a single piece. The payout is itemCount
	/// times recycleCoin: four pieces at a recycleCoin of 50 give 200 coins. The notice shows the
	/// item name, the count and that total.
	/// </summary>
	public virtual void SellItem()
	{
		int i = 0;
		// These stay null unless a stack is actually sold, and that null pair is what gets posted.
		string messageType = null;
		string message = null;
		for (i = 0; i < items.Length; i++)
		{
			if (i == bagBoardManager.selectedSlotIndex)
			{
				if (items[i].itemInfo.itemID != string.Empty)
				{
					int itemCount = ItemManager.Instance().GetItemNumInBag(items[i].itemInfo);
					if (itemCount > 0)
					{
						// The stack is removed before coins are added. Both use the itemCount read
						// once above.
						ItemManager.Instance().DeleteMultiItemsFromBag(items[i].itemInfo, itemCount);
						messageType = string.Empty;
						message = string.Empty;
						// This local hides the itemName label field inside this block, so
						// assigning it here does not change the displayed name.
						string itemName = string.Empty;
						if (items[i].itemInfo.type == ItemType.Blueprint)
						{
							messageType = Language.Get("GetItem", "Tip");
							itemName = Language.Get(items[i].itemInfo.itemID, "Item");
							if (items[i].itemInfo.itemID == "ITEM_204" || items[i].itemInfo.itemID == "ITEM_205")
							{
								message = string.Format(Language.Get("SellItemsAndRewardFish", "Tip"), itemName, itemCount.ToString(), (itemCount * ConfigHelper.Instance().recycleCoin).ToString());
								Database.Instance().AddCoins(itemCount * ConfigHelper.Instance().recycleCoin);
							}
							else
							{
								message = string.Format(Language.Get("SellItemsAndRewardFish", "Tip"), itemName, itemCount.ToString(), (itemCount * ConfigHelper.Instance().recycleCoin).ToString());
								Database.Instance().AddCoins(itemCount * ConfigHelper.Instance().recycleCoin);
							}
						}
						else if (items[i].itemInfo.type == ItemType.Fossil)
						{
							messageType = Language.Get("GetItem", "Tip");
							itemName = Language.Get(items[i].itemInfo.itemID, "Item");
							message = string.Format(Language.Get("SellItemsAndRewardFish", "Tip"), itemName, itemCount.ToString(), (itemCount * ConfigHelper.Instance().recycleCoin).ToString());
							Database.Instance().AddCoins(itemCount * ConfigHelper.Instance().recycleCoin);
						}
					}
					MessageManager.Instance().AddMessage(messageType, message);
				}
			}
			else
			{
				items[i].isSelected = false;
				items[i].ShowFrame(false);
			}
		}
		// Redraws so the emptied stack's buttons and description update.
		UpdateFrame();
	}

	/// <summary>
	/// Only acts when the selected slot holds an item: it hides the bag panel and opens the ship
	/// upgrade menu for that item's ID.
	/// </summary>
	public virtual void SwitchPanel()
	{
		int i;
		for (i = 0; i < items.Length; i++)
		{
			if (i == bagBoardManager.selectedSlotIndex && items[i].itemInfo.itemID != string.Empty)
			{
				MenuSystem.Instance().bagPanel.HideMenu();
				MenuSystem.Instance().shipUpgradeMenu.ShowMenuWithItemID(items[i].itemInfo.itemID);
			}
		}
	}
}
