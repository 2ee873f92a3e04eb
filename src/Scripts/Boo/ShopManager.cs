using System;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using Boo.Lang;
using Boo.Lang.Runtime;
using UniParseJSON;

/// <summary>
/// Scene component that holds the purchase records. Other scripts reach it through the static
/// Instance lookup and call its Buy methods from UI buttons.
/// </summary>
[System.Serializable]
public class ShopManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Cached result of the scene search in Instance. It is not serialized, so it is rebuilt after
	/// each load by the first call to Instance.
	/// </summary>
	[System.NonSerialized]
	private static ShopManager instance;
	/// <summary>
	/// The record that every SDK callback, as well as RetryValidate and CancelCurrTransaction, acts
	/// on. It is set only by AddTransaction, so a callback that arrives before any AddTransaction
	/// sees whatever value was there before.
	/// </summary>
	public TransactionRecord curTransaction;
	/// <summary>
	/// Purchase history. AddTransaction appends to it, and the methods in this class change only
	/// the state of entries, never the list itself. FirstBuy and GetTransactionStateByType scan the
	/// whole list each time they are called.
	/// </summary>
	public System.Collections.Generic.List<TransactionRecord> transactions;
	public string specialFishPrice;
	public CustomButton staminaFreeBtn;
	public CustomButton fishFreeBtn;
	public CustomButton coinsFreeBtn;
	public ShopPack[] shopPacks;
	private int consumeAmount;
	public ShopPack specialPack;
	public bool gotPrice;
	/// <summary>
	/// Read only by GooglePlayIABIsAvailable; no method in this class assigns it.
	/// </summary>
	private bool iABIsAvailable;
	
	/// <summary>
	/// Unity creates MonoBehaviours itself, so this constructor only sets the field's starting
	/// value before the serialized data is applied.
	/// </summary>
	public ShopManager ()
	{
		this.specialFishPrice = string.Empty;
	}
	
	/// <summary>
	/// Finds the first active ShopManager in the scene on first use and caches it. Because the ==
	/// comparison uses UnityEngine.Object's overload, a destroyed cached instance also counts as
	/// null and triggers a fresh search. Returns null when the scene has no ShopManager.
	/// </summary>
	public static ShopManager Instance ()
	{
		if ((instance == null)) {
			instance = (ShopManager)UnityEngine.Object.FindObjectOfType(typeof(ShopManager));
		}
		return instance;
	}
	
	/// <summary>
	/// Runs on every enable. The close-view handler is attached before ValidateAllTransactions
	/// runs, and the success and cancel handlers after it. Each enable adds new delegates to the
	/// static SDK events.
	/// </summary>
	public virtual void OnEnable ()
	{
		PaySDKManager.userCloseViewEvent += new System.Action(this.UserCloseView);
		this.ValidateAllTransactions();
		PaySDKManager.validateCurrTransactionEvent += new System.Action(this.PurchaseItemSuccess);
		PaySDKManager.cancelCurrTransactionEvent += new System.Action(this.PurchaseItemCancel);
	}
	
	/// <summary>
	/// The info string is ignored. Any product-info reply just marks the fish panel's loading as
	/// successful.
	/// </summary>
	public virtual void ReceiveProductInfoCallback (string _info)
	{
		MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Success);
	}
	
	/// <summary>
	/// LoadStoreEvent and TranactionCanceled only forward to the fish panel, which owns the store
	/// UI state.
	/// </summary>
	public virtual void LoadStoreEvent (string _msg)
	{
		MenuSystem.Instance().fishPanel.LoadStoreEvent(_msg);
	}
	
	public virtual void TranactionCanceled ()
	{
		DebugMgr.Log("shopmanager tranactioncanceled");
		MenuSystem.Instance().fishPanel.TranactionCanceled();
	}
	
	public virtual void OnDisable ()
	{
		// Removing a freshly constructed delegate works because delegate equality compares the
		// target object and method, not the delegate instance.
		PaySDKManager.userCloseViewEvent -= new System.Action(this.UserCloseView);
	}
	
	/// <summary>
	/// Ads stay on until at least one transaction reaches Done. Start calls this once, using the
	/// records that were loaded.
	/// </summary>
	public virtual void UpdateAdsOn ()
	{
		if (this.FirstBuy())
		{
			Stats.Analytics.adsOn = true;
		}
		else
		{
			Stats.Analytics.adsOn = false;
		}
	}
	
	/// <summary>
	/// The discount callback is registered before CheckSavedDiscount runs, so RefreshDiscountUI is
	/// in place however soon the check finishes.
	/// </summary>
	public virtual void Start ()
	{
		this.UpdateAdsOn();
		MenuSystem.Instance().fishPanel.RefreshMenu();
		ProfileManager.Instance().setDiscountCheckDoneCalback(new CallableAction(this.RefreshDiscountUI));
		ProfileManager.Instance().CheckSavedDiscount();
	}
	
	/// <summary>
	/// Runs when the saved-discount check completes. Only specialPack re-checks its discount here,
	/// while RecoverFromDiscount resets every entry in shopPacks.
	/// </summary>
	public virtual void RefreshDiscountUI ()
	{
		MenuSystem mn = MenuSystem.Instance();
		mn.infoMenu.GetDiscountCallback();
		specialPack.CheckDiscount();
	}
	
	public virtual void RecoverFromDiscount ()
	{
		MenuSystem mn = MenuSystem.Instance();
		mn.infoMenu.GetDiscountCallback();
		{
			int i;
			i = 0;
			while (i < shopPacks.Length)
			{
				shopPacks[i].RecoverFromDiscount();
				i++;
			}
		}
	}
	
	public virtual bool FirstBuy ()
	{
		{
			int i;
			i = 0;
			while (i < transactions.Count)
			{
				if (transactions[i].state == TransactionState.Done)
				{
					return false;
				}
				i++;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Target of the SDK close-view event; its body is empty, so closing the payment view changes
	/// nothing here.
	/// </summary>
	public virtual void UserCloseView ()
	{
	}
	
	/// <summary>
	/// Background check of the current record with no delay and auto-retry on: no waiting panel,
	/// and failures re-queue through AutoRetryValidate.
	/// </summary>
	public virtual void ValidateCurrTransaction ()
	{
		StartCoroutine(this.ValidateTransaction(curTransaction, true, 0, true));
	}
	
	/// <summary>
	/// Marks the current record NotDeal and saves, doing nothing when there is none. Unlike
	/// PurchaseItemCancel, it does not resume gameplay.
	/// </summary>
	public virtual void CancelCurrTransaction ()
	{
		if (!RuntimeServices.EqualityOperator(curTransaction, null))
		{
			curTransaction.state = TransactionState.NotDeal;
			Database.Instance().Save();
		}
	}
	
	/// <summary>
	/// The record becomes current before it is saved, so the success and cancel callbacks act on
	/// it. Adding the same record twice stores it twice in the list.
	/// </summary>
	public virtual void AddTransaction (TransactionRecord _tr)
	{
		curTransaction = _tr;
		transactions.Add(_tr);
		Database.Instance().Save();
	}
	
	/// <summary>
	/// Foreground retry used as the button action of the retry messages. It shows the waiting panel
	/// and does not auto-retry.
	/// </summary>
	public virtual void RetryValidate ()
	{
		StartCoroutine(this.ValidateTransaction(curTransaction, false, 0, false));
	}
	
	/// <summary>
	/// Reached by name through SendMessage from ValidateTransaction. requestCount grows only when
	/// the server answers 200. If it starts at 0, an answer that is not "success" raises it to 1,
	/// and 5-second-delayed background retries follow at counts 1, 2 and 3. At 4 the player gets a
	/// message with a manual retry button instead.
	/// </summary>
	public virtual void AutoRetryValidate (TransactionRecord _transaction)
	{
		if (_transaction.requestCount < 4)
		{
			StartCoroutine(this.ValidateTransaction(_transaction, true, 5, true));
		}
		else
		{
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("ValidateRetryTip", "Tip"), _transaction.dealID), new CallableAction(this.RetryValidate));
		}
	}
	
	/// <summary>
	/// True if any Done record's product "type" equals _type. For example, a Done
	/// "iapinfinitestamina" record makes the query for that type return true, while a NotDeal one
	/// of the same type does not.
	/// </summary>
	public virtual bool GetTransactionStateByType (string _type)
	{
		{
			int i;
			i = 0;
			while (i < transactions.Count)
			{
				if (RuntimeServices.EqualityOperator(transactions[i].detail.GetProduct()["type"], _type))
				{
					if (transactions[i].state == TransactionState.Done)
					{
						return true;
					}
				}
				i++;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Handler for the SDK's validated-transaction event. It grants the reward for the current
	/// record's product type, then marks the record Done and saves. An unknown type leaves the
	/// state unchanged.
	/// </summary>
	public virtual void PurchaseItemSuccess ()
	{
		if (RuntimeServices.EqualityOperator(curTransaction, null))
		{
			return;
		}
		AudioManager au = AudioManager.Instance();
		MenuSystem mn = MenuSystem.Instance();
		string msg = Language.Get("fish", "Menu");
		string tip = null;
		int star;
		ShipData shipdata = (ShipData)null;
		int fish;
		int cookies;
		int amount;
		string fishWord = Language.Get("fish", "Menu");
		string cookieWord = Language.Get("cookies", "Menu");
		string coinWord = Language.Get("coins", "Menu");
		float price;
		// Prices are stored as strings by the Buy methods. If parsing fails, price is set to 0 and
		// the analytics still run.
		float.TryParse((string)RuntimeServices.Coerce(curTransaction.detail.GetProduct()["price"], typeof(string)), out price);
		// Analytics run inside a try block so an error there is only logged and never stops the
		// reward below.
		try
		{
			double cur = price;
			int orderID = 0;
			string itemName = (string)RuntimeServices.Coerce(curTransaction.detail.GetProduct()["productname"], typeof(string));
			// Reports a quantity of 1 and passes the parsed price as both amount arguments, with a
			// fixed order ID of 0.
			Stats.Analytics.iap(((double)cur), orderID, itemName, 1, ((double)price));
			UnityEngine.Debug.Log(curTransaction.detail.GetProduct()["productname"]);
			if (DataAnalytics.Instance() != null)
			{
				DataAnalytics _dm = DataAnalytics.Instance();
				Hash _param = new Hash();
				((System.Collections.Hashtable)_param).Add((System.Object)"Event", (System.Object)"IAPItem");
				((System.Collections.Hashtable)_param).Add((System.Object)"Item", curTransaction.detail.GetProduct()["productname"]);
				_dm.AddEvent((System.Collections.Hashtable)_param);
				DataAnalytics.Instance().LogStatus();
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogWarning((System.Object)e);
		}
		// Set only when no branch matches the type. It decides whether the record is marked Done.
		bool failed = false;
		System.Collections.Hashtable hashTable = curTransaction.detail.GetProduct();
		{
			UnityEngine.Debug.Log((System.Object)"switch(curTransDetailHash[type])");
			object productType = hashTable["type"];
			if (RuntimeServices.EqualityOperator(productType, "iapfish"))
			{
				// A product with this exact name gets a fixed fish grant. Every other iapfish
				// product goes to the branch below.
				if (RuntimeServices.EqualityOperator(hashTable["productname"], "小猫鱼礼包"))
				{
					Database.Instance().AddFish(12);
					au.PlaySound(au.upgradeClip);
					tip = Language.Get("BuySucessTip", "Tip");
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tip, "6", msg));
					// FirstBuy is still evaluated before this record becomes Done, so the 30
					// stamina bonus goes with the first completed purchase.
					if (ShopManager.Instance().FirstBuy())
					{
						Database.Instance().AddStamina(30);
					}
				}
				else
				{
					// The amount actually granted comes from the record's fish field, not from the
					// product's "fish" entry read here.
					fish = RuntimeServices.UnboxInt32(hashTable["fish"]);
					Database.Instance().AddFish(curTransaction.fish);
					tip = Language.Get("BuySucessTip", "Tip");
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tip, curTransaction.fish, msg));
					if (ShopManager.Instance().FirstBuy())
					{
						Database.Instance().AddStamina(30);
					}
				}
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapcookies"))
			{
				msg = Language.Get("cookies", "Menu");
				tip = Language.Get("BuySucessTip", "Tip");
				// RestoreStamina stores "cookies" as a boxed int, which UnboxInt32 reads back.
				// That purchase therefore adds 5 stamina.
				cookies = RuntimeServices.UnboxInt32(curTransaction.detail.GetProduct()["cookies"]);
				Database.Instance().AddStamina(cookies);
				au.PlaySound(au.upgradeClip);
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tip, cookies, msg));
				UnityEngine.Debug.Log((System.Object)"Type:iapcookies");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapupgradecats"))
			{
				// UpgradeCatToMax stores the enum as a boxed int. Unboxing it straight to
				// WeaponType works only while the enum's underlying type is int.
				WeaponType cat = (WeaponType)curTransaction.detail.GetProduct()["cat"];
				mn.catUpgradeMenu.UpgradeCatToMax(cat);
				UnityEngine.Debug.Log((System.Object)"Type:iapupgradecats");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapupgradeship"))
			{
				// The ship ID that UpgradeShipToMax put in the product.
				star = RuntimeServices.UnboxInt32(curTransaction.detail.GetProduct()["ship"]);
				mn.shipUpgradeMenu.UpgradeToFull(star);
				UnityEngine.Debug.Log((System.Object)"Type:iapupgradeship");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapreborn"))
			{
				PlayerController.Instance().Reborn();
				UnityEngine.Debug.Log((System.Object)"Type:iapreborn");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapbuyship"))
			{
				// The ship ID and the slot index shown below are fixed in code; the product built
				// by BuyShip carries neither. The ship is marked Bought, becomes the player's
				// current ship, and the select board is refreshed.
				star = 100005;
				shipdata = Database.Instance().GetShipByID(star);
				shipdata.itemState = ItemState.Bought;
				MenuSystem.Instance().slotPanel.ShowNewShip(5);
				Database.Instance().player.curShip = star;
				MenuSystem.Instance().readyMenu.shipSelectBoard.GetShip();
				AudioManager.Instance().PlaySound(au.upgradeClip);
				UnityEngine.Debug.Log((System.Object)"Type:iapbuyship");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapslotcat"))
			{
				MenuSystem.Instance().catSlotMenu.PerformCrazySlot();
				UnityEngine.Debug.Log((System.Object)"Type:iapslotcat");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapitems"))
			{
				// Grants 5 of the named item and resumes the paused game. The failure and cancel
				// handlers also resume play for this type, so the game is resumed on every
				// outcome.
				int itemAmount = 5;
				string itemName = (string)RuntimeServices.Coerce(curTransaction.detail.GetProduct()["itemname"], typeof(string));
				ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(itemName).item, itemAmount);
				GameManager.Instance().GameResumeWithoutMenu();
				UnityEngine.Debug.Log((System.Object)"Type:iapitems");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapSpecialPackage"))
			{
				// The pack index set by BuySpecialPack picks which present PresentManager grants.
				int index = RuntimeServices.UnboxInt32(curTransaction.detail.GetProduct()["packIndex"]);
				PresentManager.Instance().PresentGot(index);
				UnityEngine.Debug.Log((System.Object)"Type:iapSpecialPackage");
			}
			else if (RuntimeServices.EqualityOperator(productType, "iapinfinitestamina"))
			{
				// Saves right away after setting the flag; the Done branch below saves again.
				Database.Instance().player.infiniteStamina = true;
				Database.Instance().Save();
				mn.staminaPanel.RefreshMenu();
				mn.infoMenu.UpdateStaminaText();
			}
			else
			{
				// The record keeps its previous state, so it is neither counted by FirstBuy nor
				// Done.
				failed = true;
			}
		}
		if (failed)
		{
			DebugMgr.LogError("ShopManager Transaction Failed Type Not Found");
		}
		else
		{
			// Marking Done after the reward is granted means FirstBuy and
			// GetTransactionStateByType count this purchase from now on.
			curTransaction.state = TransactionState.Done;
			Database.Instance().Save();
		}
		UnityEngine.Debug.Log((System.Object)"PurchaseItemSuccess end");
	}
	
	/// <summary>
	/// Not subscribed to any SDK event in this class. For reborn and item purchases it unpauses
	/// play as the cancel handler does, then also shows the payment-failed message.
	/// </summary>
	public virtual void PurchaseItemFailed ()
	{
		if (RuntimeServices.EqualityOperator(curTransaction.detail.GetProduct()["type"], "iapreborn"))
		{
			PlayerController.Instance().ResumeCountDown();
		}
		if (RuntimeServices.EqualityOperator(curTransaction.detail.GetProduct()["type"], "iapitems"))
		{
			GameManager.Instance().GameResumeWithoutMenu();
		}
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("PayFailedTip", "Tip"));
		curTransaction.state = TransactionState.NotDeal;
		Database.Instance().Save();
	}
	
	/// <summary>
	/// Handler for the SDK cancel event. Paused flows are resumed so the player is not left stuck,
	/// and the record is set to NotDeal and saved.
	/// </summary>
	public virtual void PurchaseItemCancel ()
	{
		if (RuntimeServices.EqualityOperator(curTransaction.detail.GetProduct()["type"], "iapreborn"))
		{
			PlayerController.Instance().ResumeCountDown();
		}
		if (RuntimeServices.EqualityOperator(curTransaction.detail.GetProduct()["type"], "iapitems"))
		{
			GameManager.Instance().GameResumeWithoutMenu();
		}
		curTransaction.state = TransactionState.NotDeal;
		Database.Instance().Save();
	}
	
	public virtual System.Collections.IEnumerator ValidateTransaction (TransactionRecord _transaction, bool _background, float _delay, bool _autoRetry)
	{
		AudioManager au = AudioManager.Instance();
		MenuSystem mn = MenuSystem.Instance();
		float res = 0;
		if (!RuntimeServices.EqualityOperator(_transaction, null))
		{
			string tip = null;
			if (RuntimeServices.EqualityOperator(_transaction.detail.GetProduct()["type"], "iapfish"))
			{
				tip = Language.Get("BuySucessTip", "Tip");
				string fishWord = Language.Get("fish", "Menu");
				if (_transaction.state == TransactionState.Todo)
				{
					UnityEngine.Debug.Log((System.Object)string.Format("validating record {0}...", _transaction.dealID));
					// The query carries only the record's dealID.
					string validateRequest = string.Format("https://validation.example/?coco_req=req_tra_res&&param_tn={0}", _transaction.dealID);
					HTTP.Request request = new HTTP.Request("GET", validateRequest);
					if (!_background)
					{
						mn.waitingPanel.ShowMenu();
					}
					{
						// _delay is 0 on first attempts and 5 on automatic retries.
						yield return new UnityEngine.WaitForSeconds(_delay);
						// The completion callback is empty; the loop below polls isDone once per
						// frame instead.
						request.Send(new HTTP.Request.ProcessRequestDelegate(this.OnValidateRequestDone));
						while (!request.isDone)
						{
							yield return null;
						}
					}
					string responseText = null;
					int status = 0;
					status = request.response.status;
					responseText = request.response.Text.Trim();
					if (!_background)
					{
						mn.waitingPanel.HideMenu();
					}
					// A non-200 answer ends the coroutine without AddRequestCount and without
					// auto-retry, so network errors never re-queue automatically.
					if (status != 200)
					{
						if (!_background)
						{
							MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("NetworkErrorTip", "Tip"), status));
							MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("ValidateRetryTip", "Tip"), _transaction.dealID), new CallableAction(this.RetryValidate));
						}
						yield break;
					}
					else
					{
						_transaction.AddRequestCount();
						// Only the exact body "success", after trimming whitespace, counts as
						// valid.
						if (responseText == "success")
						{
							// The state is checked again because it can change while the coroutine
							// is waiting on the delay and request.
							if (_transaction.state == TransactionState.Todo)
							{
								Database.Instance().AddFish(_transaction.fish);
								au.PlaySound(au.upgradeClip);
								MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tip, fishWord, _transaction.detail.GetProduct()["fish"]));
								float.TryParse((string)RuntimeServices.Coerce(_transaction.detail.GetProduct()["price"], typeof(string)), out res);
								{
									double cur = res;
									int orderID = 0;
									string itemName = (string)RuntimeServices.Coerce(_transaction.detail.GetProduct()["productname"], typeof(string));
									int amount = RuntimeServices.UnboxInt32(_transaction.detail.GetProduct()["fish"]);
									// Unlike PurchaseItemSuccess, the quantity reported here is
									// the product's fish count.
									Stats.Analytics.iap(((double)cur), orderID, itemName, amount, ((double)res));
								}
								_transaction.state = TransactionState.Done;
								Database.Instance().Save();
								MenuSystem.Instance().fishPanel.RefreshMenu();
								if (ShopManager.Instance().FirstBuy())
								{
									Database.Instance().AddStamina(30);
								}
							}
						}
						else
						{
							if (!_background)
							{
								au.PlaySound(au.errorClip);
								MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(Language.Get("ValidateRetryTip", "Tip"), _transaction.dealID), new CallableAction(this.RetryValidate));
							}
							if (_autoRetry)
							{
								UnityEngine.Debug.Log((System.Object)"AutoRetry");
								// SendMessage looks the method up by its name string, so renaming
								// AutoRetryValidate would break this call without a compile error.
								gameObject.SendMessage("AutoRetryValidate", _transaction);
							}
							UnityEngine.Debug.Log((System.Object)string.Format("result: {0} FAILD", _transaction.dealID));
							Database.Instance().Save();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns 8 random bytes into an Int64 and takes its absolute value through float, so the result
	/// has about 7 significant digits of precision before being cast back to long. It returns that
	/// value's decimal string.
	/// </summary>
	public virtual string GetRandomID ()
	{
		System.Random rand = new System.Random();
		byte[] bytes = new byte[8];
		rand.NextBytes(bytes);
		return ((long)Mathf.Abs((float)System.BitConverter.ToInt64(bytes, 0))).ToString();
	}
	
	public virtual void ValidateAllTransactions ()
	{
	}
	
	/// <summary>
	/// Same product layout as all the Buy methods below: "type" selects the PurchaseItemSuccess
	/// branch, "productname" and string "price" feed analytics, and "productid" is the code map
	/// encoded as JSON. Extra keys such as "itemname" carry that branch's argument.
	/// </summary>
	public virtual void BuyItem (string _itemName)
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"001");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"008");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL11");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"136473");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapitems");
		((System.Collections.Hashtable)product).Add((System.Object)"itemname", (System.Object)_itemName);
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"补充");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"5");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// "cookies" is stored as a boxed int so the iapcookies branch can unbox it.
	/// </summary>
	public virtual void RestoreStamina ()
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"010");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"010");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"137378");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"136479");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapcookies");
		((System.Collections.Hashtable)product).Add((System.Object)"cookies", (System.Object)5);
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"立即补满");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"1");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	public virtual void BuyFishPack (int _fish)
	{
	}
	
	/// <summary>
	/// Indexes 1 to 6 each set one pack. For any other index no product is set before RequestDeal
	/// is called. "packIndex" is stored as a boxed int and read back with UnboxInt32 when the
	/// purchase succeeds.
	/// </summary>
	public virtual void BuySpecialPack (int _packIndex)
	{
		ShopIAPItem myItem = new ShopIAPItem();
		string productid = null;
		Hash productCode = null;
		Hash product = null;
		switch (_packIndex)
		{
			case 1:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"012");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"007");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162727");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162712");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"新手大礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"6");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
			case 2:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"009");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"002");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162728");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162713");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"猫咪礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"20");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
			case 3:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"006");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"020");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162729");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162714");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"豪华礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"25");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
			case 4:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"004");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"021");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162730");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162715");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"飞船礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"30");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
			case 5:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"002");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"022");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162731");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162716");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"超值鱼礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"30");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
			// Shares its product name with the special iapfish branch in PurchaseItemSuccess, but
			// its type is iapSpecialPackage, so on success it goes to PresentManager instead.
			case 6:
				productCode = new Hash();
				((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"011");
				((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"010");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL13");
				((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162716");
				productid = JSONHelper.JsonEncode((System.Object)productCode);
				product = new Hash();
				((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapSpecialPackage");
				((System.Collections.Hashtable)product).Add((System.Object)"packIndex", (System.Object)_packIndex);
				((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"小猫鱼礼包");
				((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"0.1");
				((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
				myItem.SetProduct((System.Collections.Hashtable)product);
				break;
		}
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// Carries no ship ID; the iapbuyship branch chooses the ship itself.
	/// </summary>
	public virtual void BuyShip ()
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"007");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"023");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"5162732");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162717");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapbuyship");
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"获得");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"30");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// If the payment fails or is cancelled, the handlers call ResumeCountDown so the pending
	/// continue countdown carries on.
	/// </summary>
	public virtual void Reborn ()
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"014");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"009");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL12");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162718");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapreborn");
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"原地复活");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"2");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// The enum is stored as an int so it can pass through the JSON-style hashtable and be cast
	/// back on success.
	/// </summary>
	public virtual void UpgradeCatToMax (WeaponType _weaponType)
	{
		ShopIAPItem myItem = new ShopIAPItem();
		int cat = (int)_weaponType;
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"013");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"003");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL6");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162719");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapupgradecats");
		((System.Collections.Hashtable)product).Add((System.Object)"cat", (System.Object)cat);
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"一键升满");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"30");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// On success the iapslotcat branch runs the cat slot menu's PerformCrazySlot.
	/// </summary>
	public virtual void CrazySlotCat ()
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"005");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"026");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL4");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162720");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapslotcat");
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"疯狂抽");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"20");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// "ship" holds the ship ID that the iapupgradeship branch passes to UpgradeToFull.
	/// </summary>
	public virtual void UpgradeShipToMax (int _shipID)
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"013");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"003");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL6");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162721");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapupgradeship");
		((System.Collections.Hashtable)product).Add((System.Object)"ship", (System.Object)_shipID);
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"一键满级");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"20");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// On success the player's infiniteStamina flag is set and saved, and the stamina UI is
	/// refreshed.
	/// </summary>
	public virtual void InfiniteStamina ()
	{
		ShopIAPItem myItem = new ShopIAPItem();
		Hash productCode = new Hash();
		((System.Collections.Hashtable)productCode).Add((System.Object)"cm", (System.Object)"015");
		((System.Collections.Hashtable)productCode).Add((System.Object)"unicom", (System.Object)"005");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcom", (System.Object)"TOOL8");
		((System.Collections.Hashtable)productCode).Add((System.Object)"telcomAlter", (System.Object)"5162721");
		string productid = JSONHelper.JsonEncode((System.Object)productCode);
		Hash product = new Hash();
		((System.Collections.Hashtable)product).Add((System.Object)"type", (System.Object)"iapinfinitestamina");
		((System.Collections.Hashtable)product).Add((System.Object)"productname", (System.Object)"无限能量饼干");
		((System.Collections.Hashtable)product).Add((System.Object)"price", (System.Object)"8");
		((System.Collections.Hashtable)product).Add((System.Object)"productid", (System.Object)productid);
		myItem.SetProduct((System.Collections.Hashtable)product);
		myItem.RequestDeal();
	}
	
	/// <summary>
	/// Fills the confirmation template with a price and product name. The values here are literals
	/// kept apart from the product hashtables, so a price change must be made in both places. An
	/// unknown key returns the template with its {0} and {1} placeholders still in it. For example,
	/// "Continue" gives price "2".
	/// </summary>
	public virtual string PurchaseMessage (string _product)
	{
		string str = "您即将跳转到支付界面，购买价值为{0}元的商品:“{1}”，是否确认？";
		switch (_product)
		{
			case "ShipUpgradeToMax":
				str = string.Format(str, "20", "一键满级");
				{
					break;
				}
			case "CatUpgradeToMax":
				str = string.Format(str, "20", "一键满级");
				{
					break;
				}
			case "ResupplyStamina":
				str = string.Format(str, "1", "立即补满");
				{
					break;
				}
			case "GetShip6":
				str = string.Format(str, "30", "获得");
				{
					break;
				}
			case "ResupplyItem":
				str = string.Format(str, "5", "补充");
				{
					break;
				}
			case "CrazySlot":
				str = string.Format(str, "20", "疯狂抽");
				{
					break;
				}
			case "Continue":
				str = string.Format(str, "2", "原地复活");
				{
					break;
				}
			case "InfiniteStamina":
				str = string.Format(str, "8", "无限能量饼干");
				{
					break;
				}
		}
		return str;
	}
	
	/// <summary>
	/// Returns the private flag as it stands.
	/// </summary>
	public virtual bool GooglePlayIABIsAvailable ()
	{
		return this.iABIsAvailable;
	}
	
	public virtual void Main ()
	{
	}
	
	/// <summary>
	/// Request completion callback that does nothing; ValidateTransaction waits by polling isDone.
	/// </summary>
	internal void OnValidateRequestDone (HTTP.Request request) {}
	
	/// <summary>
	/// Adapter that lets an Action be passed where Boo's ICallable is expected, as in
	/// MessageManager buttons and ProfileManager's callback. Call ignores its arguments and returns
	/// null.
	/// </summary>
	private sealed class CallableAction : Boo.Lang.ICallable
	{
		private readonly System.Action action;
		
		public CallableAction (System.Action _action)
		{
			this.action = _action;
		}
		
		public object Call (object[] args)
		{
			this.action();
			return null;
		}
	}
}
