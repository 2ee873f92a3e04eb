/*
 * Drives the main menu's top info bar, which shows fish, coins, stamina, player level and
 * experience, and counts down both the stamina recharge and any active discount. Start wires the
 * three resource buttons to panels held by MenuSystem, and ShowMenu, the Update* methods and the
 * per-frame Update read values from Database and StaminaManager. The discount countdown runs only
 * after GetDiscountCallback sets getDiscount. RestoreDiscount then clears it through
 * ProfileManager, ShopManager and the ready menu, so only one discount, the one at index 0, is
 * tracked at a time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InfoMenu : MonoBehaviour
{		
	public CustomButton coinsBtn;
	public CustomButton fishBtn;
	public CustomButton staminaBtn;
	
	
	public exSpriteFont textFish;
	public exSpriteFont textCoins;
	public exSpriteFont textLevel;
	public exSpriteFont textPoint;
	public exSpriteFont tStamina;
	public exSpriteFont tRemains;
	
	public exSprite pointbar;
	
	/// <summary>
	/// Public but not read or written anywhere in this class.
	/// </summary>
	public System.TimeSpan timeToGo;
	
	public exSpriteFont textMission;
	public exSpriteFont textReward;
	
	/// <summary>
	/// Set only by GetDiscountCallback, and read by Update only while getDiscount is true.
	/// </summary>
	System.DateTime discountEndTime;
	public exSpriteFont tDiscountRemains;
	/// <summary>
	/// Gates the discount countdown in Update. It is set by GetDiscountCallback and cleared by
	/// RestoreDiscount, so RestoreDiscount runs once when the timer expires.
	/// </summary>
	bool getDiscount;
	
	/// <summary>
	/// MenuSystem's coinPanel, fishPanel and staminaPanel must already be assigned, because their
	/// ShowMenu methods are bound as the buttons' release actions here.
	/// </summary>
	public virtual void Start ()
	{	
		MenuSystem instance = MenuSystem.Instance();
		
		coinsBtn.releaseFunc = new CallableAction(instance.coinPanel.ShowMenu);
		fishBtn.releaseFunc = new CallableAction(instance.fishPanel.ShowMenu);
		staminaBtn.releaseFunc = new CallableAction(instance.staminaPanel.ShowMenu);
	}
	 
	/// <summary>
	/// Only shows a confirmation message. The fish are spent in ConfirmFullStamina, which runs only
	/// if the player accepts.
	/// </summary>
	public virtual void ShowAddStamina()
	{
		MessageManager.Instance().AddMessage(
			Language.Get("Message", "Menu"),
			Language.Get("Spend 2 fish to recharge stamina?", "Menu"),
			new CallableAction(ConfirmFullStamina));
	}
	
	
	public virtual void ShowMenu ()
	{
		gameObject.SetActive(true);
		
		UpdateText();
	}
	
	public virtual void HideMenu ()
	{	
		gameObject.SetActive(false);
	}
	
	public virtual void FullStamina ()
	{	
		StaminaManager.Instance().FullStamina();
	}
	
	/// <summary>
	/// Refuses with the error sound when the player has fewer than 2 fish, so the balance never
	/// goes negative. Otherwise it deducts the 2 fish before refilling stamina, and the final Save
	/// persists both changes together.
	/// </summary>
	public virtual void ConfirmFullStamina ()
	{
		AudioManager instance = AudioManager.Instance() ;
		if (Database.Instance().player.GetFish() < 2)
		{
			instance.PlaySound(instance.errorClip);
			return;
		}
		
		Database.Instance().AddFish(-2);
		Stats.Analytics.LogEvent("ConfirmRechargeStamina");
		// The DataAnalytics event is sent only when that instance exists. The Stats log above is
		// sent unconditionally.
		if (DataAnalytics.Instance() != null)
		{
			DataAnalytics analytics = DataAnalytics.Instance();
			Hashtable data = new Hashtable();
			data.Add("Event","RechargeStamina");
			analytics.AddEvent(data);
		}
		FullStamina();
		Database.Instance().Save();
	}
	

	public virtual void AddStamina ()
	{
		int maxStamina = StaminaManager.Instance().GetCurrentStamina();
	}
	
	public virtual void ReduceStamina ()
	{
		int maxStamina = StaminaManager.Instance().GetCurrentStamina();
	}
	
	public virtual void UpdateCoinsText ()
	{
		// The punch animation plays each time the value is refreshed, even when the number did not
		// change.
		iTween.PunchScale(textCoins.gameObject, new Vector3(1.1f,1.1f,1), 1);
		// The "n0" format adds group separators and no decimals, so 12345 shows as "12,345" under
		// an English culture.
		textCoins.text = Database.Instance().player.GetCoins().ToString("n0");
	}
	
	public virtual void UpdateFishText ()
	{
		iTween.PunchScale(textFish.gameObject, new Vector3(1.1f,1.1f,1), 1);
		textFish.text = Database.Instance().player.GetFish().ToString();
	}
	
	public virtual void UpdateStaminaText ()
	{
		// With infinite stamina the label reads MAX and skips the punch animation.
		if (Database.Instance().player.infiniteStamina)
			tStamina.text = "MAX";
		else {
			iTween.PunchScale(tStamina.gameObject, new Vector3(1.1f,1.1f,1), 1);
			tStamina.text = Database.Instance().player.GetStamina().ToString();
		}
	}
	
	public virtual void UpdateLevelText ()
	{	
		Database db = Database.Instance();
		
		int curLevel = db.GetPlayerLevel();
		// At the maximum level no next-level target is shown, so the points read "0/0".
		if (curLevel == db.GetPlayerMaxLevel())
		{
			textLevel.text = "MAX";
			textPoint.text = "0/0";
		}
		else
		{
			textLevel.text = string.Format("{0}", curLevel);
			textPoint.text = string.Format("{0}/{1}", db.player.GetLevelExp(), db.GetCurLevelExp());
		}
		// The bar is 120 units wide at full progress: a progress of 0.5 gives scale.x = 60. Only
		// the x scale changes, and y keeps its prefab value.
		float width = (db.GetPlayerLevelProgress() * 120) ;
		Vector2 scale = pointbar.scale;
		scale.x = width ;
		pointbar.scale = scale;
	}
	
	/// <summary>
	/// Refreshes every label at once and, unlike the single-value methods, does not punch the fish
	/// or coin labels. Only the stamina label animates, and only when stamina is finite.
	/// </summary>
	public virtual void UpdateText ()
	{
		Database db = Database.Instance();
		
		textFish.text = db.player.GetFish().ToString();
		textCoins.text = db.player.GetCoins().ToString("n0");
		
		int curLevel = db.GetPlayerLevel();
		if (curLevel == db.GetPlayerMaxLevel())
		{
			textLevel.text = "MAX";
			textPoint.text = "0/0";
		}
		else
		{
			textLevel.text = string.Format("{0}", curLevel);
			textPoint.text = string.Format("{0}/{1}", db.player.GetLevelExp(), db.GetCurLevelExp());
		}
		float width = (db.GetPlayerLevelProgress() * 120) ;
		Vector2 scale = pointbar.scale;
		scale.x = width ;
		pointbar.scale = scale;
		
		if (Database.Instance().player.infiniteStamina)
			tStamina.text = "MAX";
		else {
			iTween.PunchScale(tStamina.gameObject, new Vector3(1.1f,1.1f,1), 1);
			tStamina.text = Database.Instance().player.GetStamina().ToString();
		}
	}
	
	/// <summary>
	/// Only the first discount that ProfileManager reports is used. For a product category
	/// containing "fish", the countdown starts only once ShopManager has its prices (gotPrice).
	/// Otherwise getDiscount stays false and no timer runs.
	/// </summary>
	public virtual void GetDiscountCallback()
	{
		Debug.Log("[InfoMenu.GetDiscountCallback]");
		ProfileManager ins = ProfileManager.Instance();
		if (ins.getDiscountCount() > 0)
		{
			discountEndTime = (System.DateTime)ins.getDiscountEndTimeByIndex(0);
			// check level
			bool levelCondition = true;
			// check ui
			bool uiCondition = true;
			Hashtable discountInfo = ins.getDiscountInfoByIndex(0);
			string productCategory = (string)discountInfo["productCategory"];
			if (productCategory.Contains("fish"))
			{
				ShopManager mng = ShopManager.Instance();
				if (!mng.gotPrice)
					uiCondition = false;
			}
			if (levelCondition)
			{
				if (uiCondition)
					getDiscount = true;
			}
		}
	}
	
	/// <summary>
	/// Ends the discount in a fixed order: mark it finished in the profile, restore shop prices,
	/// refresh the shop's discount display, then hide the ready menu's discount button and panel.
	/// Clearing getDiscount last stops Update from calling this again.
	/// </summary>
	public virtual void RestoreDiscount()
	{
		// finished
		ProfileManager ins = ProfileManager.Instance();
		ins.finishDiscount();
		// shop item
		ShopManager.Instance().RecoverFromDiscount();
		ShopManager.Instance().RefreshDiscountUI();
		// discount panel
		MenuSystem ms = MenuSystem.Instance();
		ms.readyMenu.discountBtn.gameObject.SetActive(false);
		ms.readyMenu.discountPanel.HideMenu();
		getDiscount = false;
	}

	public virtual void Update ()
	{
		// Only the minutes and seconds of the remaining recharge time are formatted through the
		// localized "StaminaRemains" pattern.
		System.TimeSpan remains = Database.Instance().player.nextRechargeTime - System.DateTime.Now;
		if (Database.Instance().player.infiniteStamina)
			tRemains.text = string.Empty;
		else if (Database.Instance().player.GetStamina() < StaminaManager.Instance().maxStamina) {
			string remainTime = Language.Get("StaminaRemains", "Menu");
			tRemains.text = string.Format(remainTime, remains.Minutes, remains.Seconds);
		}
		else
			tRemains.text = "MAX";
		
		if (getDiscount)
		{
			System.TimeSpan discountTimeRemains = discountEndTime - System.DateTime.Now;
			// Shows hours, minutes and seconds as two digits each: 1 h 5 min 9 s left gives
			// "01:05:09".
			tDiscountRemains.text = string.Format("{0:D2}:{1:D2}:{2:D2}", discountTimeRemains.Hours, discountTimeRemains.Minutes, discountTimeRemains.Seconds);
			if (discountTimeRemains.TotalSeconds <= 0)
				RestoreDiscount();
		}
	}
	
	/// <summary>
	/// Advances to the next mission through MissionManager without checking whether the current one
	/// is cleared.
	/// </summary>
	public virtual void SkipMission ()
	{
		MissionManager.Instance().SetNextMission();
	}
	
	public virtual void Main ()
	{
        	 
	}
}
