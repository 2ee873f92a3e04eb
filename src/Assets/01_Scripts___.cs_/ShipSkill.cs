/*
 * Tracks one ship skill's cooldown and its item cost. Fire starts the cooldown when the skill is
 * ready and the player is alive, and Update counts it back up to interval before marking the skill
 * ready. UseSkill opens the skill after ConsumeItem succeeds, or directly when no item is tied to
 * it. openFunc and levelUpFunc are not set here, and Open and LevelUp skip them while they are
 * null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShipSkill : MonoBehaviour {
    InputManager im;
	public Func<bool> openFunc;
	public Func<bool> rebornFunc;
	public Func<bool> levelUpFunc;
	public int level;
	public float interval;
	public bool ready;
	public bool consume;
	public string itemName;
	public ShipSkillType shipSkill;
	
	public exSprite icon;
	
	public float CoolDown { get { return coolDown; } }
	public bool Ready { get { return ready; } }
	
	public float GetCDRate (){
		// Gives the fraction of the cooldown done, clamped to 0..1: interval 10 and coolDown 2.5
		// give 0.25.
		return Mathf.InverseLerp(0, interval, coolDown);
	}
	
	public void Awake (){
        im = InputManager.Instance();
		// Ship.Reborn calls this to reactivate the skill and make it ready; Refresh leaves ready
		// true, so this returns true.
		rebornFunc = () => { gameObject.SetActive(true); Refresh(); return ready; };
	}
	
	public void Start (){
		Refresh();
	}
	
	float coolDown;
	public void Update (){
		// Pressing E fills the cooldown, so a skill that is not ready becomes ready in this same
		// frame.
		if(Input.GetKeyDown(KeyCode.E))
			coolDown = interval;
		if(!ready){
			if(coolDown < interval){
				coolDown += TimerController.deltaTime;
			}else{
				coolDown = interval;
				// On becoming ready, each equipped slot that has a cat shows a short text.
				for(int i =0; i < im.equipSlots.Length; i++)
					if(im.equipSlots[i].cat != null)
						im.equipSlots[i].cat.ShowText("^.^", 3, true);
				ready = true;
			}
		}
	}
	
	public bool UseSkill (){
		if(!string.IsNullOrEmpty(itemName)){
			if(ConsumeItem() ){
				Open();
				return true;
			}
		}else{
			Open();
			return true;
		}
		return false;
	}
	
	public void UseSkillWithoutConsume (){
		Open();
	}
	
	public void Open (){
		if(openFunc != null)
			openFunc();
		DailyMissionManager.Instance().DailyMissionCheck_UseItem();
	}
	
	public bool Fire (){
		if(!PlayerController.Instance().ent.alive)
			return false;
		if(ready){
			coolDown = 0;
			ready = false;
			TutorialManager.Instance().FireTutorial();
			MissionManager.Instance().ReportShipSkill(shipSkill);
			return true;
		}
		return false;
	}
	
	public void Refresh (){
		coolDown = interval;
		ready = true;
	}
	
	public void LevelUp (int _level) {
		level = _level;
		if(levelUpFunc != null)
			levelUpFunc();
	}
	
	// item
	public bool ConsumeItem (){
		if(!string.IsNullOrEmpty(itemName)){
			int fish = Database.Instance().GetItemData(itemName).item.fish;
			int curFish = Database.Instance().player.GetFish();
			
			// With the item in the bag, one is removed and the skill may open. Otherwise the game
			// pauses behind a yes/no prompt whose yes buys the item and whose no resumes; false is
			// returned either way, so the skill does not open on this call.
			if(ItemNum() > 0){
				ItemManager.Instance().DeleteItemFromBag(Database.Instance().GetItemData(itemName).item);
				return true;
			}
			else{
				GameManager.Instance().GamePauseWithoutMenu();
				// ask player to buy or not
				MessageManager.Instance().AddYNMessage( 
					Language.Get("Message", "Menu"), 
					ShopManager.Instance().PurchaseMessage("ResupplyItem"), 
					
					new CallableAction(BuyItem), new CallableAction(GameManager.Instance().GameResumeWithoutMenu)
				);
				MessageManager.Instance().SetYNDisplay("购买", "否");
			}
		}
		return false;
	}
	
	public void BuyItem (){
		ShopManager.Instance().BuyItem(itemName);
	}
	
	public int ItemNum (){
		if(string.IsNullOrEmpty(itemName))
			return 0;
		return ItemManager.Instance().GetItemNumInBag(itemName);
	}
}
