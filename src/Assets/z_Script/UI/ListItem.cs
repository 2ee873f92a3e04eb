/*
 * One entry in the skill shop list. It shows a skill's name, description, price and owned count,
 * expands when tapped, and lets the player buy one more. Start wires a tap on the entry to Select
 * and a tap on its inner button to Buy. Select starts the expand animation and reports to the
 * owning ItemList, which collapses the previous entry and re-spaces the list. Buy checks the count
 * cap and the coin balance, then deducts coins, adds one to the count, logs the purchase,
 * refreshes the text and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ListItem : CustomButton {
    /// <summary>
    /// Must be assigned before Select runs; ItemList.Awake sets it for every entry it creates.
    /// </summary>
    public ItemList list = null;
    public ShipSkillType skill;
    
    public exSpriteBorder border;
    public exSpriteFont tFish;
    public exSpriteFont tCoins;
    public exSpriteFont tCount;
    public exSpriteFont tName;
    public exSpriteFont tDescription;
    
    public CustomButton btn;

    public exSprite skillIcon;
	
	public virtual void Start () {
        releaseFunc = new CallableAction(Select);
        btn.releaseFunc = new CallableAction(Buy);
	}
    
    public virtual void Select () {
        StartCoroutine(Expand());
        list.Select(this);
        list.UpdateLayout(false);
    }
    
    /// <summary>
    /// Collapsing to height 150 turns the entry's collider back on and hides the buy button and
    /// description that Expand revealed.
    /// </summary>
    public virtual void Shrink (bool _immediate) {
        if (_immediate == true) {
            border.height = 150;   
        }
        else {
            TweenHelper.BorderHeightTo(gameObject, 0.1f, 150, iTween.EaseType.linear);
        }
        
        collider.enabled = true;
        btn.gameObject.SetActive(false);
        tDescription.gameObject.SetActive(false);
        
        
    }
    
    /// <summary>
    /// The border tween and the wait both last 0.1 seconds, so the button and description appear
    /// only once the entry has reached height 270. The entry's collider stays off until Shrink
    /// turns it back on.
    /// </summary>
    public virtual IEnumerator Expand () {

        //Larger border
        TweenHelper.BorderHeightTo(gameObject, 0.1f, 270, iTween.EaseType.linear);
        yield return new WaitForSeconds(0.1f);

        //Active elements like buy button..
        collider.enabled = false;
        btn.gameObject.SetActive(true);
        tDescription.gameObject.SetActive(true);
        
        AudioManager am = AudioManager.Instance();
        am.PlaySound(am.menuPull);
        
        UpdateState();
    }
    
    /// <summary>
    /// Text keys come from the skill type's name, with "_Description" appended for the description.
    /// Coins use the "n0" format, so 1234 shows as "1,234" under an en-US culture, and a count of 3
    /// shows as "x3".
    /// </summary>
    public virtual void UpdateState () {
        Database db = Database.Instance();
        ShipSkillData skillData = db.shipSkills[(int)skill];
      
        tName.text = Language.Get(skillData.type.ToString(), "Item");
        tDescription.text = Language.Get(skillData.type.ToString() + "_Description", "Item");
        (tDescription.gameObject.GetComponent("WrapText") as WrapText).Wrap();
        
        tCoins.text = skillData.coins.ToString("n0");
        tCount.text = String.Format("x{0}", skillData.count);
        
        skillIcon.SetSprite(skillData.graphics.atlas, skillData.graphics.index, true);
        
    }

    
    /// <summary>
    /// Buy has three outcomes: the count is at its cap, coins are short, or the purchase succeeds.
    /// </summary>
    public virtual void Buy () {
        Database db = Database.Instance();
        AudioManager am = AudioManager.Instance();
        
        ShipSkillData skillData = db.shipSkills[(int)skill];
        
        int price  = skillData.coins;

        
        MessageManager mm = MessageManager.Instance();
        
        // A count of 10 or more blocks the purchase, so the highest count a purchase can reach is
        // 10.
        if (skillData.count >= 10) {
            mm.AddMessage(
                Language.Get("Message","Menu"),
                Language.Get("MaximumItemTip","Tip")
            );
            am.PlaySound(am.errorClip);
        }
        else if (db.player.GetCoins() < price) {
            // The dialog's confirm action opens the coin panel, and SetYNDisplay relabels its two
            // buttons to shop and acknowledge.
            am.PlaySound(am.errorClip);
            MessageManager.Instance().AddMessage(
                Language.Get("Message", "Menu"),
                Language.Get("Insufficient coins.", "Menu"), 
                new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu)
            );
            
            MessageManager.Instance().SetYNDisplay(Language.Get("SHOP", "Menu"),  Language.Get("I SEE", "Menu"));
        }
        else {
            // The price is applied as a negative amount through AddCoins.
            db.AddCoins(-price);
            skillData.count = skillData.count + 1;
            
            Stats.Analytics.LogEventCount("SpendCoins", price, new object [] {"Item", "BuyShipItems"});

            if (DataAnalytics.Instance() != null) {
                DataAnalytics da = DataAnalytics.Instance();
                
                Boo.Lang.Hash evt = new Boo.Lang.Hash();
                evt.Add("Event", "BuyShipItems");
                evt.Add("Item",skillData.type.ToString());
                da.AddEvent(evt);
            }
            
            // A successful purchase also makes this skill the player's current item.
            Database.Instance().player.item = skill;
           
            // The ready panel's slot is refreshed only when that panel is active and has a slot.
            if (MenuSystem.Instance().readyPanel.gameObject.activeInHierarchy && MenuSystem.Instance().readyPanel.skillSlot != null) {
                MenuSystem.Instance().readyPanel.skillSlot.UpdateSlot();
            }
            
            am.PlaySound(am.upgradeMaxClip);
            
            UpdateState();
            // Saving comes last, after the count, coins and current item have all changed.
            db.Save();
        }
    }
}
