/*
 * Shows a limited-time discount pack with a countdown and starts its in-app purchase. ShowMenu
 * opens the panel only when ProfileManager has at least one discount, and takes the end time of
 * the first one. SetShopPack fills the labels and icons, and the buy button sends the pack's
 * contents through ShopIAPItem.RequestDeal. Update rewrites the countdown every frame.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UniParseJSON;
[Serializable]
public class DiscountPanel : BasePanel {
    
    public ShopPack curPack;
    
    public CustomButton buyBtn;
    
    public exSpriteFont tBeforePrice;
    
    public exSpriteFont tNewPrice;
    
    public exSpriteFont tGet;
    
    public exSpriteFont tCountDown;
    
    public exSprite graphics;
    
    public exSprite iconGet;
    
    public exSprite iconBeforePay;
    
    public exSprite iconNewPay;
    
    public exSpriteFont textDiscount;
    
    private DateTime endTime;
    
    public GameObject cnObj;
    
    public GameObject globalObj;
    
    public override void  Start() {
        base.Start();
        buyBtn.releaseFunc = new CallableAction(ProcessBuy);
    }
    
    public override void  ShowMenu() {
        ProfileManager ppMgr = ProfileManager.Instance();
        if (ppMgr.getDiscountCount() == 0) {
            return;
        }
        endTime = ((DateTime)(ppMgr.getDiscountEndTimeByIndex(0)));
        base.ShowMenu();
        MenuSystem ui = MenuSystem.Instance();
        ui.readyMenu.discountBtn.gameObject.SetActive(true);
        globalObj.SetActive(false);
        cnObj.SetActive(true);
    }
    
    public virtual void  SetDiscount(float _new, float _old) {
        // Computes the percent off the old price. For example, old 40 and new 18 gives (22 / 40) *
        // 100 = 55, shown as "-55%" with no decimals.
        float discountValue = (float)(((_old - _new) / _old) * 100f);
        textDiscount.text = string.Format("-{0}%", discountValue.ToString("f0"));
    }
    
    public virtual void  SetShopPack(ShopPack _shopPack) {
        curPack = _shopPack;
        tBeforePrice.text = "40";
        tNewPrice.text = "18";
        tGet.text = "1";
        // The payment icons next to the prices are hidden for in-app packs and shown for other
        // packs.
        if (curPack.iap) {
            iconBeforePay.gameObject.SetActive(false);
            iconNewPay.gameObject.SetActive(false);
        }
        else {
            iconBeforePay.gameObject.SetActive(true);
            iconNewPay.gameObject.SetActive(true);
        }
        iconGet.SetSprite(curPack.iconGet.atlas, curPack.iconGet.index, true);
        graphics.SetSprite(curPack.graphics.atlas, curPack.graphics.index, true);
    }
    
    public virtual void  ProcessBuy() {
        ShopIAPItem sipItem = new ShopIAPItem();
        string fishDescription = string.Format("{0}条鱼", curPack.fish);
        // This key map is JSON-encoded into the single productid string.
        Hash productId = new Hash() {{"cm", "CM_PAYCODE"}, {"unicom", "UNICOM_PAYCODE"}, {"telcom", "TELCOM_PAYCODE"}, {"telcomAlter", "TELCOM_ALTER_PAYCODE"}};
        string productIdString = ((string)(JSONHelper.JsonEncode(productId)));
        // The price is taken from the sdkPrice entry of the pack's product.
        string priceString = curPack.detail.GetProduct()["sdkPrice"].ToString();
        sipItem.SetProduct(new Hash() {{"type", "iapSpecialPackage"}, {"fish", curPack.fish}, {"coins", curPack.coins}, {"cookies", curPack.stamina}, {"productid", productIdString}, {"productname", "限时特惠大礼包"}, {"price", priceString}});
        TransactionRecord record = sipItem.RequestDeal();
    }
    
    public virtual void  Update() {
        DateTime nowTime = System.DateTime.Now;
        TimeSpan dtTakeTime = endTime - nowTime;
        string msg = Language.Get("LimitIn", "Menu");
        // Only the Hours, Minutes and Seconds parts of the remaining time are formatted into the
        // LimitIn text.
        tCountDown.text = string.Format(msg, dtTakeTime.Hours, dtTakeTime.Minutes, dtTakeTime.Seconds);
    }
}
