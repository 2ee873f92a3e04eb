/// <summary>
/// Holds one purchasable product as a JSON string and starts a payment for it. SetProduct encodes a
/// Hashtable into product, and GetProduct decodes it back. RequestDeal builds a TransactionRecord,
/// registers it with ShopManager, then passes the product's productname, price and productid, plus
/// the first ten characters of the device id, to PaySDK. One overload draws a random deal id, and
/// the other reuses the given one.
/// </summary>
[System.Serializable]
public class ShopIAPItem {
    public string product;
	public virtual System.Collections.Hashtable GetProduct () {
		return UniParseJSON.JSONHelper.JsonDecode (this.product) as System.Collections.Hashtable;
	}
	public virtual void SetProduct(System.Collections.Hashtable _hash){
		this.product = UniParseJSON.JSONHelper.JsonEncode(_hash);
	}
	public virtual TransactionRecord RequestDeal() {
		var dealID = ShopManager.Instance().GetRandomID();
		var record = new TransactionRecord(dealID,this);
		// The record is registered with ShopManager before PaySDK is called.
		ShopManager.Instance().AddTransaction(record);
		var devID = ProfileManager.Instance().GetDeviceId();
		var prod = GetProduct();
		// Substring(0,10) throws ArgumentOutOfRangeException if the device id is shorter than ten
		// characters.
		PaySDK.RequestDeal(dealID,prod["productname"] as string,prod["price"] as string,prod["productid"] as string, devID.Substring(0,10));
		return record;
	}
	public virtual TransactionRecord RequestDeal(string _dealID) {
		var record = new TransactionRecord(_dealID,this);
		ShopManager.Instance().AddTransaction(record);
		var devID = ProfileManager.Instance().GetDeviceId();
		var prod = GetProduct();
		UnityEngine.Debug.Log("requesting to deal " + _dealID);
		PaySDK.RequestDeal(_dealID,prod["productname"] as string,prod["price"] as string,prod["productid"] as string, devID.Substring(0,10));
		return record;
	}
	public virtual void ProcessPurchase(){
		var prod = GetProduct();
		if(Equals(prod["type"], "fishbuycoins")){
		}else if(Equals(prod["type"], "fishbuycookies")){
		}
	}
}
