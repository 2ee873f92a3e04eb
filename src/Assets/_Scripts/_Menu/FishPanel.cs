/*
 * Drives the fish shop panel. Start binds the back, redeem and per-pack buttons. OnEnable and
 * OnDisable add and remove the PaySDKManager login, logout and user-name handlers. ShowMenu
 * localizes the first-purchase texts and then calls RefreshMenu, which reloads every pack's config
 * and discount and writes prices and fish counts for the first four packs. HideMenu validates all
 * shop transactions before the base hide runs, and the transaction handlers only show or hide the
 * shared waiting panel.
 */
using System;
using Boo.Lang;
using Stats;
using UnityEngine;
using Object = UnityEngine.Object;
using Hashtable = System.Collections.Hashtable;
[Serializable]
public class FishPanel : ShopPackPanel
{
	public CustomButton[] shopItemBtns;
	public exSpriteFont[] textPay;
	public exSprite[] iconGet;
	public exSpriteFont[] textGet;
	public CustomButton greyBtn;
	public bool canBuy;
	public GameObject userPanel;
	public CustomButton loginBtn;
	public CustomButton logoutBtn;
	public CustomButton userBtn;
	public CustomButton refreshBtn;
	public exSpriteFont textUsername;
	public GameObject loadingWheel;
	public GameObject errorObj;
	public GameObject removeAdsObj;
	public GameObject removeAdsObj2;
	public exSpriteFont tCountDown;
	public exSpriteFont tFirstPurchase;
	public exSpriteFont tFirstPurchaseReward;
	public CustomButton redeemBtn;
	public RedeemPanel redeemPanel;
	public string specialFishPrice;
	public int specialFishAmount;
	public GameObject titleObj;
	private Database data;
	
	public virtual void Start ()
	{
		int i = 0;
		titleObj.SetActive(true);
		backBtn.releaseFunc = new CallableAction(HideMenu);
		if (refreshBtn != null)
		{
			refreshBtn.gameObject.SetActive(false);
		}
		redeemBtn.releaseFunc = new CallableAction(redeemPanel.ShowMenu);
		// Button i maps straight to shopPacks[i], so shopPacks must be at least as long as
		// shopItemBtns.
		for (i = 0; i < shopItemBtns.Length; i++)
		{
			ShopPack shopPack = ShopManager.Instance().shopPacks[i];
			// The one pack whose cnProductName matches this string is bound to BuyOnce, and every
			// other pack is bound to Buy.
			if (shopPack.cnProductName == "小猫鱼礼包")
			{
				shopItemBtns[i].releaseFunc = new CallableAction(shopPack.BuyOnce);
			}
			else
			{
				shopItemBtns[i].releaseFunc = new CallableAction(shopPack.Buy);
			}
		}
	}
	
	public override void OnEnable ()
	{
		base.OnEnable();
		PaySDKManager.loginEvent += LoginCallback;
		PaySDKManager.logoutEvent += UpdateLoginState;
		PaySDKManager.currentUserNameEvent += GetUserName;
	}
	
	public virtual void OnDisable ()
	{
		PaySDKManager.loginEvent -= LoginCallback;
		PaySDKManager.logoutEvent -= UpdateLoginState;
		PaySDKManager.currentUserNameEvent -= GetUserName;
	}
	
	public override void ShowMenu ()
	{
		base.ShowMenu();
		ConfigHelper.Instance().CheckOnline();
		UpdateLoginState();
		// Character-based languages join the two words with no space, and other languages put a
		// space between them. The reward tip is formatted the same way in both cases, with amount
		// 30 and the localized cookie label.
		if (Language.IsCharacterBasedLanguage())
		{
			tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + Language.Get("Reward", "Menu");
			tFirstPurchaseReward.text = String.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));
		}
		else
		{
			tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + " " + Language.Get("Reward", "Menu");
			tFirstPurchaseReward.text = String.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));
		}
		RefreshMenu();
	}
	
	public override void HideMenu ()
	{
		ShopManager.Instance().ValidateAllTransactions();
		base.HideMenu();
	}
	
	public virtual void RefreshMenu ()
	{
		ShopManager shopManager = ShopManager.Instance();
		// Both branches hide the two remove-ads objects and reload and re-check every pack; they
		// differ only in the debug message.
		if (shopManager.FirstBuy())
		{
			removeAdsObj.SetActive(false);
			removeAdsObj2.SetActive(false);
			int j = 0;
			for (j = 0; j < shopManager.shopPacks.Length; j++)
			{
				shopManager.shopPacks[j].LoadConfig();
				shopManager.shopPacks[j].CheckDiscount();
			}
			if (Analytics.DEBUG)
			{
				Debug.Log("First Buy");
			}
		}
		else
		{
			removeAdsObj.SetActive(false);
			removeAdsObj2.SetActive(false);
			if (Analytics.DEBUG)
			{
				Debug.Log("Not First Buy");
			}
			int i = 0;
			for (i = 0; i < shopManager.shopPacks.Length; i++)
			{
				shopManager.shopPacks[i].LoadConfig();
				shopManager.shopPacks[i].CheckDiscount();
			}
		}
		// Once present 6 has been collected, the first pack's button is swapped for the grey
		// button.
		if (PresentManager.Instance().GetPresentGot(6))
		{
			shopItemBtns[0].gameObject.SetActive(false);
			greyBtn.gameObject.SetActive(true);
		}
		else
		{
			shopItemBtns[0].gameObject.SetActive(true);
			greyBtn.gameObject.SetActive(false);
		}
		int k = 0;
		// Only the first four packs get labels, so textPay and textGet need at least four entries.
		for (k = 0; k < 4; k++)
		{
			ShopPack shopPack = shopManager.shopPacks[k];
			int _selectedObj = 0;
			textPay[k].transform.localPosition = new Vector3(_selectedObj, textPay[k].transform.localPosition.y, textPay[k].transform.localPosition.z);
			// The price text comes from the product table's sdkPrice entry with a ¥ prefix; for
			// example, sdkPrice 6 displays as ¥6. A missing sdkPrice key makes ToString throw.
			Hashtable productHash = shopPack.detail.GetProduct();
			textPay[k].text = string.Format("¥{0}", productHash["sdkPrice"].ToString());
			textGet[k].text = shopPack.fish.ToString();
		}
	}
	
	public virtual void SetLoadingState (ShopNetworkState _networkState)
	{
		// Loading shows the wheel, while Success and Failed both hide it. Every state leaves
		// errorObj hidden.
		if (_networkState == ShopNetworkState.Loading)
		{
			loadingWheel.SetActive(true);
			errorObj.SetActive(false);
		}
		else if (_networkState == ShopNetworkState.Success)
		{
			loadingWheel.SetActive(false);
			errorObj.SetActive(false);
		}
		else if (_networkState == ShopNetworkState.Failed)
		{
			loadingWheel.SetActive(false);
			errorObj.SetActive(false);
		}
	}
	
	public virtual void Restore ()
	{
	}
	
	public virtual void GetUserName (string _name)
	{
		textUsername.text = _name;
	}
	
	public virtual void UpdateLoginState ()
	{
		// Both objects are hidden whatever state the SDK reports, so the login and logout
		// callbacks always give the same result.
		userPanel.SetActive(false);
		loginBtn.gameObject.SetActive(false);
	}
	
	public virtual void TranactionCanceled ()
	{
		MenuSystem menu = MenuSystem.Instance();
		menu.waitingPanel.HideMenu();
	}
	
	public virtual void TransactionPurchasing ()
	{
		MenuSystem menu = MenuSystem.Instance();
		menu.waitingPanel.ShowMenu();
	}
	
	public virtual void LoadStoreEvent (string _msg)
	{
	}
	
	public virtual void LoginCallback (string _params)
	{
		UpdateLoginState();
	}
	
	public virtual void Logout ()
	{
		UpdateLoginState();
	}
}
