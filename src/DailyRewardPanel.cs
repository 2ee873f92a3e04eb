/*
 * Shows the daily reward list, grants the current level's reward to the database, saves, logs an
 * analytics event, then opens the panel; OK hides it.
 */
using System;
using Boo.Lang;
using UnityEngine;

using Object=UnityEngine.Object;

[Serializable]
public class DailyRewardPanel : BasePanel {
	public CustomButton okBtn;
	public QuestionMenu questionMenu;
	public RewardList list;
	public exSpriteFont tLogonDay;

	public DailyRewardPanel(){
		
	}
	
	public override void ShowMenu (){
			Database db = Database.Instance();
			MenuSystem ms = MenuSystem.Instance ();

			// Unless the ready menu is current, nothing is shown, granted or saved.
			if(ms.curMenu != ms.readyMenu)return;

			okBtn.releaseFunc = new CallableAction(GetQuestion);

			DailyRewardManager drm = DailyRewardManager.Instance();
			int level = drm.currentRewardLevel;

			list.ShowItems(level);
			
			CReward reward = drm.GetRewardInfo();
			// The level is zero-based, so level 0 displays day 1.
			tLogonDay.text = string.Format(Language.Get("DailyRewardTip", "Tip"), level + 1);
		//发放奖励	
			if (reward.rewardType == ERewardType.Coins) {
				db.AddCoins(reward.amount);
			}else if (reward.rewardType == ERewardType.Fish) {
				db.AddFish(reward.amount);
			}else if (reward.rewardType == ERewardType.Item) {
				ItemData itemData = null;

					// Item rewards of other skill types, or with no matching item data, grant
					// nothing.
					if (reward.item == ShipSkillType.Boost || reward.item == ShipSkillType.Shield || reward.item == ShipSkillType.Fossil || reward.item == ShipSkillType.Blueprint) {
						itemData = db.GetItemData(reward.itemInfo.itemID);
						if (itemData != null) {
							ItemManager.Instance().AddItemToBag(itemData.item, reward.amount);
						}
					}
			}else if (reward.rewardType == ERewardType.Stamina) {
				db.AddStamina(reward.amount);
			}
			// Saving comes after whichever grant branch ran, so the reward persists.
			db.Save();
			Stats.Analytics.LogEvent("TapDailyRewardOK");
			base.ShowMenu();
	}

	public virtual void GetQuestion(){
		HideMenu();
	}
}
