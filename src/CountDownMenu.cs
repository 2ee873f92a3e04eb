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
	
	public override void Awake() {
		
	}
	
	// Use this for initialization
	public override void Start () {
		shipUpgradeBtn.releaseFunc		= ShowShipUpgradeMenu;
		catUpgradeBtn.releaseFunc		= ShowCatUpgradeMenu;
		presentBtn.releaseFunc			= ShowPresentMenu;

        payToRebornBtn.releaseFunc = PayToReborn;
	}
	
	// Update is called once per frame
	public override void Update () {
		PlayerController player	= PlayerController.Instance();
		
		countDownText.text 		= string.Format(Language.Get("COUNT_DOWN_MENU_TIP", "Menu"), player.countDnwonToggle.ToString("n0"));
	}
	
	public override void ShowMenu () {
		PlayerController player	= PlayerController.Instance();
		
		base.ShowMenu();
		int fishNeeded		= (int)(Mathf.Pow(2f, player.continueCount) * 6);
		fishNeeded			= Mathf.Clamp(fishNeeded, 0, 192);
		
		countDownFreeBtn.gameObject.SetActive(false);
		fishText.text		= string.Format("x{0}", fishNeeded.ToString());
		
		tReborn.text		= Language.Get("YES", "Menu");
		tReborn.gameObject.SetActive(false);
		
		countDownYesBtn.releaseFunc		= PlayerController.Instance().RebornWithFish;
		countDownNoBtn.releaseFunc		= PlayerController.Instance().GameOver;
		payToRebornBtn.releaseFunc		= PayToReborn;
		
		countDownText.text 			= string.Format(Language.Get("COUNT_DOWN_MENU_TIP", "Menu"), player.countDnwonToggle.ToString("n0"));
		
		payToRebornBtn.gameObject.SetActive(true);
		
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
		
		int num		= PresentManager.Instance().GetPresentGotNum();
		
		presentBtnNum.ShowWithNum(num);
		if (PresentManager.Instance().ShowInResult) {
			if (num == 0) {
				presentBtn.gameObject.SetActive(false);
			} else {
				presentBtn.gameObject.SetActive(true);
			}
		} else {
			presentBtn.gameObject.SetActive(false);
		}
	}
	
	public override void BackToCountDownMenu() {
	}
	
	public override void DisplayCountDownMenuWithFreeButton() {
		
	}
	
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
		MessageManager.Instance().AddYNMessage(Language.Get("Message", "Menu"),
			ShopManager.Instance().PurchaseMessage("Continue"),
			BuyContinue, PlayerController.Instance().ResumeCountDown);
		MessageManager.Instance().SetYNDisplay("购买", "否");
	}
	
	private void BuyContinue() {
		ShopManager.Instance().Reborn();
	}
}
