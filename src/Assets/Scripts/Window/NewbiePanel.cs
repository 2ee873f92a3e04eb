/*
 * Starts an in-app purchase of a starter pack when the buy button is released. RequestNewbiePack
 * builds a product hash with the pack's contents, price and display name. It embeds a JSON-encoded
 * map of per-carrier pay-code keys as the product id and hands the hash to ShopIAPItem to request
 * the deal.
 */
using UnityEngine;

[System.Serializable]
public class NewbiePanel : BasePanel {

	public CustomButton buyBtn;
	
	public override void Start()
	{
		base.Start();
		buyBtn.releaseFunc = new CallableAction(RequestNewbiePack);
	}
	
	public virtual void RequestNewbiePack()
	{
		var deal = new ShopIAPItem();
		
		var ids = new Boo.Lang.Hash();
		ids.Add("cm","CM_PAYCODE");
		ids.Add("unicom","UNICOM_PAYCODE");
		ids.Add("telcom","TELCOM_PAYCODE");
		ids.Add("telcomAlter","TELCOM_ALTER_PAYCODE");
		// The carrier map goes into productid as a JSON string rather than as a nested hash.
		var msg = UniParseJSON.JSONHelper.JsonEncode(ids);
		
		var product = new Boo.Lang.Hash();
		product.Add("type","iapnewbiePackage");
		product.Add("coins",8000);
		product.Add("fish",30);
		product.Add("cookies",5);
		product.Add("productname","新手礼包");
		product.Add("price","4");
		product.Add("productid",msg);
		deal.SetProduct(product);
		
		deal.RequestDeal();
	}
}
