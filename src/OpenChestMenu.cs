/*
 * Runs the chest-opening screen in three stages. In stage 0 a big chest waits for its button, then
 * plays an animation for a fixed time. In stage 1 chests open one by one every quarter second,
 * page by page, driven by Update and each slot's animation callbacks. In stage 2 the player can
 * page, select a chest to read its contents, and go back to results. ShowMenu resets all state and
 * must run before the other steps. ChestUpdate redraws every slot from page, isOpened and
 * selectedChestIndex after any change.
 */
using UnityEngine;
using System;

[System.Serializable]
public class OpenChestMenu : MonoBehaviour {
	
	public ChestItemSlot[]	chestSlots;
	public CustomButton		openChestBtn;
	public CustomButton		backToMenuBtn;
	public CustomButton		leftBtn;
	public CustomButton		rightBtn;
	public UIPage			uiPage;
	
	public exSprite			coinSprite;
	public exSprite			fishSprite;
	public exSprite			chestSprite;
	
	public GameObject		bigChest;
	public GameObject		bigChestPtc;
	public GameObject		chestsMenu;
	public Animator			bigChestAnim;
	public exSpriteFont		descriptionTitle;
	public exSpriteFont		descriptionDetail;
	
	private int stage		= 0;	// 0: big chest, 1: open chest, 2: open chest finish
	private int page 		= 0;
	private int maxPage;
	/// <summary>
	/// 15 is only used by Start's loop; ShowMenu resets this to the real slot count, so at least 15
	/// slots must exist.
	/// </summary>
	private int slotLength 	= 15;
	private int chestsNum;
	/// <summary>
	/// Absolute index of the next chest to open across all pages.
	/// </summary>
	private int openIndex	= 0;
	
	private float timePassed	= 0;
	
	/// <summary>
	/// One flag per chest, by absolute index, read back with a bool cast in ChestUpdate.
	/// </summary>
	private UnityScript.Lang.Array isOpened		= new UnityScript.Lang.Array();
	/// <summary>
	/// -1 means no selection, and ChestUpdate then blanks the description.
	/// </summary>
	private int selectedChestIndex		= -1;
	
	private bool chestIsOpening	= false;
	private float OPEN_INTERVAL				= 0.25f;
	private float BIG_CHEST_ANIM_TIME 		= 3f;
/* ---------------------- Variables ------------------------ */
	
	public virtual void Start () {
        leftBtn.releaseFunc		= new CallableAction(LeftPage);
        rightBtn.releaseFunc	= new CallableAction(RightPage);
        openChestBtn.releaseFunc	= new CallableAction(ShowBigChestAnim);
        backToMenuBtn.releaseFunc	= new CallableAction(BackToMenu);
		
		for (int i = 0; i < slotLength; i++) {
			// Passing i into ChestSelectedFunc gives each button its own copy of the slot index,
			// not the shared loop variable.
			chestSlots[i].btn.releaseFunc = new CallableAction(ChestSelectedFunc(i));			
		}
	}
	
	public virtual void Update() {
		switch (stage) {
		case 0:	// show the big chest
			// wait for a while
			if (chestIsOpening) {
				timePassed += Time.deltaTime;
				if (timePassed > BIG_CHEST_ANIM_TIME) {
					timePassed = 0;
					chestIsOpening = false;
					OpenChests();
				}
			}
			break;
		case 1: // open chests  
			// wait for a while
			timePassed += Time.deltaTime;
			if (timePassed > OPEN_INTERVAL) {
				// play open anim
				// check whether should to next page
				if (openIndex/slotLength <= page && openIndex < chestsNum) {
					Debug.Log("playAnim" + openIndex);
					// The interval timer restarts only when an animation starts, so a waiting
					// chest starts at once after the page turns.
					timePassed = 0;
					// The slot is the chest's position within the page: index 18 on page 1 with 15
					// slots is slot 3.
					chestSlots[openIndex-slotLength*page].PlayAnim();
					chestSlots[openIndex-slotLength*page].afterOpenAnim = new CallableAction(AfterOpenAnimFunction(openIndex));
				    chestSlots[openIndex-slotLength*page].afterAnim		= new CallableAction(AfterAnimFunction(openIndex));
				    
					openIndex++;
				}
			}
			break;
		case 2:	// open chests finish  
			// nothing
			break;
		}
	}

	public virtual void ShowMenu() {
		timePassed 		= 0;
		openIndex 		= 0;

		stage			= 0;
		page			= 0;
		chestIsOpening	= false;
		
		selectedChestIndex = -1;
		
		slotLength 		= chestSlots.Length;
		chestsNum 		= ChestManager.Instance().GetLength();
		// Integer division plus one: 20 chests in 15 slots gives 2 pages, and 0 chests gives 1.
		maxPage 		= chestsNum / slotLength + 1;
		
		uiPage.Init(maxPage);
		uiPage.SetIndex(page);
		
		isOpened.Clear();
		for (int i  = 0; i < chestsNum; i++) {
			isOpened.Add(false);
		}
		
		// Slots stay unclickable until every chest has been opened.
		for (int i = 0; i < slotLength; i++) {
			chestSlots[i].SetButtonEnabled(false);
		}
		gameObject.SetActive(true);
		chestsMenu.SetActive(false);
		bigChest.SetActive(true);
		bigChestPtc.SetActive(false);
		
		backToMenuBtn.gameObject.SetActive(false);
		openChestBtn.gameObject.SetActive(true);
		leftBtn.gameObject.SetActive(false);
		rightBtn.gameObject.SetActive(false);
		ChestUpdate();
	}
	
	public virtual void ShowBigChestAnim() {
		openChestBtn.gameObject.SetActive(false);
		// Stage 0 moves on by the timer in Update, not by an event from this animation.
		bigChestAnim.SetTrigger("OpenChest");
		
		chestIsOpening = true;
	}
	
	public virtual void OpenChests() {
		Debug.Log("OpenChestMenu.OpenChests");
		
		stage = 1;
		page = 0;
		
		bigChest.SetActive(false);
		chestsMenu.SetActive(true);
		ChestUpdate();
		uiPage.SetIndex(page);
		
		ChestManager.Instance().OpenChests();
	}

	public virtual void OpenChestsFinish() {
		backToMenuBtn.gameObject.SetActive(true);
		// Paging buttons stay hidden until now, so the page is driven only by the opening
		// sequence.
		PageBtnUpdate();
		for (int i = 0; i < slotLength; i++) {
			chestSlots[i].SetButtonEnabled(true);
		}
		// Selecting slot 0 shows the description of the first chest on the page.
		selectedChestIndex = 0;
		ChestUpdate();
		// The back input now returns to the results screen.
		InputManager.Instance().ClearBackFunction();
        InputManager.Instance().AddBackFunction(new CallableAction(BackToMenu));
	}
	
	public virtual void BackToMenu() {
		selectedChestIndex = -1;
		for (int i = 0; i < slotLength; i++) {
			chestSlots[i].SetButtonEnabled(false);
		}
		MenuSystem.Instance().resultMenu.ShowResult();
		gameObject.SetActive(false);
		
	}
	
	public virtual void GotoBase() {
	}
	
	public virtual void LeftPage() {
		// Paging is ignored while chests are opening, since the sequence moves the page itself.
		if (stage != 1) {
			if (page > 0) {
				page--;
			}
			uiPage.SetIndex(page);
			PageBtnUpdate();
			selectedChestIndex = 0;
			ChestUpdate();
		}
	}
	
	public virtual void RightPage() {
		if (stage != 1) {
			// maxPage - 1 is the last page index.
			if (page < maxPage - 1) {
				page++;
			}
			uiPage.SetIndex(page);
			PageBtnUpdate();
			selectedChestIndex = 0;
			ChestUpdate();
		}
	}
	
	private void PageBtnUpdate() {
		// Left is hidden on the first page and right on the last.
		if (page == 0) {
			leftBtn.gameObject.SetActive(false);
		} else {
			leftBtn.gameObject.SetActive(true);
		}
		
		if (page == maxPage-1) {
			rightBtn.gameObject.SetActive(false);
		} else {
			rightBtn.gameObject.SetActive(true);
		}	
	}
/* ---------------------- OpenChests anim function ------------------------ */
	
	private Action AfterOpenAnimFunction(int _index) {
		return delegate { // open chest
						  Debug.Log("open" + _index);
			              // The chest counts as opened after its slot's open animation, so the
			              // redraw then shows its contents.
			              isOpened[_index] = true;
			              ChestUpdate();
				}; 
	}

	private Action AfterAnimFunction(int _index) {
		return delegate { // check is finish
						  Debug.Log("anim" + _index);
						  // The end of the last chest's animation moves to stage 2 and enables
						  // browsing.
						  if (_index == chestsNum-1) {
						  	stage=2;
						  	OpenChestsFinish();
						  } else {
							// The page turns when the next chest is on the next page: index 14
							// with 15 slots gives 15/15 = 1 > 0.
							if ((_index + 1) / slotLength > page) {
								page = page + 1;
							    ChestUpdate();
							    uiPage.SetIndex(page);
						    }
						  }
				};
	}
/* ---------------------- ChestsUpdate ------------------------ */
	
	private void ChestUpdate() {
		int i 				= 0;
		int index 			= 0;
		Chest c				= null;
		if (selectedChestIndex == -1) {
			descriptionTitle.text 	= string.Empty;
			descriptionDetail.text 	= string.Empty;
		}
		
		for (i = 0; i < slotLength; i++) {
			// Slots other than the selected one are unmarked. The description changes only when
			// the selected slot holds an opened chest with known contents, and otherwise keeps its
			// previous text unless nothing is selected.
			if (i != selectedChestIndex) {
				chestSlots[i].SetSelected(false);
			}
			// Page 1, slot 3 with 15 slots maps to chest 18.
			index	= slotLength * page + i;	// true index
			if (index < chestsNum) {
				c = ChestManager.Instance().GetChest(index);
				// Opened chests show their contents: coins and fish with a count, items with the
				// item's icon and no count. Unopened chests show the chest sprite.
				if ((bool)isOpened[index]) {	// opened
					ChestType ct	= c.GetChestType();
					if (ct == ChestType.Coin) {
						chestSlots[i].SetIconVisible(true);
						chestSlots[i].SetIcon(coinSprite);
						chestSlots[i].SetNumVisible(true);
						chestSlots[i].SetNum(c.GetNum());
						if (i == selectedChestIndex) {
							chestSlots[i].SetSelected(true);
							// Coin and fish titles are fixed strings with the count appended, not
							// localized lookups.
							descriptionTitle.text	= "金币 x" + c.GetNum();
							descriptionDetail.text	= "好多金灿灿的金币！>_<";
						}
					} else if (ct == ChestType.Fish) {
						chestSlots[i].SetIconVisible(true);
						chestSlots[i].SetIcon(fishSprite);
						chestSlots[i].SetNumVisible(true);
						chestSlots[i].SetNum(c.GetNum());
						if (i == selectedChestIndex) {
							chestSlots[i].SetSelected(true);
							descriptionTitle.text	= "鱼币 x" + c.GetNum();
							descriptionDetail.text	= "好多亮闪闪的鱼币！>_<";
						}
					} else if (ct == ChestType.Item) {
						chestSlots[i].SetIconVisible(true);
						ItemData item = Database.Instance().GetItemData(c.GetItemID());
						if (item != null) {
							chestSlots[i].SetIcon(item.graphics);
							if (i == selectedChestIndex) {
								chestSlots[i].SetSelected(true);
								descriptionTitle.text	= item.name;
								descriptionDetail.text	= item.item.desc;
							}
                        } else {
                            // With no item data the slot keeps its earlier icon and only an error
                            // is logged.
                            DebugMgr.LogError("no item");
						}
						chestSlots[i].SetNumVisible(false);
					}
				
				} else {	// not open yet	
					chestSlots[i].SetIconVisible(true);
					chestSlots[i].SetIcon(chestSprite);
					chestSlots[i].SetNumVisible(false);
				}
			} else {	// invalid button
				// Slots beyond the last chest show neither icon nor number.
				chestSlots[i].SetIconVisible(false);
				chestSlots[i].SetNumVisible(false);
			}
		}
	}
	
	private Action ChestSelectedFunc(int _index) {
		// Selecting an unopened or empty slot still sets the index but does not change the
		// description text.
		return delegate { selectedChestIndex = _index;
						  ChestUpdate();
				};
	}
	
}
