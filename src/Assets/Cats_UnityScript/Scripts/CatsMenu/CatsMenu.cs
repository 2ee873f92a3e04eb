/*
 * Drives the cat screen: it sorts the cat slots so that redeemable and owned cats come first,
 * picks a cat, and fills in its name, power texts, level, upgrade cost, mood face and a live
 * attack preview. The chosen cat is kept in the private weapon field, which the detail, feed and
 * upgrade code casts to int to index WeaponManager's weapons array. ShowMenu runs SortCatSlot
 * before it picks the cat, then calls ShowDetailMenu, which in turn runs UpdatePreviewAnimation
 * and UpdateText. Feeding goes SlotFood, then CheckHasFood, then ConfirmSlotFood; upgrades go
 * through Upgrade, or through FreeUpgrade after a rewarded video. Effects volume is muted while
 * the menu shows and restored in HideMenu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CatsMenu : GameMenu {
	public float interval=0.05f;
	public CustomButton backBtn;
	public CustomButton slotBtn;
	public CustomButton slotEmptyBtn;
	public CustomButton redeemBtn;
	public CatDetailMenu detailMenu;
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
	public exSprite foodIcon;
	public GameObject feedTextCoinsObj;
	public CustomButton freeUpgradeBtn;
	public FoodSlotMenu foodSlotMenu;
	
	/// <summary>
	/// Default feed price. SlotFood and UpdateText overwrite it from ConfigHelper's catConfig, and
	/// ConfirmSlotFood sets it to 0 during the feed tutorial.
	/// </summary>
	public int feedCoins=100;
	public CatLevelupPanel levelupPanel;
   
   public exSpriteFont tFeedCoins;
   public exSpriteFont tUpgrade;
   public exSpriteBorder bUpgrade;
	public exSpriteFont textFree;
	
	public exSpriteFont tDescription;
	public exSpriteFont tDescription1;
	
	public exSpriteBorder[] borders;
	
	public CatUpgradeMenu catUpgradeMenu;
	/// <summary>
	/// The selected cat. The detail, feed, mood and upgrade methods all read it, so it must be set
	/// before any of them runs.
	/// </summary>
	private WeaponType weapon;
	
	public GameObject evolveFX;
	public GameObject upgradeFX;
	
	public Transform tempParent;
	
	public CatMenuSlotList catMenuSlotList;
	public CatsMenuController catsMenuController;
	
	private WeaponManager wm;
	private PlayerController player;
	private CameraController cc;
	private AudioManager am;
	private Database data;
	
	private int stage;
	
	private MessageManager msm;
	
	/// <summary>
	/// Slots in display order. SortCatSlot rebuilds this array from catNormalIndexSlots, and Reset
	/// fills it from the child components.
	/// </summary>
	public CatUpgradeSlot[] catUpgradeSlots;
	/// <summary>
	/// The base slot order that SortCatSlot starts from each time, so one sort never feeds into the
	/// next.
	/// </summary>
	public CatUpgradeSlot[] catNormalIndexSlots;
	
	private int searchIndex;
	
	private float toggle;
	
	/// <summary>
	/// The preview instance from UpdatePreviewAnimation. It is destroyed before a new one is made,
	/// so only one exists at a time.
	/// </summary>
	public GameObject tempObj;
	
	//foodSlot
	public bool hasFood;
	public SelectFoodPanel selectFoodPanel;
	
	/// <summary>
	/// The effects volume saved in ShowMenu while the menu mutes it; HideMenu writes it back.
	/// </summary>
	private float sfxOrigVol;
	
	/// <summary>
	/// Caches the manager singletons and picks MachineGun as the default cat, so weapon holds a
	/// valid value before ShowMenu runs.
	/// </summary>
	public override void Awake(){
		wm = WeaponManager.Instance();
		player = PlayerController.Instance();
		am = AudioManager.Instance();
		cc = CameraController.Instance();
		data = Database.Instance();
		
		msm=MessageManager.Instance();
		
		this.SetCat(WeaponType.MachineGun);
	}
	
	/// <summary>
	/// Wires the button callbacks. The free-upgrade button starts hidden, and only the video flow's
	/// last callback in PlayVideoToUpgrade shows it or grays it.
	/// </summary>
	public override void Start(){			
		slotBtn.releaseFunc=new CallableAction(SlideToSlotMenu);
		backBtn.releaseFunc=new CallableAction(SlideToReadyMenu);
		slotEmptyBtn.releaseFunc=new CallableAction(ShowSlotUnlock);
		
		upgradeBtn.releaseFunc=new CallableAction(ShowUpgradeMenuA);
		
		feedBtn.releaseFunc=new CallableAction(SlotFood);
		feedEmptyBtn.releaseFunc=new CallableAction(ShowFeedUnlock);
		
	   freeUpgradeBtn.gameObject.SetActive(false);			
		freeUpgradeBtn.releaseFunc=new CallableAction(FreeUpgradeWithVideo);
	}
	
	/// <summary>
	/// Hands the current cat to the upgrade menu before showing it, so that menu acts on the same
	/// selection.
	/// </summary>
	public virtual void ShowUpgradeMenuA(){
		catUpgradeMenu.SetCat(weapon);
		catUpgradeMenu.ShowMenu();
	}
	
	/// <summary>
	/// Shows how many missions remain until slots unlock. The count comes from unlock mission 3
	/// minus the current mission index: at mission 1 the tip is formatted with 2.
	/// </summary>
	public virtual void ShowSlotUnlock(){
		int curMission=MissionManager.Instance().curMissionIndex;
		int unLockMission=3;
		string str1=Language.Get("UnlockTip1","Tip");
		
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
			string.Format(str1,unLockMission-curMission)
		);
	}
	
	/// <summary>
	/// Collects every CatUpgradeSlot under this object into catUpgradeSlots, in the order
	/// GetComponentsInChildren returns them.
	/// </summary>
	public virtual void Reset(){
		Object[] tempArray=this.gameObject.GetComponentsInChildren(typeof(CatUpgradeSlot));
		catUpgradeSlots=new CatUpgradeSlot[tempArray.Length];
		
		for(var i=0;i<catUpgradeSlots.Length;i++)
			catUpgradeSlots[i]=tempArray[i] as CatUpgradeSlot;
	}
	
	/// <summary>
	/// Order matters here. SortCatSlot must run before catUpgradeSlots[0] is read, because the
	/// front slot decides the default cat. The tutorial override comes after that, and curIndex and
	/// the slot list are set before ShowDetailMenu draws.
	/// </summary>
	public override void ShowMenu(){
		base.ShowMenu();
			
		// Clears the back handlers first so the back key returns only to the ready menu.
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(new CallableAction(SlideToReadyMenu));
		
		slotBtn.gameObject.SetActive(true);
		// Turns off the collider on the empty-slot button so it can't catch taps while the real
		// slot button is active.
		slotEmptyBtn.gameObject.collider.enabled=false;
		
		//Sort cat slot.
		SortCatSlot();
		
		// If the front cat after sorting is not owned (for example a redeemable one), it becomes
		// the selection. Otherwise the previous selection is kept.
		if(wm.weapons[(int)catUpgradeSlots[0].weapon].itemState!=ItemState.Bought)
			weapon=catUpgradeSlots[0].weapon;
		
		// During the upgrade, feed or slot tutorials the selection is forced to MachineGun.
		if(TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)
			||TutorialManager.Instance().InTutorial(TutorialStage.FeedCat)
			||TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
				weapon=WeaponType.MachineGun;
		
		catsMenuController.curIndex=GetCatIndex(weapon);
		
		//top cat and bottom cat slot
		catMenuSlotList.selectedCat=weapon;
		catsMenuController.UpdateList();
		
		ShowDetailMenu();
		
		// Saves the current effects volume before muting it, so HideMenu can restore it.
		sfxOrigVol=AudioManager.Instance().fxVol;
		AudioManager.Instance().fxVol=0;//mute
		ChangeFeedIcon();
	}
	
	/// <summary>
	/// Returns the display index of the first slot that holds the given cat. If no slot matches it
	/// returns 0, which falls back to the first slot.
	/// </summary>
	public virtual int GetCatIndex(WeaponType _weapon){
		var index=0;
		
		for(var i=0;i<catUpgradeSlots.Length;i++)
			if(catUpgradeSlots[i].weapon==_weapon){
				index=catUpgradeSlots[i].catIndex;
				break;
			}	
		
		return index;
	}
	
	/// <summary>
	/// Orders the slots in two passes. First it moves owned cats ahead of unowned ones while
	/// keeping their relative order. Then it moves each unowned cat that has enough fossils to
	/// redeem to index 0. Example: with B owned and U unowned, [U1,B1,U2,B2] becomes [B1,B2,U1,U2];
	/// if U1 and U2 are both redeemable, the result is [U2,U1,B1,B2].
	/// </summary>
	public virtual void SortCatSlot(){
		var i=0;
		
		// Works on a copy so the base order in catNormalIndexSlots stays unchanged.
		CatUpgradeSlot[] tempCatSlot=new CatUpgradeSlot[catNormalIndexSlots.Length];
		
		for(i=0;i<=catNormalIndexSlots.Length-1;i++)
			tempCatSlot[i]=catNormalIndexSlots[i];
			
		//Sort normal position.
		for(i=0;i<=tempCatSlot.Length-1;i++){
			if(wm.weapons[(int)tempCatSlot[i].weapon].itemState==ItemState.Bought){
				continue;
			}
		
			// For the unowned cat at i, each owned cat found later is rotated left to currentIndex
			// one swap at a time, and currentIndex then moves right. Trace from [U1,B1,U2,B2]: B1
			// moves to 0, giving [B1,U1,U2,B2]; then B2 moves to 1, giving [B1,B2,U1,U2].
			for(int j=i,currentIndex=i; j<tempCatSlot.Length-1; j++)
				if(wm.weapons[(int)tempCatSlot[j+1].weapon].itemState==ItemState.Bought){
					for(var k=0;k<=j-currentIndex;k++){
						var temp=tempCatSlot[j+1-k];
						tempCatSlot[j+1-k]=tempCatSlot[j-k];
						tempCatSlot[j-k]=temp;
					}
					currentIndex++;
				}
		}
		
		//Move redeemable cats to the front.
		for(i=0;i<=tempCatSlot.Length-1;i++)
			if(wm.weapons[(int)tempCatSlot[i].weapon].itemState!=ItemState.Bought){
				// A cat counts as redeemable when its fossil count is at least the redeem count.
				// Each such cat is moved to index 0 in turn, so the last redeemable cat found ends
				// up first.
				if(ItemManager.Instance().GetFossilNumFromCatType(tempCatSlot[i].weapon)
					>=ItemManager.Instance().GetFossilRedeemNumFromCatType(tempCatSlot[i].weapon)){
					//bring to the front
					for(var k=i;k>0;k--){
						var temp1=tempCatSlot[k-1];
						tempCatSlot[k-1]=tempCatSlot[k];
						tempCatSlot[k]=temp1;
					}
				}
			}
		
		// The sorted copy replaces catUpgradeSlots, so GetCatIndex and the ShowMenu check see the
		// new order.
		catUpgradeSlots=tempCatSlot;
		
		for(i=0;i<=catUpgradeSlots.Length-1;i++){
			// Slots are laid out 220 units apart starting at x -800: index 0 sits at -800 and
			// index 3 at -140. Each slot's catIndex is set to its new position.
			catUpgradeSlots[i].gameObject.transform.localPosition=new Vector3(-800+i*220,-180,-5);
			catUpgradeSlots[i].catIndex=i;
		}
		
		catMenuSlotList.catsInfoList=tempCatSlot;
	}
	
	/// <summary>
	/// Restores the effects volume that ShowMenu muted.
	/// </summary>
	public override void HideMenu(){
		base.HideMenu();
		
		AudioManager.Instance().fxVol=sfxOrigVol;//unmute
	}
	
	public virtual void SlideToReadyMenu(){
		SlideTo(MenuSystem.Instance().readyMenu);
	}
	
	/// <summary>
	/// Unlocks every slot and plays the max-upgrade clip once per slot.
	/// </summary>
	public virtual void UnlockAll(){
		for(var i=0;i<catUpgradeSlots.Length;i++){
			catUpgradeSlots[i].Unlock();
	               AudioManager.Instance().PlaySound(AudioManager.Instance().upgradeMaxClip);
		}
	}
	
	/// <summary>
	/// Unlocks only the first slot holding the given cat.
	/// </summary>
	public virtual void UnlockCat(WeaponType _weapon){
		for(var i=0;i<catUpgradeSlots.Length;i++)
			if(catUpgradeSlots[i].weapon==_weapon){
				catUpgradeSlots[i].Unlock();
				break;
			}
	}
	
	public virtual void SlideToCatsDetailMenu(){
		ShowDetailMenu();
	}
	
	/// <summary>
	/// If tutorials[2] is nonzero and the slot tutorial isn't running, only the unlock tip is shown
	/// (unlock mission 3, as in ShowSlotUnlock). Otherwise the menu slides to the slot menu.
	/// </summary>
	public virtual void SlideToSlotMenu(){
		MenuSystem ms=MenuSystem.Instance();
		
		if(Database.Instance().tutorials[2]!=0
			&&!TutorialManager.Instance().InTutorial(TutorialStage.SlotCat)){
			int curMission=MissionManager.Instance().curMissionIndex;
			int unLockMission=3;
			string str1=Language.Get("UnlockTip1","Tip");
			
			MessageManager.Instance().AddMessage(
				Language.Get("Message","Menu"),
				string.Format(str1,unLockMission-curMission)
			);
		}
		else{
			SlideTo(ms.catSlotMenu);
			// Points the slot menu's back button at this menu, so backing out returns here.
			ms.catSlotMenu.backBtn.releaseFunc = new CallableAction(ms.catSlotMenu.SlideToCatsMenu);
		}
	}
	
	//foodSlot
	public virtual void ChangeFeedIcon(){
		var food1="ITEM_100";
		var food2="ITEM_101";
		var food3="ITEM_102";
		
		var im=ItemManager.Instance();
		
		if(selectFoodPanel.selectIndex==0
			&&HasFood(food1))
			ShowFood(food1);
		else if(selectFoodPanel.selectIndex==1
			&&HasFood(food2))
			ShowFood(food2);
		else if(selectFoodPanel.selectIndex==2
			&&HasFood(food3))
			ShowFood(food3);
		else if(HasFood(food1))
			ShowFood(food1);
		else if(HasFood(food2))
			ShowFood(food2);
		else if(HasFood(food3))
			ShowFood(food3);
		else HideFood();
		
	}
	
	//foodSlot
	private bool HasFood(string _id){
		// True for any nonzero bag count.
		var im=ItemManager.Instance();
		return (im.GetItemNumInBag(_id)!=0);
	}
	
	//foodSlot
	private void ShowFood(string _id){
		// If the item has no data, nothing changes, so the previous icon or coin text stays
		// visible.
		var id1=Database.Instance().GetItemData(_id);
		
		if(id1!=null){
			feedTextCoinsObj.SetActive(false);
			foodIcon.SetSprite(id1.graphics.atlas,id1.graphics.index,true);
			foodIcon.gameObject.SetActive(true);
		}
	}
	
	//foodSlot
	private void HideFood(){
		feedTextCoinsObj.SetActive(true);
		foodIcon.gameObject.SetActive(false);
	}
	
	//foodSlot
	public virtual void SlotFood(){
		var wm=WeaponManager.Instance();
		
		// Refreshes the price from config before CheckHasFood and ConfirmSlotFood use it.
		feedCoins=ConfigHelper.Instance().catConfig.feedCoins;
   		
		//Tutorial
		CheckHasFood();
		if(!TutorialManager.Instance().InTutorial(TutorialStage.FeedCat)
		   &&hasFood){
				if(ItemManager.Instance().GetItemNumInBag("ITEM_100")>0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_101")==0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_102")==0){
					selectFoodPanel.selectIndex=0;
					ConfirmSlotFood();
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_100")==0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_101")>0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_102")==0){
					selectFoodPanel.selectIndex=1;
					ConfirmSlotFood();
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_100")==0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_101")==0
					&&ItemManager.Instance().GetItemNumInBag("ITEM_102")>0){
					selectFoodPanel.selectIndex=2;
					ConfirmSlotFood();
				}
				else selectFoodPanel.ShowMenu();
		}
		else ConfirmSlotFood();
	}
	
	//foodSlot
	public virtual void ConfirmSlotFood(){
		//tutorial
		if(TutorialManager.Instance().InTutorial(TutorialStage.FeedCat))
			feedCoins=0;
			
		// With food in the bag, the analytics event is logged and the food is slotted without
		// spending coins.
		if(hasFood){
			if(DataAnalytics.Instance()!=null){
				var eventData=new Hashtable();
				eventData.Add("Event","FeedCat");
				eventData.Add("Cat",WeaponManager.Instance().weapons[(int)weapon].type.ToString());
				DataAnalytics.Instance().AddEvent(eventData);
			}
			foodSlotMenu.SlotFood();
			DailyMissionManager.Instance().DailyMissionCheck_FeedCat();
		}
		else{   
		  		var am=AudioManager.Instance();
				
				// Not enough coins: an error sound plays and a message offers the coin panel as
				// the confirm action. Nothing is deducted.
				if(Database.Instance().player.GetCoins()<feedCoins){
		   		am.PlaySFX(am.errorClip);
					MessageManager.Instance().AddMessage(
						Language.Get("Message","Menu"),
						Language.Get("Insufficient coins.","Menu"),
						new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu)
					);
					MessageManager.Instance().SetYNDisplay(
						Language.Get("GET NOW","Menu"),
						Language.Get("I SEE","Menu")
					);
	  				}
				else{
					// Coins are deducted before the food is slotted.
					Database.Instance().AddCoins(-feedCoins);
					Stats.Analytics.LogEventCount("SpendCoins",feedCoins,"Item","FeedCat");
					if(DataAnalytics.Instance()!=null){
						var eventData=new Hashtable();
						eventData.Add("Event","FeedCat");
						eventData.Add("Cat",WeaponManager.Instance().weapons[(int)weapon].type.ToString());
						DataAnalytics.Instance().AddEvent(eventData);
					}
	   				foodSlotMenu.SlotFood();
				}
		}
	}
	
	public virtual void SetCat(WeaponType _weapon){
		weapon=_weapon;
	}
	
	/// <summary>
	/// Replaces the back button's release action with the given callable.
	/// </summary>
	public override void SetBackFunc(Boo.Lang.ICallable _func){
		backBtn.releaseFunc=_func;
	}
	
	/// <summary>
	/// Same tip as ShowSlotUnlock, but counted against mission 2: at mission 0 the tip is formatted
	/// with 2.
	/// </summary>
	public virtual void ShowFeedUnlock(){
		int curMission=MissionManager.Instance().curMissionIndex;
		int unLockMission=2;
		string str1=Language.Get("UnlockTip1","Tip");
		
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
			string.Format(str1,unLockMission-curMission)
		);
	}
	
	/// <summary>
	/// Builds the description texts from localization keys made of the cat's weapon name plus a
	/// suffix, wraps them, then refreshes the preview and the level texts and sets the feed and
	/// upgrade buttons.
	/// </summary>
	public virtual void ShowDetailMenu(){
		catMenuSlotList.ChangeSelectCat();
		
		var wm=WeaponManager.Instance();
		
		textName.text=Language.Get(wm.weapons[(int)weapon].name+"_Name","Cats");
		
		//power and combo power
		if(weapon==WeaponType.RichCat
			||weapon==WeaponType.RepairCat){
			tDescription1.text=Language.Get(wm.weapons[(int)weapon].name+"_Description_2","Cats");
			
			if(weapon==WeaponType.RichCat)//special case: power text takes the shot count
				tDescription.text=string.Format(Language.Get(wm.weapons[(int)weapon].name+"_Power","Cats"),GetShootCount(wm.weapons[(int)weapon].GetLevel()))
						+"\n"
						+Language.Get(wm.weapons[(int)weapon].name+"_Combo_Power","Cats");
			else 
				tDescription.text=Language.Get(wm.weapons[(int)weapon].name+"_Power","Cats")
						+"\n"
						+Language.Get(wm.weapons[(int)weapon].name+"_Combo_Power","Cats");
		}
		else {
			if(weapon==WeaponType.PandaCat)//special case
			{
				var go=wm.weapons[(int)weapon].prefab.GetComponent(typeof(PandaController)) as PandaController;
				// The PandaCat power string gets the prefab PandaController's target count for the
				// current level, filled in twice as two format arguments.
				tDescription.text=string.Format(Language.Get(wm.weapons[(int)weapon].name+"_Power","Cats"),go.GetTargetCount(wm.weapons[(int)weapon].GetLevel()),go.GetTargetCount(wm.weapons[(int)weapon].GetLevel()))
						+"\n"
						+Language.Get(wm.weapons[(int)weapon].name+"_Combo_Power","Cats");
			}
			else tDescription.text=Language.Get(wm.weapons[(int)weapon].name+"_Power","Cats")
						+"\n"
						+Language.Get(wm.weapons[(int)weapon].name+"_Combo_Power","Cats");
			
			tDescription1.text=Language.Get(wm.weapons[(int)weapon].name+"_Description","Cats");
		}
		
		//not own instruction
		if(wm.weapons[(int)weapon].itemState!=ItemState.Bought){
			tDescription.text=tDescription.text+("\n\n"+Language.Get(wm.weapons[(int)weapon].name+"_DrawInfo","Cats"));
			tDescription1.text=string.Empty;
		}
		
		// Each text's WrapText component is asked to wrap after its text is set.
		var go1=tDescription.GetComponent(typeof(WrapText)) as WrapText;
		go1.Wrap();
		
		var go2=tDescription1.GetComponent(typeof(WrapText)) as WrapText;
		go2.Wrap();
		
		//cat anim
		UpdatePreviewAnimation();
		
		//cat description
		UpdateText();
		
		//if has cat than show, else hide feed button
		if(Database.Instance().tutorials[4]==0
		||TutorialManager.Instance().InTutorial(TutorialStage.FeedCat)){
			if(wm.weapons[(int)weapon].itemState==ItemState.Bought){
				feedBtn.gameObject.SetActive(true);
				feedEmptyBtn.gameObject.collider.enabled=false;
				
				//feed and upgrade both active
				upgradeBtn.gameObject.SetActive(true);
			}				
			else {
				feedBtn.gameObject.SetActive(false);
				// For an unowned cat, the empty feed button's collider is enabled so a tap reaches
				// ShowFeedUnlock.
				feedEmptyBtn.gameObject.collider.enabled=true;
				
				//hide upgrade button instead of disable
				upgradeBtn.gameObject.SetActive(false);
			}				
		}
		else{
			feedBtn.gameObject.SetActive(false);
			feedEmptyBtn.gameObject.collider.enabled=false;
		}
	}
	
	
	
	/// <summary>
	/// Maps level to shot count: levels up to 2 give 2, levels 3 to 6 give 6, and 7 and above give
	/// 10.
	/// </summary>
	public virtual int GetShootCount(int _level){
		if(_level<=2) return 2;
		else if(_level<7) return 6;
		else return 10;
	}
	
	/// <summary>
	/// Sets hasFood by trying the selected food first and then falling back in a fixed order. For
	/// index 0 the order is ITEM_100, ITEM_101, ITEM_102; for index 1 it is ITEM_101, ITEM_100,
	/// ITEM_102; for index 2 it is ITEM_102, ITEM_100, ITEM_101. The first food with a positive
	/// count is used. If that item has no data, hasFood stays false and the later foods are not
	/// tried. A selectIndex outside 0 to 2 leaves hasFood false.
	/// </summary>
	public virtual void CheckHasFood(){
		hasFood=false;//initial value
		
		ItemData id=null;
		
		if(selectFoodPanel.selectIndex==0){
				if(ItemManager.Instance().GetItemNumInBag("ITEM_100")>0){
					
					id=Database.Instance().GetItemData("ITEM_100");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						// Moves the panel's selection border to the food that was actually found,
						// which can differ from the selectIndex that was requested.
						selectFoodPanel.SelectSmallFood();//show small select border
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_101")>0){
					
					id=Database.Instance().GetItemData("ITEM_101");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectNormalFood();
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_102")>0){
					
					id=Database.Instance().GetItemData("ITEM_102");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectLargeFood();
						
						hasFood=true;
					}
				}
		}
		else if(selectFoodPanel.selectIndex==1){
				if(ItemManager.Instance().GetItemNumInBag("ITEM_101")>0){
					
					id=Database.Instance().GetItemData("ITEM_101");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectNormalFood();
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_100")>0){
					
					id=Database.Instance().GetItemData("ITEM_100");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectSmallFood();
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_102")>0){
					
					id=Database.Instance().GetItemData("ITEM_102");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectLargeFood();
						
						hasFood=true;
					}
				}
		}
		else if(selectFoodPanel.selectIndex==2){//large select
				if(ItemManager.Instance().GetItemNumInBag("ITEM_102")>0){
					
					id=Database.Instance().GetItemData("ITEM_102");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectLargeFood();
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_100")>0){
					
					id=Database.Instance().GetItemData("ITEM_100");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectSmallFood();
						
						hasFood=true;
					}
				}
				else if(ItemManager.Instance().GetItemNumInBag("ITEM_101")>0){
					
					id=Database.Instance().GetItemData("ITEM_101");
					
					if(id!=null){
						feedTextCoinsObj.SetActive(false);
						foodIcon.SetSprite(id.graphics.atlas,id.graphics.index,true);
						foodIcon.gameObject.SetActive(true);
						
						selectFoodPanel.SelectNormalFood();
						
						hasFood=true;
					}
				}
		}
		
		//if false and show feed coins
		if(!hasFood){
			// With no food, the icon is hidden and the coin price is shown, so the feed button
			// shows the coin cost.
			foodIcon.gameObject.SetActive(false);
			feedTextCoinsObj.SetActive(true);
		}
	}
	
	//change the level of cat dynamically
	public virtual void UpdatePreviewAnimation(){
		if(tempObj!=null)
			Destroy(tempObj);
		
		var level=wm.weapons[(int)weapon].GetLevel();
		
		tempObj=Instantiate(wm.weapons[(int)weapon].GetAttakPreview()) as GameObject;
		
		tempObj.transform.parent=tempParent;
		// Placed under tempParent at scale 1.6, at local position (-580,-220,0).
		tempObj.transform.localScale=new Vector3(1.6f,1.6f,1);
		
		tempObj.transform.localPosition=new Vector3(-580,-220,0);
			
		//set level
		var controllers=tempObj.transform.GetComponentsInChildren(typeof(CatController));
		
		var cat=controllers[0] as CatController;
		cat.LevelUp(level);
		
		//not own, only black cat
		if(wm.weapons[(int)weapon].itemState!=ItemState.Bought){
			var i=0;
			var sprites=tempObj.transform.GetComponentsInChildren(typeof(exSprite),true);
			
			for(i=0;i<sprites.Length;i++){
				var sprite=sprites[i] as exSprite;
				sprite.color=new Color32(0,0,0,200);
			}
			
			var weapons=tempObj.transform.GetComponentsInChildren(typeof(WeaponController),true);
			
			for(i=0;i<weapons.Length;i++){
				var weapon1=weapons[i] as WeaponController;
				weapon1.enabled=false;
			}
			
			var cols=tempObj.transform.GetComponentsInChildren(typeof(Collider),true);
			
			for(i=0;i<cols.Length;i++){
				var col=cols[i] as Collider;
				col.enabled=false;
			}
				
			// For FireGun, the first ScreenCrash under the preview is deactivated as well.
			if(weapon==WeaponType.FireGun){
				var sc=tempObj.transform.GetComponentsInChildren(typeof(ScreenCrash),true);
				
				if(sc[0]!=null)
					sc[0].gameObject.SetActive(false);
			}
		}
	}
	
	public virtual void SlideToCatsMenu(){
		SlideTo(MenuSystem.Instance().catsMenu);
	}
	
	/// <summary>
	/// Asks for confirmation. Only the confirm action starts the video.
	/// </summary>
	public virtual void FreeUpgradeWithVideo(){
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
         	Language.Get("VideoAdAskUpgrade","Tip"), new CallableAction(PlayVideoToUpgrade)
		);
	}
	
	/// <summary>
	/// The second callback queues an OK message whose action runs FreeUpgrade. The fourth callback
	/// resets the free button to shown, grayed or hidden, based on CanShowFreeButton and the
	/// catUpgrade placement status.
	/// </summary>
	public virtual void PlayVideoToUpgrade(){
		WatchVideoManager.Instance().Play(
			delegate() {
				//start
			},
			delegate() {
				MessageManager.Instance().AddOKMessage(
					Language.Get("Message","Menu"),
					Language.Get("VideoAdCatUpgradeSuccess","Tip"),
		         	new CallableAction(delegate(){FreeUpgrade();})
		        );
			},
			delegate() {
				//err
			},
			delegate() {
				if(CanShowFreeButton()){
					if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catUpgrade)==FreeButtonStatus.show)
						ShowFreeButton();
					else if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catUpgrade)==FreeButtonStatus.gray)
						GrayFreeButton();
					else HideFreeButton();
				}
				else HideFreeButton();
			},
			Placement.catUpgrade
		);
	}
	
	/// <summary>
	/// Blue border; tapping it leads back to the video offer.
	/// </summary>
	public virtual void ShowFreeButton(){
		var db=Database.Instance();
		
		freeUpgradeBtn.gameObject.SetActive(true);
		freeUpgradeBtn.releaseFunc=new CallableAction(FreeUpgradeWithVideo);
		(freeUpgradeBtn.GetComponent(typeof(exSpriteBorder)) as exSpriteBorder).SetBorder(
			db.blueBorder.guiBorder,db.blueBorder.atlas,db.blueBorder.index
		);
	}
	
	public virtual void HideFreeButton(){
		freeUpgradeBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Gray border; tapping it shows the no-video message instead.
	/// </summary>
	public virtual void GrayFreeButton(){
		var db=Database.Instance();
		
		freeUpgradeBtn.gameObject.SetActive(true);
		freeUpgradeBtn.releaseFunc=new CallableAction(NoVideo);
		(freeUpgradeBtn.GetComponent(typeof(exSpriteBorder)) as exSpriteBorder).SetBorder(
			db.grayBorder.guiBorder,db.grayBorder.atlas,db.grayBorder.index
		);
	}
	
	public virtual void NoVideo(){
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
		    Language.Get("VideoAdNoVideo","Tip")
		);
	}
	
	//for freeUpgrade
	public virtual bool CanShowFreeButton(){
		var wm = WeaponManager.Instance();
		var am=AudioManager.Instance();
		
		var coins=wm.weapons[(int)weapon].GetLevelupCost().coins;
		var fish=wm.weapons[(int)weapon].GetLevelupCost().fish;
		
		var value=(coins<=WatchVideoManager.Instance().videoGoldValue);
		if(value) value=(coins>0);
		if(value) value=(fish==0);
		
		if(!value){
			value=(fish<=WatchVideoManager.Instance().videoFishValue);
			if(value) value=(fish>0);
			if(value) value=(coins==0);
		}

		if(value) value=(Database.Instance().tutorials[1]!=1);
		
		return value;
	}
	
	/// <summary>
	/// Levels the cat with no payment, as the reward for the video. It logs, shows the level-up
	/// panel, levels up, plays the max or normal clip, saves, and advances the upgrade tutorial.
	/// </summary>
	public virtual void FreeUpgrade(){
		var db=Database.Instance();
		var wm = WeaponManager.Instance();
		var am=AudioManager.Instance();
		
		var coins=wm.weapons[(int)weapon].GetLevelupCost().coins;
		var fish=wm.weapons[(int)weapon].GetLevelupCost().fish;
		var mm=MessageManager.Instance();
		
		Stats.Analytics.LogEvent("UpgradeCat","Cat",wm.weapons[(int)weapon].type,"Level",wm.weapons[(int)weapon].GetLevel());
		
		//add upgrade panel
		levelupPanel.ShowCat(weapon,1);
		
		wm.weapons[(int)weapon].Levelup();
		
		// The max clip plays when the new level equals catMaxLevel.
		if(wm.weapons[(int)weapon].GetLevel()==wm.catMaxLevel)
			am.PlaySound(am.upgradeMaxClip);
		else
			am.PlaySound(am.upgradeClip);
		
		db.Save();
		
		if(TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
			TutorialManager.Instance().curTutorial.NextStage();
		
		UpdateText();
	}
	
	/// <summary>
	/// Checks coins first, then fish, and shows a get-more message for the first resource that is
	/// short. If both suffice, it logs with the level from before the level-up and spends only the
	/// nonzero costs. It then levels up, saves, and refreshes both the texts and the preview.
	/// </summary>
	public virtual void Upgrade(){
		var db=Database.Instance();
		var wm = WeaponManager.Instance();
		var am=AudioManager.Instance();
		
		var coins=wm.weapons[(int)weapon].GetLevelupCost().coins;
		var fish=wm.weapons[(int)weapon].GetLevelupCost().fish;
		var mm=MessageManager.Instance();
		
		if(db.player.GetCoins()<coins){
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(
				Language.Get("Message","Menu"),
				Language.Get("Insufficient coins.","Menu"),
				new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu)
			);
			MessageManager.Instance().SetYNDisplay(
				Language.Get("GET NOW","Menu"),
				Language.Get("I SEE","Menu")
			);
		}
		else if(db.player.GetFish()<fish){
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(
				Language.Get("Message","Menu"),
				Language.Get("Insufficient fish.","Menu"),
				new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu)
			);
			MessageManager.Instance().SetYNDisplay(
				Language.Get("GET NOW","Menu"),
				Language.Get("I SEE","Menu")
			);
		}
		else {
		   	Stats.Analytics.LogEvent("UpgradeCat","Cat",wm.weapons[(int)weapon].type,"Level",wm.weapons[(int)weapon].GetLevel());
		   	
		   	if(DataAnalytics.Instance()!=null){
		   		var eventData=new Hashtable();
		   		eventData.Add("Event","UpgradeCat");
		   		eventData.Add("Cat",wm.weapons[(int)weapon].type.ToString());
		   		eventData.Add("Level",wm.weapons[(int)weapon].GetLevel());
		   		DataAnalytics.Instance().AddEvent(eventData);
		   	}
		   	
		   	if(coins>0){
		   		db.AddCoins(-coins);
		   		Stats.Analytics.LogEventCount("SpendCoins",coins,"Item","UpgradeCat");
		   	}
		   	
		   	if(fish>0){
		   		db.AddFish(-fish);
		   		Stats.Analytics.LogEventCount("SpendFish",fish,"Item","UpgradeCat");
		   	}
			
			//add upgrade panel
			levelupPanel.ShowCat(weapon,1);
			
			wm.weapons[(int)weapon].Levelup();
			
			if(wm.weapons[(int)weapon].GetLevel()==wm.catMaxLevel)
				am.PlaySound(am.upgradeMaxClip);
			else
				am.PlaySound(am.upgradeClip);
			
			db.Save();
			
			if(TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
				TutorialManager.Instance().curTutorial.NextStage();
			
			UpdateText();
			UpdatePreviewAnimation();
		}
	}
	
	/// <summary>
	/// Offers the choice of a normal upgrade (Upgrade) or buying max level (RequestUpgradeMax). The
	/// three labels go to SetChooseDisplay.
	/// </summary>
	public virtual void ShowUpgrade(){
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
   		Language.Get("UpgradeCatTip","Tip"),
   		new CallableAction(Upgrade),new CallableAction(RequestUpgradeMax)
		);
		
		MessageManager.Instance().SetChooseDisplay(
			Language.Get("UPGRADE","Menu"),Language.Get("Upgrade to Max","Menu"),
			Language.Get("RATE_LATER","Menu")
		);
	}
	
	//buy upgrade to max
	public virtual void RequestUpgradeMax(){
		var item=new ShopIAPItem();
		
		item.SetProduct(new Hashtable{
			{"type", "iapupgradecats"},
			{"cat", (int)weapon},
			{"productname", "一键升满"},
			{"price", "6"},
			{"productid", UniParseJSON.JSONHelper.JsonEncode(new Hashtable{
				{"cm", "CM_PAYCODE"},
				{"unicom", "UNICOM_PAYCODE"},
				{"telcom", "TELCOM_PAYCODE"},
				{"telcomAlter", "TELCOM_ALT_PAYCODE"}
			})}
		});
		
		item.RequestDeal();
	}
	
	/// <summary>
	/// Same choice as ShowUpgrade, with evolve wording; confirming still calls Upgrade.
	/// </summary>
	public virtual void EvolveCat(){
		MessageManager.Instance().AddMessage(
			Language.Get("Message","Menu"),
			Language.Get("EvolveTip","Tip"),
		   	new CallableAction(Upgrade),new CallableAction(RequestUpgradeMax)
		);
		
		MessageManager.Instance().SetChooseDisplay(
			Language.Get("EVOLVE","Menu"),Language.Get("Upgrade to Max","Menu"),
			Language.Get("RATE_LATER","Menu")
		);
	}
	
	/// <summary>
	/// Refreshes mood, description, level label, upgrade button style and cost visibility. At
	/// catMaxLevel the costs, effects and upgrade border are hidden and the button is disabled.
	/// </summary>
	public virtual void UpdateText(){
		var db=Database.Instance();
		var wm = WeaponManager.Instance();
		
		UpdateMood();
		
		catDescription.SetCat(weapon);
		
		if(wm.weapons[(int)weapon].GetLevel()==wm.catMaxLevel){
			textLevel.text="LV.MAX";
			textCoins.gameObject.SetActive(false);
			textFish.gameObject.SetActive(false);
			upgradeBtn.SetEnabled(false);
			
			//upgrade or evolve button
			upgradeFX.SetActive(false);
			evolveFX.SetActive(false);
			
			bUpgrade.SetBorder(db.grayBorder.guiBorder,db.grayBorder.atlas,db.grayBorder.index);
			bUpgrade.gameObject.SetActive(false);
		}
		else {
			bUpgrade.gameObject.SetActive(true);
			
			// The label shows the stored level plus one, so a stored level of 0 shows as "LV.1".
			textLevel.text=string.Format("LV.{0}",wm.weapons[(int)weapon].GetLevel()+1);
			feedCoins=ConfigHelper.Instance().catConfig.feedCoins;
			// "n0" formats the price with group separators and no decimals, so 1000 shows as
			// "1,000" in an English culture.
			tFeedCoins.text=feedCoins.ToString("n0");
			
			//evolution
			if(wm.weapons[(int)weapon].GetEvolve()){
				tUpgrade.text=Language.Get("EVOLVE","Menu");
				
				tUpgrade.outlineColor=new Color(87.0f/255,56.0f/255,90.0f/255);
				tUpgrade.Commit();
				
				bUpgrade.SetBorder(db.purpleBorder.guiBorder,db.purpleBorder.atlas,db.purpleBorder.index);
				bUpgrade.Commit();
				
				upgradeFX.SetActive(false);
				evolveFX.SetActive(true);
			}
			else {
				tUpgrade.text=Language.Get("UPGRADE","Menu");
				
				tUpgrade.outlineColor=new Color(199.0f/255,147.0f/255,44.0f/255);
				tUpgrade.Commit();
				
				bUpgrade.SetBorder(db.orangeBorder.guiBorder,db.orangeBorder.atlas,db.orangeBorder.index);
				bUpgrade.Commit();
				
				upgradeFX.SetActive(true);
				evolveFX.SetActive(false);
			}
			
			// A zero cost hides its own text, and textFree is hidden in both cases.
			if(wm.weapons[(int)weapon].GetLevelupCost().coins==0){
				textFree.gameObject.SetActive(false);
				textCoins.gameObject.SetActive(false);
			}
			
			if(wm.weapons[(int)weapon].GetLevelupCost().fish==0){
				textFree.gameObject.SetActive(false);
				textFish.gameObject.SetActive(false);
			}
			
			if(wm.weapons[(int)weapon].GetLevelupCost().coins==0
				&&wm.weapons[(int)weapon].GetLevelupCost().fish==0){
				textCoins.gameObject.SetActive(false);
				textFish.gameObject.SetActive(false);
			}
			
			upgradeBtn.SetEnabled(true);
		}
	}
	
	/// <summary>
	/// Adds mood to the current cat, redraws the bar and face, then saves.
	/// </summary>
	public virtual void AddMoodPoint(float _point){
		var wm = WeaponManager.Instance();
		wm.weapons[(int)weapon].AddMoodPoint(_point);
		
		UpdateMood();
		
		Database.Instance().Save();
	}
	
	/// <summary>
	/// Sets the bar from the cat's moodPoint. The face is shown only when the mood feature is on
	/// and the cat is owned, and its CatFace frame is indexed by the cat's mood.
	/// </summary>
	public virtual void UpdateMood(){
		var wm = WeaponManager.Instance();
		
		moodPoint.SetValue(wm.weapons[(int)weapon].moodPoint);
		
		face.animation.Play("catfacehappy");
		if(WeaponManager.Instance().catsMoodOn && wm.weapons[(int)weapon].itemState==ItemState.Bought){
			face.gameObject.SetActive(true);
			face.SetFrame("CatFace",WeaponManager.Instance().weapons[(int)weapon].mood);
		}			
		else face.gameObject.SetActive(false);
	}
}
