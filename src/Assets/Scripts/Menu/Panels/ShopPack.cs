/*
 * Models one shop offer, either a real-money fish pack or a fish-priced coin or cookie pack.
 * LoadConfig fills the amounts from the shop config entry whose product matches this pack.
 * CheckDiscount and RecoverFromDiscount then overwrite and restore those amounts from the
 * profile's first discount entry. Buy either starts a payment request or spends fish directly and
 * saves the database. The `detail` field set by LoadConfig must exist before Buy or RequestDeal
 * run.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable()]
public class ShopPack : MonoBehaviour
{
	public int coins;
	public int fish;
	public int stamina;
	public int payFish;
	public float payMoney;
	public exSprite iconGet;
	public exSprite iconPay;
	public exSpriteFont textPay;
	public exSpriteFont textGet;
	public string product;
	public exSpriteFont tDiscount;
	public exSprite graphics;
	public string discountPrice;
	public string discountProductId;
	public int discountAmount;
	public string originalProductId;
	public int originalAmount;
	public string originalPrice;
	
	public string cnProduct;
	public string cnProductName;
	public ShopIAPItem detail;
	public Database data;
	public float price;
	public string priceString;
	
	public bool iap;
	public exSpriteFont tSave;
	
	public virtual void Start()
	{
	}
	
	public virtual void SetCoins( int _coins)
	{
		coins = _coins;
	}
	
	public virtual void SetCookies( int _cookies)
	{
		// Cookies are stored in the stamina field, which Buy later adds as stamina.
		stamina = _cookies;
	}
	
	public virtual void SetFish( int _fish)
	{
		fish = _fish;
	}
	
	public virtual void SetPayFish( int _payFish)
	{
		payFish = _payFish;
	}
	
	/// <summary>
	/// Same effect as SetPayFish: a discounted price replaces the fish cost.
	/// </summary>
	public virtual void SetDiscountFish( int _payFish)
	{
		payFish = _payFish;
	}
	
	/// <summary>
	/// The loop does not stop at the first match, so a later config entry with the same product
	/// overwrites an earlier one. Keys missing from the hash read as null, and Convert turns null
	/// into 0.
	/// </summary>
	public virtual void LoadConfig()
	{
		tDiscount.gameObject.SetActive(false);
		
		int i;
		ConfigHelper configHelper = ConfigHelper.Instance();
		for(i = 0;i < configHelper.shopConfig.configData.Length;i++)
		{
			if(configHelper.shopConfig.configData[i].product == product)
			{
				detail = configHelper.shopConfig.configData[i].detail;
				
				Hashtable h = detail.GetProduct();
				if(object.Equals(h["type"], "iapfish"))
				{
					SetFish(Convert.ToInt32(h["fish"]));
					
					float save = Convert.ToSingle(h["save"]);
					// The save badge is only switched on here and never switched off. A save of
					// 0.25 formats with P0 as a whole percent, for example "+25%".
					if(save > 0)
					{
						tSave.transform.parent.gameObject.SetActive(true);
						tSave.text = "+" + save.ToString("P0");
					}
				}
				else if(object.Equals(h["type"], "fishbuycoins"))
				{
					SetCoins(Convert.ToInt32(h["coins"]));
					SetPayFish(Convert.ToInt32(h["payFish"]));
				}
				else if(object.Equals(h["type"], "fishbuycookies"))
				{
					SetCookies(Convert.ToInt32(h["cookies"]));
					SetPayFish(Convert.ToInt32(h["payFish"]));
				}
			}
		}
	}
	
	/// <summary>
	/// Undoes CheckDiscount. For the special IAP pack it restores the original id, amount and price
	/// text, but only once store prices have arrived. For fish-priced packs it reloads the config
	/// amounts and moves the price text back to x = 0.
	/// </summary>
	public virtual void RecoverFromDiscount()
	{
		if(iap)
		{
			if(ShopManager.Instance().gotPrice)
			{
				if( product == "com.nk.fishpackSpecial")
				{
					product = originalProductId; 
					fish = originalAmount;
					textGet.text = "x" + fish;
					textPay.text = originalPrice;
					
					tDiscount.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			
			tDiscount.gameObject.SetActive(false);
			LoadConfig();
			int xPos = 0;
			textPay.gameObject.transform.localPosition = new Vector3(xPos, textPay.gameObject.transform.localPosition.y, textPay.gameObject.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Only the first discount entry is read. The special fish pack shows the store-fetched special
	/// price as the discount text and grants the entry's amount. Any pack whose product equals the
	/// entry's category is also registered with the discount panel.
	/// </summary>
	public virtual void CheckDiscount()
	{
		MenuSystem menuSystem = MenuSystem.Instance();
		ProfileManager pMgr = ProfileManager.Instance();
		if(pMgr.getDiscountCount() > 0)
		{
			var discountItem = (Hashtable)pMgr.getDiscountInfoByIndex(0);
			Debug.Log("discount: " + discountItem);
			if( discountItem == null)
				return;
			
			string pCategory = (string)discountItem["productCategory"];
			Debug.Log("productCategory: " + pCategory);
			Debug.Log("product: " + product);
			
			if( pCategory  == null)
				return;
			
			ShopManager sMgr = ShopManager.Instance();
			float newPrice = 0f;
			float oldPrice = 0f;
			float discountAmount = 0f;
			
			// Applies even when the category names a different product. newPrice and oldPrice are
			// only read here; the amount is the value that is applied.
			if(product == "com.nk.fishpackSpecial" )
			{
				if( sMgr.gotPrice )
				{
				
					newPrice = Convert.ToSingle(discountItem["newPrice"]);
					oldPrice = Convert.ToSingle(discountItem["oldPrice"]);
					discountAmount = Convert.ToSingle(discountItem["amount"]);
					
					this.discountPrice = sMgr.specialFishPrice;
					tDiscount.text = discountPrice;
					
					this.discountAmount = (int) discountAmount;
					 
					fish =  this.discountAmount;
					textGet.text = "x" + fish;
					textPay.text = originalPrice;
					tDiscount.gameObject.SetActive(true);
					
					int xPos = -70;
					textPay.gameObject.transform.localPosition = new Vector3(xPos, textPay.gameObject.transform.localPosition.y, textPay.gameObject.transform.localPosition.z);
				}
			}
			
			if( product == pCategory)
			{
				
				newPrice = Convert.ToSingle(discountItem["newPrice"]);
				oldPrice = Convert.ToSingle(discountItem["oldPrice"]);
				discountAmount = Convert.ToSingle(discountItem["amount"]);
				Debug.Log("newPrice: " + newPrice);
				Debug.Log("oldPrice: " + oldPrice);
				
				if(!iap)
				{
					tDiscount.gameObject.SetActive(true);
					
					// Shifts the price text left to make room for the discount label;
					// RecoverFromDiscount moves it back to 0.
					int xPos = -50;
					textPay.gameObject.transform.localPosition = new Vector3(xPos, textPay.gameObject.transform.localPosition.y, textPay.gameObject.transform.localPosition.z);
					
					// The pack kind is found by substring. For example, amount 5000 and newPrice
					// 40 on a "coins" product give coins = 5000 and a cost of 40 fish, with fish
					// and cookies zeroed.
					if( product.Contains("coins"))
					{
					   SetCoins((int)discountAmount);
					   SetFish(0);
					   SetCookies(0);
						
					  SetDiscountFish((int)newPrice);
					}
					else if (product.Contains("stamina") )
					{    
						SetCookies((int)discountAmount);
						SetCoins(0);
						SetFish(0);
						
						SetDiscountFish((int) newPrice);
					}
					
				}
				
				// The panel gets this pack and both prices even for IAP packs, whose amounts are
				// left untouched above.
				menuSystem.discountPanel.SetShopPack(this);
				menuSystem.discountPanel.SetDiscount(newPrice, oldPrice);
			}
		}
	}
	
	/// <summary>
	/// Builds a payment item from the current fish amount, the cnProduct id and name, and the price
	/// under "sdkPrice" in the config detail. A new random transaction id is passed with it. It
	/// relies on LoadConfig having set detail.
	/// </summary>
	public virtual void RequestDeal() 
	{
		MenuSystem menuSystem = MenuSystem.Instance();
		string tempTransString = null;
		tempTransString = ShopManager.Instance().GetRandomID();

		ShopIAPItem itemDetail = new ShopIAPItem();
		string getFishNumber = (fish).ToString() + "条鱼";
		Debug.Log( getFishNumber);
		itemDetail.SetProduct(new Boo.Lang.Hash
			{
	          {"type","iapfish"},
	          {"fish",fish},
	          {"productid",cnProduct},
	          {"productname",cnProductName},
	          {"price", detail.GetProduct()["sdkPrice"].ToString()}
			});
        var record = itemDetail.RequestDeal(tempTransString);
    }
    
    public virtual void Buy()
    {
    	AudioManager audioManager = AudioManager.Instance();
		Hashtable h = detail.GetProduct();
		Database sData = Database.Instance();
		if(object.Equals(h["type"], "iapfish"))
			RequestDeal();
		else
		{
			//Open the success message.
			string pattern = Language.Get("BuySucessTip", "Tip");
			string buying = null;
			if(sData.player.GetFish() < payFish)
			{
				// The message's action opens the fish panel, so the "GET NOW" choice leads the
				// player to buy more fish.
				MessageManager.Instance().AddMessage( Language.Get("Message", "Menu"), Language.Get("Insufficient fish.","Menu"),new CallableAction(()=>
				{ MenuSystem.Instance().fishPanel.ShowMenu();}));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE","Menu"));
				audioManager.PlaySound(audioManager.errorClip);
			}
			else
			{
				if(object.Equals(h["type"], "fishbuycoins"))
				{
					buying = Language.Get("coins","Menu");
					// The tip pattern is filled with the amount as {0} and the localized item name
					// as {1}.
					MessageManager.Instance().AddMessage( Language.Get("Message", "Menu"), string.Format(pattern, coins, buying));
					sData.AddCoins(coins);
					
					Stats.Analytics.LogEventCount("SpendFish", payFish, "Item", "Coins");
					
					
					if(DataAnalytics.Instance() != null)
					{
						DataAnalytics data = DataAnalytics.Instance();
						data.AddEvent(new Boo.Lang.Hash
							{
								{"Event","IAPItem"},
								{"Coins", coins}
							});
					}
				}
				else if(object.Equals(h["type"], "fishbuycookies"))
				{
					buying = Language.Get("cookies","Menu");
					MessageManager.Instance().AddMessage( Language.Get("Message", "Menu"),string.Format(pattern,stamina,buying));
					sData.AddStamina(stamina);
					
					Stats.Analytics.LogEventCount("SpendFish", payFish, "Item", "Coins");
					
					if(DataAnalytics.Instance() != null)
					{
						DataAnalytics data = DataAnalytics.Instance();
						data.AddEvent(new Boo.Lang.Hash
							{
								{"Event","IAPItem"},
								{"Cookies", stamina}
							});
					}
				}
				// The fish cost is deducted, and the database saved, after either grant branch, so
				// it covers coin and cookie packs alike.
				sData.AddFish(-payFish);
				audioManager.PlaySound(audioManager.upgradeClip);				
				sData.Save();
			}
		}
    }
    
    
    public virtual void BuyOnce()
    {
    	ShopManager.Instance().BuySpecialPack(6);
	}
	
	public virtual void Main()
	{
	}
}
