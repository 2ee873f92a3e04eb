/*
 * Runs the continue prompt shown while the player's countdown is running. ShowMenu prices a
 * continue in fish, which doubles with each continue already taken, and binds the yes and no
 * buttons to the player's reborn-with-fish and game-over actions. It also shows or hides the
 * upgrade and present shortcuts by tutorial and present state. Update rewrites the countdown text
 * every frame from the player's own countdown value. Each shortcut and the pay-to-continue path
 * first freezes that countdown. Only the "no" answer of the pay dialog resumes it.
 */
using UnityEngine;

[System.Serializable]
public class CountDownMenu : BasePanel {

	public exSpriteFont 	countDownText;
	
	///////Variables/////////
	float countDnwonToggle				=5;
	public float countDownInterval;
	
	public CustomButton countDownYesBtn;
	public CustomButton countDownNoBtn;
	public CustomButton countDownFreeBtn;
	public CustomButton payToRebornBtn;
	public CustomButton shipUpgradeBtn;
	public CustomButton catUpgradeBtn;
	
	public exSpriteFont fishText;
	
	public GameObject	countDownFishObj;
	public exSpriteFont	tReborn;
	public exSpriteFont	textFree;
	
	public CustomButton presentBtn;
	public UIButtonNum	presentBtnNum;
	public exSpriteFont	presentText;
	
	public virtual void Awake() {
		
	}
	
	// Use this for initialization
	public override void Start () {
		// These shortcut bindings are set once here; ShowMenu rebinds the yes, no and pay buttons
		// each time the menu opens.
		shipUpgradeBtn.releaseFunc		= new CallableAction(ShowShipUpgradeMenu);
		catUpgradeBtn.releaseFunc		= new CallableAction(ShowCatUpgradeMenu);
		presentBtn.releaseFunc			= new CallableAction(ShowPresentMenu);

        payToRebornBtn.releaseFunc = new CallableAction(PayToReborn);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		PlayerController player	= PlayerController.Instance();
		
		// The "n0" format gives a whole number with no decimals, so a countdown of 4.6 shows as
		// "5".
		countDownText.text 		= string.Format(Language.Get("COUNT_DOWN_MENU_TIP", "Menu"), player.countDnwonToggle.ToString("n0"));
	}
	
	public override void ShowMenu () {
		PlayerController player	= PlayerController.Instance();
		
		base.ShowMenu();
		// The cost doubles per continue already used: 0 continues gives 6 fish, 1 gives 12, 3
		// gives 48.
		int fishNeeded		= (int)(Mathf.Pow(2f, player.continueCount) * 6);
		// The cap holds the cost at 192, which is reached at 5 continues; 6 continues would give
		// 384 and is clamped.
		fishNeeded			= Mathf.Clamp(fishNeeded, 0, 192);
		
		countDownFreeBtn.gameObject.SetActive(false);
		fishText.text		= string.Format("x{0}", fishNeeded.ToString());
		
		tReborn.text		= Language.Get("YES", "Menu");
		tReborn.gameObject.SetActive(false);
		
		// Both answers are bound to the current PlayerController instance when the menu is shown.
		countDownYesBtn.releaseFunc		= new CallableAction(PlayerController.Instance().RebornWithFish);
		countDownNoBtn.releaseFunc		= new CallableAction(PlayerController.Instance().GameOver);
		payToRebornBtn.releaseFunc		= new CallableAction(PayToReborn);
		
		// The text is set here as well as in Update, so it is correct on the first shown frame.
		countDownText.text 			= string.Format(Language.Get("COUNT_DOWN_MENU_TIP", "Menu"), player.countDnwonToggle.ToString("n0"));
		
		payToRebornBtn.gameObject.SetActive(true);
		
		// The ship upgrade shortcut shows when tutorial entry 3 is zero or the UpgradeShip
		// tutorial stage is active; entry 1 and UpgradeCat gate the cat shortcut the same way.
		if (Database.Instance().tutorials[3] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip)) {
			shipUpgradeBtn.gameObject.SetActive(true);
		} else {
			shipUpgradeBtn.gameObject.SetActive(false);
		}
			
		if (Database.Instance().tutorials[1] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)) {
			catUpgradeBtn.gameObject.SetActive(true);
		} else {
			catUpgradeBtn.gameObject.SetActive(false);
		}
		
		int presentCount		= PresentManager.Instance().GetPresentGotNum();
		
		// The badge number is set even when the button ends up hidden.
		presentBtnNum.ShowWithNum(presentCount);
		// The present button shows only when the present manager allows it on this screen and at
		// least one present has been received.
		if (PresentManager.Instance().ShowInResult) {
			if (presentCount == 0) {
				presentBtn.gameObject.SetActive(false);
			} else {
				presentBtn.gameObject.SetActive(true);
			}
		} else {
			presentBtn.gameObject.SetActive(false);
		}
	}
	
	public virtual void BackToCountDownMenu() {
	}
	
	public virtual void DisplayCountDownMenuWithFreeButton() {
		
	}
	
	/// <summary>
	/// Opening another menu freezes the countdown, so time does not run out while the player is
	/// away.
	/// </summary>
	private void ShowShipUpgradeMenu() {
		MenuSystem.Instance().shipUpgradeMenu.ShowMenu();
		PlayerController.Instance().FreezeCountDown();
	}
	
	private void ShowCatUpgradeMenu() {
		MenuSystem.Instance().catUpgradeMenu.ShowMenuWithCatBar();
		PlayerController.Instance().FreezeCountDown();
	}
	
	private void ShowPresentMenu() {
		MenuSystem.Instance().presentMenu.ShowMenu();
		PlayerController.Instance().FreezeCountDown();
	}
	
	private void PayToReborn() {
		PlayerController.Instance().FreezeCountDown();
		// "Yes" buys the continue through the shop; "no" resumes the frozen countdown so the
		// prompt can still expire.
		MessageManager.Instance().AddYNMessage(Language.Get("Message", "Menu"),
			ShopManager.Instance().PurchaseMessage("Continue"),
			new CallableAction(BuyContinue), new CallableAction(PlayerController.Instance().ResumeCountDown));
		// The dialog buttons get fixed labels here instead of going through Language.Get.
		MessageManager.Instance().SetYNDisplay("购买", "否");
	}
	
	private void BuyContinue() {
		ShopManager.Instance().Reborn();
	}
}
