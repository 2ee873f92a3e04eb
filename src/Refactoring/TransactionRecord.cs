[System.Serializable]
public class TransactionRecord {
	public string dealID;
	public string product;
	public string sdkPrice;
	public TransactionState state;
	public int fish;
	public int requestCount;
	public ShopIAPItem detail;
	private bool initialized;
	public TransactionRecord() {
		if (initialized) {
			return;
		}
		initialized = true;
		state = TransactionState.Todo;
	}
	public TransactionRecord(string _dealID, ShopIAPItem _detail){
		if (!initialized) {
			initialized = true;
			state = TransactionState.Todo;
		}
		this.dealID = _dealID;
		this.detail = _detail;
		var _productdetail = _detail.GetProduct ();
		if (_productdetail.Contains ("fish"))
			fish = System.Convert.ToInt32(_productdetail["fish"]);
		if (_productdetail.Contains ("price"))
			sdkPrice = _productdetail["price"] as string;
		if (_productdetail.Contains ("product"))
			product = _productdetail["product"] as string;
		state = TransactionState.Todo;
		requestCount = 0;
	}
	/// <summary>
	/// Counts retries. Ten calls leave the state unchanged, and the eleventh and every later call
	/// sets NotDeal.
	/// </summary>
	public virtual void AddRequestCount(){
		requestCount++;
		if(requestCount > 10)
		{
			state = TransactionState.NotDeal;
		}
	}
}
