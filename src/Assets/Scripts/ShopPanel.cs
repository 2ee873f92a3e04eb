/*
 * Drives the in-game shop menu. Showing it checks online status, resets the login widgets and
 * fills the localized first-purchase texts. It then reloads config and discounts on every
 * ShopPack. While enabled, it listens to the PaySDKManager login, logout and user-name events, and
 * it drops them again on disable. Purchase progress is mirrored on the shared waiting panel from
 * MenuSystem. Hiding the panel asks ShopManager to validate all transactions before the base hide
 * runs.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ShopPanel : BasePanel
{
    public ShopPack[] shopItems;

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

    public bool gotPrice;

    public GameObject titleObj;

    private Database data;

    /// <summary>
    /// Only Loading shows the wheel. Every handled state leaves errorObj inactive, and a value
    /// outside the three states changes nothing.
    /// </summary>
    public virtual void SetLoadingState(ShopNetworkState _networkState)
    {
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

    public override void Start()
    {
        titleObj.SetActive(true);
        // Add callback to backBtn
		backBtn.releaseFunc = new CallableAction(HideMenu);
        // refreshBtn is optional and is null-checked. backBtn, redeemBtn and redeemPanel must be
        // assigned, because binding redeemPanel.ShowMenu needs the instance.
        if (refreshBtn != null)
        {
            refreshBtn.gameObject.SetActive(false);
        }

        redeemBtn.releaseFunc = new CallableAction(redeemPanel.ShowMenu);
    }

    public virtual void Restore()
    {
    }

    public virtual void GetUserName(string _name)
    {
        textUsername.text = _name;
    }

    public virtual void UpdateLoginState()
    {
        // Both the user panel and the login button end up hidden whatever the login result, so
        // every caller leaves them inactive.
        userPanel.SetActive(false);
        loginBtn.gameObject.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each OnEnable adds one handler per event, and OnDisable removes it. Removal works on a
        // new delegate because delegate equality compares target and method, so repeated enable
        // and disable cycles do not stack handlers.
        PaySDKManager.loginEvent += new Action<string>(LoginCallback);
        PaySDKManager.logoutEvent += new Action(UpdateLoginState);
        PaySDKManager.currentUserNameEvent += new Action<string>(GetUserName);
    }

    public virtual void OnDisable()
    {
        PaySDKManager.loginEvent -= new Action<string>(LoginCallback);
        PaySDKManager.logoutEvent -= new Action(UpdateLoginState);
        PaySDKManager.currentUserNameEvent -= new Action<string>(GetUserName);
    }

    /// <summary>
    /// Closes the shared waiting panel opened by TransactionPurchasing when a purchase is
    /// cancelled.
    /// </summary>
    public virtual void TranactionCanceled()
	{
		var menuSystem = MenuSystem.Instance();
		menuSystem.waitingPanel.HideMenu();
	}

	public virtual void TransactionPurchasing()
	{
		var menuSystem = MenuSystem.Instance();
		menuSystem.waitingPanel.ShowMenu();
	}

	public virtual void LoadStoreEvent(string _msg)
    {
    }

    public virtual void ReceiveProductInfoCallback(string _info)
    {
        SetLoadingState(ShopNetworkState.Success);
    }

    public virtual void LoginCallback(string _params)
    {
        // The login parameters are ignored. Only the widget state is refreshed.
        UpdateLoginState();
    }

    public virtual void Logout()
    {
        UpdateLoginState();
    }

    public override void HideMenu()
    {
        // Pending transactions are validated before the base hide, so this check runs each time
        // the shop is closed.
        ShopManager.Instance().ValidateAllTransactions();
        base.HideMenu();
    }

    public virtual void UpdateMenu()
    {
        int i = 0;
        // The two branches differ only in whether removeAdsObj is shown and in the debug message.
        // removeAdsObj2 is hidden either way, and every ShopPack reloads its config and discount
        // in both. An empty shopItems array just skips the loop.
        if (ShopManager.Instance().FirstBuy())
        {
            removeAdsObj.SetActive(true);
            removeAdsObj2.SetActive(false);
            for(i=0; i < shopItems.Length; ++i)
            {
                shopItems[i].LoadConfig();
                shopItems[i].CheckDiscount();
            }

            if (Stats.Analytics.DEBUG) Debug.Log("First Buy");
        }
        else
        {
            removeAdsObj.SetActive(false);
            removeAdsObj2.SetActive(false);
            if (Stats.Analytics.DEBUG) Debug.Log("Not First Buy");

            for (i = 0; i < shopItems.Length; ++i)
            {
                shopItems[i].LoadConfig();
                shopItems[i].CheckDiscount();
            }
        }
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
        ConfigHelper.Instance().CheckOnline();
        UpdateLoginState();
        // Character-based languages join the two words with no space. Otherwise a space is
        // inserted, e.g. "First Purchase" + " " + "Reward".
        if (Language.IsCharacterBasedLanguage())
        {
            tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + Language.Get("Reward", "Menu");
            // string.Format fills the localized tip template's placeholders with the literal "30"
            // and the localized word for cookies.
            tFirstPurchaseReward.text = string.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));
        }
        else
        {
            tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + " " + Language.Get("Reward", "Menu");
            tFirstPurchaseReward.text = string.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));            
        }
        // Runs last, after the base show and the login reset, so the pack contents are refreshed
        // each time the menu opens.
        UpdateMenu();
    }
}
