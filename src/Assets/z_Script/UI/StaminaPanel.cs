/*
 * Stamina shop screen offering three stamina packs and a one-time infinite-stamina purchase. The
 * three packs are entries 7 to 9 of ShopManager's shopPacks. Start binds each button to its pack's
 * Buy, and RefreshMenu, run on every ShowMenu, fills in each pack's fish cost and stamina amount.
 * The infinite-stamina button is shown only while the player does not have it.
 */
using UnityEngine;
using System;

[Serializable]
public class StaminaPanel : ShopPackPanel
{
    /// <summary>
    /// These arrays are parallel by index and need at least three entries each.
    /// </summary>
    public CustomButton[] shopItemBtns;
    public exSprite[] iconPay;
    public exSpriteFont[] textPay;
    public exSprite[] iconGet;
    public exSpriteFont[] textGet;
    public CustomButton infiniteStaminaBtn;
    
    public override void Start () {
        base.Start();
        
        int i = 0;
        ShopPack sp = null;
        
        // Button i maps to pack i + 7, so button 0 buys pack 7 and button 2 buys pack 9.
        for (i = 0; i < 3; i++) {
            sp = ShopManager.Instance().shopPacks[i + 7];
            shopItemBtns[i].releaseFunc = new CallableAction(sp.Buy);    
        }
    }
    
    public override void ShowMenu () {
        base.ShowMenu();
        RefreshMenu();
    }

    public virtual void RefreshMenu () {
        
        int i = 0;

        //Disable unlimited stamina slot        
        if (Database.Instance().player.infiniteStamina == false) {
            // The handler is assigned again on every refresh while the button is visible.
            infiniteStaminaBtn.gameObject.SetActive(true);
            infiniteStaminaBtn.releaseFunc = new CallableAction(RequestInfiniteStamina);
        }
        else {
            infiniteStaminaBtn.gameObject.SetActive(false);   
        }

        for (i = 0; i < 3; i++) {
            ShopPack sp = ShopManager.Instance().shopPacks[i + 7];
            
            // The pay text is moved back to x = 0 on each refresh.
            int payTextX =  0;
            textPay[i].transform.localPosition = new Vector3(payTextX, textPay[i].transform.localPosition.y, textPay[i].transform.localPosition.z);
            textGet[i].text = sp.stamina.ToString();
            textPay[i].text = sp.payFish.ToString();
        }
    }
    
    /// <summary>
    /// Opens a confirmation whose accept action is ShopManager.InfiniteStamina.
    /// </summary>
    private void RequestInfiniteStamina () {
        MessageManager.Instance().AddMessage(
        Language.Get("Message", "Menu"), 
        ShopManager.Instance().PurchaseMessage("InfiniteStamina"), 
        new CallableAction(ShopManager.Instance().InfiniteStamina));
        
        
        // The second button label is a literal string rather than a Language lookup.
        MessageManager.Instance().SetYNDisplay(Language.Get("BUY", "Menu"),  "否");
    }
    
    

    
}
