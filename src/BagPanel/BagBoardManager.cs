/*
 * Lays out the player's bag across two pages, with slots in rows of six, and handles flipping
 * between them. On Start and on each Show, InitItemsUI reloads the bag from the database, sorts it
 * through ItemManager and splits it by item type with InitBagLists. It then fills page one with
 * blueprints and the first fossils, and page two with the remaining fossils, then food, then other
 * items. The flip buttons move boardIndex between 0 and 1, rebind the shown board's redeem and
 * sell buttons, and keep the indicator dots in step. ResetUI refills the slots the same way but
 * keeps the page that is open.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class BagBoardManager : ScrollingList
{
	protected AudioManager am;
	/// <summary>
	/// Cached in Awake; InitItemsUI fetches it again before every rebuild.
	/// </summary>
	protected Database data;
	/// <summary>
	/// Reassigned from the database on every InitItemsUI, so it reflects the player's items at the
	/// time of the last rebuild.
	/// </summary>
	public List<Item> bag;//container containing all the items in bag
	public GameObject[] boards;//board list

	/// <summary>
	/// Page indicator dots: the current page is drawn at full alpha and the others at half alpha.
	/// </summary>
	public exSprite[] points;//points
	/// <summary>
	/// The flip methods keep this between 0 and 1; it also decides which board ResetUI leaves
	/// visible.
	/// </summary>
	public int boardIndex;//store current page index
	public exSpriteFont itemName;
	public exSpriteFont itemDesc;
	/// <summary>
	/// Body text posted by GetItemInfoInBag; Start sets it to empty.
	/// </summary>
	public string itemDrawInfo;
	public GameObject InfoObj;//pop up infomation window
	public CustomButton itemInfoBtn;
	public CustomButton flipLeftBtn;//button for flipping page
	public CustomButton flipRightBtn;//button for flipping page
	/// <summary>
	/// Set to 0 in Awake and again on each InitItemsUI.
	/// </summary>
	public int selectedSlotIndex;//current item index has been selected
	/// <summary>
	/// These four lists are rebuilt by InitBagLists, and each keeps the bag's order, which
	/// InitItemsUI sorts first.
	/// </summary>
	public List<Item> catFoodList;//food type item list
	public List<Item> itemList;//normal item list
	public List<Item> bluePrintList;//bluePrint Item list
	public List<Item> fossilList;//fossil item list		
	/// <summary>
	/// Runs before Start, so data and bag are set when Start builds the UI.
	/// </summary>
	public override void Awake()
	{
		boardIndex = 0;
		data = Database.Instance();
		bag = data.player.itemsData;
		am = AudioManager.Instance();
		selectedSlotIndex = 0;
	}
	public override void Start()
	{
		// The base Start clears the scrolling list's drag flag.
		base.Start();
		itemDrawInfo = string.Empty;
		boards[0].SetActive(true);

		flipLeftBtn.releaseFunc = new CallableAction(SwitchToFrontPage);//attach funciton - flip to front page
		flipRightBtn.releaseFunc = new CallableAction(SwitchToNextPage);//attach function - flip to next page
		itemInfoBtn.releaseFunc = new CallableAction(GetItemInfoInBag);//attach function - show item info
		// Builds the slots once at startup; Show rebuilds them each time the panel opens.
		InitItemsUI();		
	}
	/// <summary>
	/// The title comes from Language.Get with the keys Message and Menu, and the body is
	/// itemDrawInfo.
	/// </summary>
	public virtual void GetItemInfoInBag()//show item info board
	{
		MessageManager msg = MessageManager.Instance();
		msg.AddMessage(Language.Get("Message", "Menu"), itemDrawInfo);//show message board, empty comtent
	}
	/// <summary>
	/// Partitions bag by type: Fossil, Blueprint and Food each get their own list, and every other
	/// type falls into itemList. The lists are cleared first, so repeated calls do not duplicate
	/// entries.
	/// </summary>
	public virtual void InitBagLists()
	{
		catFoodList.Clear();
		itemList.Clear();
		bluePrintList.Clear();
		fossilList.Clear();
		for(int i = 0; i<bag.Count; i++)//for each item in bag data
		{
			if(bag[i].type == ItemType.Fossil)
				fossilList.Add(bag[i]);
			else if(bag[i].type == ItemType.Blueprint)
				bluePrintList.Add(bag[i]);
			else if(bag[i].type == ItemType.Food)
				catFoodList.Add(bag[i]);
			else
				itemList.Add(bag[i]);			
		}
	}
	/// <summary>
	/// Moves back one page only when the previous board is unlocked; on page 0, or with a locked
	/// previous board, nothing changes.
	/// </summary>
	public virtual void SwitchToFrontPage()//use for flipping page
	{
		if(boardIndex == 0)//could not flip to front
			return;
		// This is the board being flipped to.
		BagBoard nextBoard = boards[boardIndex - 1].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		if(nextBoard.isUnlock)
		{
			boards[boardIndex].SetActive(false);//hide current board
			boardIndex--;
			boards[boardIndex].SetActive(true);
			// The redeem and sell handlers are rebound on the board that becomes visible, and then
			// its frame is refreshed.
			nextBoard.redeemBtn.releaseFunc = new CallableAction(nextBoard.RedeemItem);
			nextBoard.sellBtn.releaseFunc = new CallableAction(nextBoard.SellItem);//attach coresponding functions
			nextBoard.UpdateFrame();
			ChangeSelectPoint(boardIndex);//change indicator corresponding to current board index
		}
	}
	/// <summary>
	/// Stops at index 1, so only two pages can be reached even if boards holds more.
	/// </summary>
	public virtual void SwitchToNextPage()//use for flipping page
	{
		if(boardIndex == 1)//no next page
			return;
		BagBoard nextBoard = boards[boardIndex+1].transform.GetComponent(typeof(BagBoard)) as BagBoard;
			
		if(nextBoard.isUnlock)//next page has been unlocked
		{
			boards[boardIndex].SetActive(false);//hide current board
			boardIndex++;
			boards[boardIndex].SetActive(true);
			nextBoard.redeemBtn.releaseFunc = new CallableAction(nextBoard.RedeemItem);
			nextBoard.sellBtn.releaseFunc = new CallableAction(nextBoard.SellItem);
			nextBoard.UpdateFrame();
			ChangeSelectPoint(boardIndex);
		}		
	}
	public override void Update()
	{
		base.Update();//update on swiper is function
	}
	/// <summary>
	/// Both boards are switched on so that each slot can be reset, and they are left on.
	/// BagPanel.ResetAllBagItemInfos wraps this call in ShowMenu and HideMenu.
	/// </summary>
	public virtual void ResetAllBagItemInfos()//reset all the item infos in current bag
	{
		boards[0].SetActive(true);
		boards[1].SetActive(true);
		BagBoard first = boards[0].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		BagBoard second = boards[1].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		// The loop length comes from the first board, so the second board needs at least as many
		// slots.
		for(int i=0; i<first.items.Length; i++)//for all slots in board
		{
			first.items[i].ResetItemInfo();
			second.items[i].ResetItemInfo();
		}
	}

	/// <summary>
	/// Full rebuild: refreshes the bag from the database, sorts and re-splits it, clears the boards
	/// and fills the unlocked ones. It then returns to page 0 with only the first board visible.
	/// </summary>
	public virtual void InitItemsUI()//init item user interface
	{
		data = Database.Instance();
		bag = data.player.itemsData;
		selectedSlotIndex = 0;
		// Sorting before InitBagLists fixes the order of items within each type list, and so
		// within the slots.
		ItemManager.Instance().SortItemsInBag();
		InitBagLists();
		boards[0].SetActive(true);
		boards[1].SetActive(true);
		itemName.text = string.Empty;
		itemDesc.text = string.Empty;
		BagBoard bagBoard1 = boards[0].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		BagBoard bagBoard2 = boards[1].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		
		// Both boards are unlocked on every rebuild, so after this the isUnlock checks below and
		// in the flip methods pass for these two boards.
		bagBoard1.isUnlock = true;//initial bag has two boards, two pages
		bagBoard2.isUnlock = true;
		// Covers every entry of boards, including any beyond the first two.
		for(int a = 0; a<boards.Length; a++)//for each board
		{
			BagBoard bagBoard = boards[a].transform.GetComponent(typeof(BagBoard)) as BagBoard;
			for(int i = 0; i<bagBoard.items.Length; i++)//each board has 12 items
			{
				bagBoard.items[i].ShowItem(false);//hide all items
				bagBoard.items[i].itemInfo.itemID = string.Empty;
			}
		}
		// Gives each slot on the first two boards a fresh Item before filling, replacing whatever
		// the previous fill cloned in. It uses the first board's slot count for both boards.
		for(int i = 0; i<bagBoard1.items.Length; i++)
		{
			bagBoard1.items[i].itemInfo = new Item();
			bagBoard2.items[i].itemInfo = new Item();
		}
		// Two indicator dots, with the first one lit to match page 0.
		SetPoint(2);//32x16 pixels point pictures, 2 points
		for(int a = 0; a<boards.Length; a++)
		{
			BagBoard bagBoard = boards[a].transform.GetComponent(typeof(BagBoard)) as BagBoard;
			if(bagBoard.isUnlock)
			{
				for(int i = 0; i<bagBoard.items.Length; i++)
				{
					ItemData ItemData = new ItemData();
					int numInBag = 0;					
					// Page 1: slots 0-5 show blueprints 0-5, and slots from 6 onward show fossils
					// starting at index 0, so fossil k sits in slot k+6.
					if(a==0)//for page 1 board
					{
						if(i>=0&&i<=5)//first line
						{
							// Slot i is filled when at least i+1 blueprints exist. For example, 3
							// blueprints fill slots 0-2, and slots 3-5 are reset and hidden.
							if(bluePrintList.Count != 0 && bluePrintList.Count >= i+1)
							{
								// The icon comes from the item's database entry. The slot keeps a
								// clone of the bag item, and the number shown is what ItemManager
								// reports for that item in the bag.
								ItemData = data.GetItemData(bluePrintList[i].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(bluePrintList[i]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
						else //second line
						{
							// Slot i holds fossil i-6; slot 6 shows fossil 0 when at least one
							// fossil exists.
							if(fossilList.Count != 0 && fossilList.Count >= (i-6)+1)
							{
								ItemData = data.GetItemData(fossilList[i-6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(fossilList[i-6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
								// The redeem marker shows once the bag count reaches the item's
								// redeemNum and the database does not report the item as owned.
								// For example, redeemNum 5 with 5 in the bag and not owned turns
								// it on.
								if(numInBag >= bagBoard.items[i].itemInfo.redeemNum&&!Database.Instance().ItemIsOwned(bagBoard.items[i].itemInfo.itemID))
									bagBoard.items[i].redeemFlag.SetActive(true);
								else
									bagBoard.items[i].redeemFlag.SetActive(false);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
					}
					else //page 2
					{
						// Page 2: slots 0-5 continue the fossils from index 6, and slots from 6
						// onward show food and then other items.
						if(i>=0&&i<=5)//first line
						{
							// With 8 fossils, 8-6 = 2 >= i+1 holds for i = 0 and 1, so slots 0 and
							// 1 show fossils 6 and 7; page 1 already showed fossils 0-5.
							if(fossilList.Count != 0 && fossilList.Count-6>= (i+1)) 
							{
								ItemData = data.GetItemData(fossilList[i+6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(fossilList[i+6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
								if(numInBag >= bagBoard.items[i].itemInfo.redeemNum&&!Database.Instance().ItemIsOwned(bagBoard.items[i].itemInfo.itemID))
									bagBoard.items[i].redeemFlag.SetActive(true);
								else
									bagBoard.items[i].redeemFlag.SetActive(false);								
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
						else //second line
						{							
							// Food fills from slot 6, so food j sits in slot j+6. Slots with no
							// food are reset and hidden first.
							if(catFoodList.Count != 0 && catFoodList.Count>=(i-6+1))
							{
								ItemData = data.GetItemData(catFoodList[i-6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(catFoodList[i-6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
							// Other items start right after the last food slot. With 2 foods,
							// startOffset is 8: slots 6-7 show food, slot 8 shows itemList[0],
							// slot 9 shows itemList[1], and so on while items remain. The food
							// branch above has already reset and hidden those slots, so this
							// overwrites them.
							int startOffset = 6 + catFoodList.Count;
							if(itemList.Count != 0 && itemList.Count >= (i-startOffset+1) && i>=startOffset)
							{
								ItemData = data.GetItemData(itemList[i-startOffset].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(itemList[i-startOffset]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
						}
					}					
					// Runs for every slot, filled or not. Empty slots carry the reset Item from
					// ResetItemInfo, so their newFlag follows that item's isNew.
					if(bagBoard.items[i].itemInfo.isNew)
						bagBoard.items[i].newFlag.SetActive(true);
					else
						bagBoard.items[i].newFlag.SetActive(false);
				}
			}
		}
		// Only the first board's frame is refreshed, because page 0 is the one shown after a
		// rebuild; the flip methods refresh the other board when it is reached.
		bagBoard1.UpdateFrame();
		// The rebuild always ends on page 0 with the second board hidden, which matches dot 0
		// being lit by SetPoint(2).
		boardIndex = 0;
		boards[0].SetActive(true);
		boards[1].SetActive(false);		
	}
	/// <summary>
	/// Refills the slots like InitItemsUI, but without refetching or sorting the bag, resetting the
	/// selection or refreshing a frame. It leaves the current page open instead of jumping to page
	/// 0.
	/// </summary>
	public virtual void ResetUI()
	{
		InitBagLists();
		boards[0].SetActive(true);
		boards[1].SetActive(true);
		itemName.text = string.Empty;
		itemDesc.text = string.Empty;
		BagBoard bagBoard1 = boards[0].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		BagBoard bagBoard2 = boards[1].transform.GetComponent(typeof(BagBoard)) as BagBoard;
		bagBoard1.isUnlock = true;
		bagBoard2.isUnlock = true;
		for(int a = 0; a<boards.Length; a++)
		{
			BagBoard bagBoard = boards[a].transform.GetComponent(typeof(BagBoard)) as BagBoard;
			for(int i = 0; i<bagBoard.items.Length; i++)
			{
				bagBoard.items[i].ShowItem(false);
				// Each slot's Item is replaced here, and again in the loop below for the first two
				// boards.
				bagBoard.items[i].itemInfo = new Item();
			}
		}
		for(int i = 0; i<bagBoard1.items.Length; i++)
		{
			bagBoard1.items[i].itemInfo = new Item();
			bagBoard2.items[i].itemInfo = new Item();
		}
		SetPoint(2);
		for(int a = 0; a<boards.Length; a++)//bagboard instances
		{
			BagBoard bagBoard = boards[a].transform.GetComponent(typeof(BagBoard)) as BagBoard;
			if(bagBoard.isUnlock)
			{
				for(int i = 0; i<bagBoard.items.Length; i++)//item on each bagBoard
				{
					int numInBag = 0;
					ItemData ItemData = new ItemData();
					if(a==0)//bagboard1
					{
						if(i>=0&&i<=5)//first line
						{
							if(bluePrintList.Count != 0 && bluePrintList.Count >= i+1)
							{
								ItemData = data.GetItemData(bluePrintList[i].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(bluePrintList[i]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
						else//second line
						{
							if(fossilList.Count != 0 && fossilList.Count >= (i-6)+1)
							{
								ItemData = data.GetItemData(fossilList[i-6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(fossilList[i-6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
								if(numInBag >= bagBoard.items[i].itemInfo.redeemNum&&!Database.Instance().ItemIsOwned(bagBoard.items[i].itemInfo.itemID))
									bagBoard.items[i].redeemFlag.SetActive(true);
								else
									bagBoard.items[i].redeemFlag.SetActive(false);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
					}
					else //bag board 2
					{
						if(i>=0&&i<=5)//first line
						{
							if(fossilList.Count != 0 && fossilList.Count-6>= (i+1)) 
							{
								ItemData = data.GetItemData(fossilList[i+6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(fossilList[i+6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
								if(numInBag >= bagBoard.items[i].itemInfo.redeemNum&&!Database.Instance().ItemIsOwned(bagBoard.items[i].itemInfo.itemID))
									bagBoard.items[i].redeemFlag.SetActive(true);
								else
									bagBoard.items[i].redeemFlag.SetActive(false);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
						}						
						else //second line
						{
							if(catFoodList.Count != 0 && catFoodList.Count>=(i-6+1))
							{
								ItemData = data.GetItemData(catFoodList[i-6].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(catFoodList[i-6]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
							else
							{
								bagBoard.items[i].ResetItemInfo();
								bagBoard.items[i].ShowItem(false);
							}
							int startOffset = 6 + catFoodList.Count;
							if(itemList.Count != 0 && itemList.Count >= (i-startOffset+1) && i>=startOffset)
							{
								ItemData = data.GetItemData(itemList[i-startOffset].itemID);
								bagBoard.items[i].icon.SetSprite(ItemData.graphics.atlas, ItemData.graphics.index, true);
								bagBoard.items[i].itemInfo = ItemManager.Instance().cloneItem(itemList[i-startOffset]);
								numInBag = ItemManager.Instance().GetItemNumInBag(bagBoard.items[i].itemInfo);
								bagBoard.items[i].tNum.text = numInBag.ToString();
								bagBoard.items[i].ShowItem(true);
							}
						}
					}					
					if(bagBoard.items[i].itemInfo.isNew)
						bagBoard.items[i].newFlag.SetActive(true);
					else
						bagBoard.items[i].newFlag.SetActive(false);
				}
			}
			// Inside the board loop: once each board is filled, only the board at boardIndex stays
			// active.
			if(a != boardIndex)
				boards[a].SetActive(false);
			else
				boards[a].SetActive(true);
		}
	}
	/// <summary>
	/// Lights the dot at index with alpha 1 and dims the rest to 0.5, keeping their other color
	/// channels. An index outside points leaves every dot dimmed.
	/// </summary>
	public virtual void ChangeSelectPoint(int index)
	{
		for(int i=0; i<points.Length; i++)
		{
			Color pointColor = points[i].color;
			if(i==index)
				pointColor.a = 1;
			else
				pointColor.a = 0.5f;
			points[i].color = pointColor;
		}
	}
	/// <summary>
	/// Places dots on a row at y -193, spaced 36 units apart: one dot sits at x 0, and two sit at
	/// -18 and 18. For three and four, points 0 and 1 take the left end of the row (-36 and 0, or
	/// -54 and -18). Point 0 is lit and, from two upward, point 1 is dimmed; any other number
	/// changes nothing.
	/// </summary>
	public virtual void SetPoint(int _number)
    {
        Color pointColor;
        if (_number == 1)//only 1 indicator
        {
            points[0].gameObject.SetActive(true);
            points[1].gameObject.SetActive(false);
            pointColor = points[0].color;
            pointColor.a = 1;
            points[0].color = pointColor;
            points[0].transform.localPosition = new Vector3(0, -193, -1);
        }
        if (_number == 2)//two indicators
        {
            points[0].gameObject.SetActive(true);
            points[1].gameObject.SetActive(true);
            pointColor = points[0].color;
            pointColor.a = 1;
            points[0].color = pointColor;
            points[0].transform.localPosition = new Vector3(-18, -193, -1);
            pointColor = points[1].color;
            pointColor.a = 0.5f;
            points[1].color = pointColor;
            points[1].transform.localPosition = new Vector3(18, -193, -1);
        }
        if (_number == 3)//three indicators 
        {
        	points[0].gameObject.SetActive(true);
        	points[1].gameObject.SetActive(true);
        	pointColor = points[0].color;
        	pointColor.a = 1;
        	points[0].color = pointColor;
            points[0].transform.localPosition = new Vector3(-36, -193, -1);
            pointColor = points[1].color;
            pointColor.a = 0.5f;
            points[1].color = pointColor;
            points[1].transform.localPosition = new Vector3(0, -193, -1);
        }
        if (_number == 4)//four indicators
        {
        	points[0].gameObject.SetActive(true);
        	points[1].gameObject.SetActive(true);
        	pointColor = points[0].color;
        	pointColor.a = 1;
        	points[0].color = pointColor;
            points[0].transform.localPosition = new Vector3(-54, -193, -1);
            pointColor = points[1].color;
            pointColor.a = 0.5f;
            points[1].color = pointColor;
            points[1].transform.localPosition = new Vector3(-18, -193, -1);
        }
    }
    /// <summary>
    /// Rebuilds the bag UI from current data each time the panel is shown.
    /// </summary>
    public virtual void Show()//draw bag ui
    {
        InitItemsUI();
    }
    /// <summary>
    /// Adds one of each database item from the last entry down to index 1, then one of each from
    /// index 0 upward. Entry 0 is added once and every other entry twice, so 5 entries make 9
    /// calls; each inner loop runs once.
    /// </summary>
    public virtual void Test()//add all items to first page and second page, for test
    {
        for(int j=data.itemInfos.Length-1; j>0; j--)
        {
            for(int i = 0; i<1; i++)
                ItemManager.Instance().AddItemToBag(data.itemInfos[j].item);
        }
        for(int j=0; j<data.itemInfos.Length; j++)
        {
             for(int i = 0; i<1; i++)
                ItemManager.Instance().AddItemToBag(data.itemInfos[j].item);
        }
    }

}
