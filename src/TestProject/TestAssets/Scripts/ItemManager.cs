/*
 * Manages the player's bag, the list at Database.Instance().player.itemsData, and picks random
 * catalog items. Adding and deleting match an entry by type, catType, foodType and shipID
 * together, while the string lookups match by itemID; a match changes that entry's num, and an
 * unmatched item is appended as the given instance itself. The random pickers draw an id from a
 * fixed list, fetch its ItemData from the database and can add the item to the bag through the
 * same path. Compare supplies the bag order used by SortItemsInBag.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemManager : MonoBehaviour
{

	[NonSerialized]
	static ItemManager instance;

	public ItemConfig itemConfig;

	public System.Collections.Generic.List<Item> itemsUsedInLevel;

	public ItemManager()
	{
	}

	/// <summary>
	/// Searches the scene only while nothing is cached, so the result is null if no ItemManager
	/// exists.
	/// </summary>
	public static ItemManager Instance()
	{
		if(instance == null)
		instance = FindObjectOfType(typeof(ItemManager)) as ItemManager;
		return instance;
	}

	/// <summary>
	///  直接クローンしたら miss reference するので、新しいにデータだけコピーする
	/// </summary>
	/// <returns>The item.</returns>
	public virtual Item cloneItem(Item o)
	{
		// Copies all thirteen fields of Item into a new instance, so later changes to either
		// object do not affect the other.
		Item item = new Item();
		item.name = o.name;
		item.itemID = o.itemID;
		item.type = o.type;
		item.catType = o.catType;
		item.foodType = o.foodType;
		item.shipID = o.shipID;
		item.num = o.num;
		item.redeemNum = o.redeemNum;
		item.coins = o.coins;
		item.fish = o.fish;
		item.desc = o.desc;
		item.drawInfo = o.drawInfo;
		item.isNew = o.isNew;
		return item;
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Returns the num of the first entry matching on the four keys, ignoring itemID, or 0 when
	/// none matches.
	/// </summary>
	public virtual int GetItemNumInBag(Item _item)
	{
		{
			int i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].type == _item.type && Database.Instance().player.itemsData[i].catType == _item.catType && Database.Instance().player.itemsData[i].foodType == _item.foodType && Database.Instance().player.itemsData[i].shipID == _item.shipID)
				{
					return Database.Instance().player.itemsData[i].num;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches by itemID alone and returns 0 for an id not in the bag.
	/// </summary>
	public virtual int GetItemNumInBag(string _id)
	{
		{
			int i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].itemID == _id)
				{
					return Database.Instance().player.itemsData[i].num;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Only the first entry with this id changes; an unknown id does nothing.
	/// </summary>
	public virtual void SetItemsNewState(string _id, bool _isNew)
	{
		{
			int i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].itemID == _id)
				{
					Database.Instance().player.itemsData[i].isNew = _isNew;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Adds exactly one to an existing matching entry.
	/// </summary>
	public virtual void AddItemToBag(Item _item)
	{
		bool exist = false;
		int i = 0;
		{
			i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].type == _item.type && Database.Instance().player.itemsData[i].catType == _item.catType && Database.Instance().player.itemsData[i].foodType == _item.foodType && Database.Instance().player.itemsData[i].shipID == _item.shipID)
				{
					Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num + 1;
					exist = true;
					break;
				}
			}
		}
		// When nothing matched, the loop left i equal to the old Count, which is the index Add
		// gives the new item; with 3 entries, i ends at 3 and the item lands at index 3.
		if(exist == false)
		{
			Database.Instance().player.itemsData.Add(_item);
			// The appended item's own num is raised by one from whatever it already held, and it
			// is flagged new.
			Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num + 1;
			Database.Instance().player.itemsData[i].isNew = true;
		}
	}

	/// <summary>
	/// Adds the item to bag.
	/// </summary>
	/// <param name="_item">Item( is id)</param>
	/// <param name="_num">Number to add</param>
	public virtual void AddItemToBag(Item _item, int _num)
	{
		// A zero grant is a no-op, so it neither creates an entry nor flags one new.
		if(_num == 0)
		return;
		bool exist = false;
		int i = 0;
		{
			i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].type == _item.type && Database.Instance().player.itemsData[i].catType == _item.catType && Database.Instance().player.itemsData[i].foodType == _item.foodType && Database.Instance().player.itemsData[i].shipID == _item.shipID)
				{
					Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num + _num;
					exist = true;
					break;
				}
			}
		}
		if(exist == false)
		{
			Database.Instance().player.itemsData.Add(_item);
			// Same index as in the single-item overload: i equals the pre-Add Count, so this is
			// the appended item, raised by _num.
			Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num + _num;
			Database.Instance().player.itemsData[i].isNew = true;
		}
	}

	public virtual void DeleteMultiItemsFromBag(Item _item, int number)
	{
		if(Database.Instance().player.itemsData == null)
		return;
		{
			int i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].type == _item.type && Database.Instance().player.itemsData[i].catType == _item.catType && Database.Instance().player.itemsData[i].foodType == _item.foodType && Database.Instance().player.itemsData[i].shipID == _item.shipID)
				{
					Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num - number;
					// The entry is removed once its count reaches zero or below; num 2 minus 5
					// gives −3 and removal.
					if(Database.Instance().player.itemsData[i].num <= 0)
					Database.Instance().player.itemsData.RemoveAt(i);
					break;
				}
			}
		}
		// The mission check runs whenever the bag list exists, even if no entry matched.
		DailyMissionManager.Instance().DailyMissionCheck_UseItem();
	}

	public virtual void DeleteItemFromBag(Item _item)
	{
		if(Database.Instance().player.itemsData == null)
		return;
		{
			int i = 0;
			for(; i < Database.Instance().player.itemsData.Count; i++)
			{
				if(Database.Instance().player.itemsData[i].type == _item.type && Database.Instance().player.itemsData[i].catType == _item.catType && Database.Instance().player.itemsData[i].foodType == _item.foodType && Database.Instance().player.itemsData[i].shipID == _item.shipID)
				{
					Database.Instance().player.itemsData[i].num = Database.Instance().player.itemsData[i].num - 1;
					// Removal happens only when the count lands exactly on zero.
					if(Database.Instance().player.itemsData[i].num == 0)
					Database.Instance().player.itemsData.RemoveAt(i);
					break;
				}
			}
		}
		DailyMissionManager.Instance().DailyMissionCheck_UseItem();
	}

	public virtual Item GetRadomItem(ItemType _itemType, bool addItemToBag)
	{
		Item itm = null;
		// Food, Blueprint and Fossil have their own pickers; every other ItemType, None included,
		// falls to GetNormalItem.
		switch(_itemType)
		{
			case ItemType.Food:
			{
				itm = GetFoodItem(addItemToBag);
				break;
			}
			case ItemType.Blueprint:
			{
				itm = GetBluePrintItem(addItemToBag);
				break;
			}
			case ItemType.Fossil:
			{
				itm = GetFossilItem(addItemToBag);
				break;
			}
			default:
			{
				itm = GetNormalItem(addItemToBag);
				break;
			}
		}
		return itm;
	}

	public virtual Item GetNormalItem(bool addItemToBag)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_0", "ITEM_1", "ITEM_2", "ITEM_3"};
		// Integer Random.Range excludes its maximum, so the index is 0 to 3 and covers all four
		// ids.
		int index = UnityEngine.Random.Range(0, 4);
		ItemData data = Database.Instance().GetItemData(idList[index]);
		// When the database has no data for the drawn id, the method returns null and the bag is
		// untouched.
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		{
			if(addItemToBag)
			Instance().AddItemToBag(data.item);
			return data.item;
		}
		return null;
	}

	public virtual Item GetFoodItem(bool addItemToBag)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_100", "ITEM_101", "ITEM_102"};
		int index = UnityEngine.Random.Range(0, 3);
		ItemData data = Database.Instance().GetItemData(idList[index]);
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		{
			if(addItemToBag)
			Instance().AddItemToBag(data.item);
			return data.item;
		}
		return null;
	}

	public virtual Item GetBluePrintItem(bool addItemToBag)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_200", "ITEM_201", "ITEM_202", "ITEM_203", "ITEM_204", "ITEM_205"};
		int index = UnityEngine.Random.Range(0, 6);
		ItemData data = Database.Instance().GetItemData(idList[index]);
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		{
			if(addItemToBag)
			Instance().AddItemToBag(data.item);
			return data.item;
		}
		return null;
	}

	public virtual Item GetFossilItem(bool addItemToBag)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314"};
		// The index runs 0 to 11, so only the first twelve ids, ITEM_300 to ITEM_311, can be
		// drawn.
		int index = UnityEngine.Random.Range(0, 12);
		ItemData data = Database.Instance().GetItemData(idList[index]);
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		{
			if(addItemToBag)
			Instance().AddItemToBag(data.item);
			return data.item;
		}
		return null;
	}

	/// <summary>
	/// Scans all fifteen fossil ids and returns the catalog Item of the first whose catType
	/// matches, or null.
	/// </summary>
	public virtual Item GetItemInfoFromCatType(WeaponType _type)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314"};
		{
			int i = 0;
			for(; i < ((idList.Length)); i++)
			{
				ItemData data = Database.Instance().GetItemData(idList[i]);
				if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false && 
					data.item.catType == _type)
				return data.item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the bag count of the first fossil matching the type, looked up by its itemID; 0 when
	/// no fossil matches or the bag lacks it.
	/// </summary>
	public virtual int GetFossilNumFromCatType(WeaponType _type)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314"};
		{
			int i = 0;
			for(; i < ((idList.Length)); i++)
			{
				ItemData data = Database.Instance().GetItemData(idList[i]);
				if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false && 
					data.item.catType == _type)
				return GetItemNumInBag(data.item.itemID);
			}
		}
		return 0;
	}

	/// <summary>
	/// Reads redeemNum from the catalog entry, not from the bag.
	/// </summary>
	public virtual int GetFossilRedeemNumFromCatType(WeaponType _type)
	{
		string[] idList = null;
		idList = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314"};
		{
			int i = 0;
			for(; i < ((idList.Length)); i++)
			{
				ItemData data = Database.Instance().GetItemData(idList[i]);
				if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false && 
					data.item.catType == _type)
				return data.item.redeemNum;
			}
		}
		return 0;
	}

	public virtual void SortItemsInBag()
	{
		// List.Sort is not stable, so items Compare ranks equal may change their relative order.
		Database.Instance().player.itemsData.Sort(new System.Comparison<Item>(this.Compare));
	}

	public virtual string GetItemDescription(string _itemID)
	{
		ItemData data = Database.Instance().GetItemData(_itemID);
		// The text key is the id plus "_Desc" in the "Item" table; for fossils the redeemNum is
		// put into the text's {0}. An unknown id gives "...".
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		return ((data.item.type == ItemType.Fossil) ? string.Format(Language.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition(_itemID, "_Desc"), "Item"), data.item.redeemNum) : Language.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition(_itemID, "_Desc"), "Item"));
		return "...";
	}

	public virtual string GetItemDrawInfo(string _itemID)
	{
		ItemData data = Database.Instance().GetItemData(_itemID);
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data, null) == false)
		return string.Format(Language.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition(_itemID, "_Draw"), "Item"));
		return "...";
	}

	/// <summary>
	/// Orders types as Shield, Cannon, Boost, Armor, Food, Blueprint, Fossil; within Food, Small
	/// then Medium then the rest; Blueprints by shipID ascending; Fossils by catType value
	/// ascending. Example: Blueprints with shipID 2 and 5 return −1, so ship 2 comes first.
	/// </summary>
	public virtual int Compare(Item _item1, Item _item2)
	{
		if(_item1.type == ItemType.Shield)
		{
			// A Shield against another Shield falls through to the final return 0.
			if(_item2.type != ItemType.Shield)
			{
				return -1;
			}
		}
		else
		if(_item1.type == ItemType.Cannon)
		{
			if(_item2.type == ItemType.Shield)
			return 1;
			return (_item2.type == ItemType.Cannon) ? 0 : -1;
		}
		else
		if(_item1.type == ItemType.Boost)
		{
			if(_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon)
			{
				return 1;
			}
			else
			{
				return (_item2.type == ItemType.Boost) ? 0 : -1;
			}
		}
		else
		if(_item1.type == ItemType.Armor)
		{
			if(_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost)
			{
				return 1;
			}
			else
			{
				return (_item2.type == ItemType.Armor) ? 0 : -1;
			}
		}
		else
		if(_item1.type == ItemType.Food)
		{
			if(_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost || _item2.type == ItemType.Armor)
			{
				return 1;
			}
			else
			if(_item2.type == ItemType.Food)
			{
				// Small precedes every other food type; Medium follows Small; two other food types
				// return 0 only when they are the same type, otherwise 1.
				if(_item1.foodType == FoodType.Small)
				{
					return (_item2.foodType == FoodType.Small) ? 0 : -1;
				}
				else
				if(_item1.foodType == FoodType.Medium)
				{
					if(_item2.foodType == FoodType.Small)
					return 1;
					return (_item2.foodType == FoodType.Medium) ? 0 : -1;
				}
				return (_item2.foodType == _item1.foodType) ? 0 : 1;
			}
			else
			return -1;
		}
		else
		if(_item1.type == ItemType.Blueprint)
		{
			if(_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost || _item2.type == ItemType.Armor || _item2.type == ItemType.Food)
			{
				return 1;
			}
			else
			if(_item2.type == ItemType.Blueprint)
			{
				if(_item1.shipID < _item2.shipID)
				{
					return -1;
				}
				else
				{
					return (_item1.shipID == _item2.shipID) ? 0 : 1;
				}
			}
			else
			return -1;
		}
		else
		if(_item1.type == ItemType.Fossil)
		{
			if(_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost || _item2.type == ItemType.Armor || _item2.type == ItemType.Food || _item2.type == ItemType.Blueprint)
			{
				return 1;
			}
			else
			if(_item2.type == ItemType.Fossil)
			{
				// Fossils are ordered by the integer value of their WeaponType.
				if((int)_item1.catType < (int)_item2.catType)
				{
					return -1;
				}
				else
				{
					return ((int)_item1.catType == (int)_item2.catType) ? 0 : 1;
				}
			}
		}
		// Reached by Shield against Shield, by a Fossil against a type outside the listed ones,
		// and whenever the first item's type is none of those handled above.
		return 0;
	}

	public virtual void Main()
	{
	}
}
