/*
 * Runs the end-of-run result screen. ShowResult reads distance, coins and experience from the
 * score manager and database, and stores the stage's best distance. It commits the experience and
 * saves at once, then starts CountResult. That coroutine animates coins and the experience bar
 * over a time window and opens LevelupPanel at each level crossed, pausing until that panel
 * closes. ShowImmediate then slides the buttons in, sets the back key to leave the screen and
 * refreshes the upgrade and present badges. The Goto and SlideTo methods route from here back to
 * base or to the upgrade menus.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ResultMenu : MonoBehaviour
{
	public exSpriteFont distanceText;
	public exSpriteFont textCoins;
	public exSpriteFont textTotalCoins;
	
	public GameObject subshipIcon;
	public GameObject rightEar;
	
	public CustomButton homeBtn;
	public CustomButton homeBtn2;
	public CustomButton restartBtn;
	
	public GameObject buttons;
	
	public exSprite expbar;
	public exSpriteFont textLevel;
	public exSpriteFont textExpProgress;
	
	public ParticleEmitter coinEmitter;
	
	public exSpriteFont levelPointText;
	public MissionPanel missionPanel;
	public MenuButton missionOkBtn;
	
	public LevelupPanel levelUpPanel;
	
	public exSpriteFont tDistanceReward;
	public exSpriteFont tMissionReward;
	
	public exSprite sClear;
	
	/// <summary>
	/// Display-only copies used by the count animation. The real totals are already written to the
	/// database before counting starts.
	/// </summary>
	int displayCoins;
	int displayTotalCoins;
	int displayInitCoins;
	int displayDistance;
	
	int displayExp;
	int displayTotalExp;
	int displayInitExp;
	int displayLevel;
	


	/// <summary>
	/// explerp is the time elapsed in the count loop and interval is its total length in seconds.
	/// Their ratio is the lerp factor from 0 to 1.
	/// </summary>
	float explerp = 0;
	float interval = 1;
	
	/// <summary>
	/// Extra experience added on top of the distance experience in ShowResult.
	/// </summary>
	public int expAdd = 0;
	
	AudioManager am;
	GameManager gm;
	ScoreManager sm;
	Database data;
	WeaponManager wm;
	
	public CustomButton shareBtn;
	public CustomButton catUpgradeBtn;
	public UIButtonNum catUpgradeBtnNum;
	public CustomButton shipUpgradeBtn;
	public UIButtonNum shipUpgradeBtnNum;
	
	public CustomButton presentBtn;
	public UIButtonNum presentBtnNum;

	public GameObject maxDistanceIndicator;
	
	public ScreenShotPanel screenShotPanel;
	public CustomButton screenShotBtn;
	public CustomButton freeBtn;
	public GameObject  facebookIcon;
	public GameObject  weChatIcon;
	public NewbiePanel newbiePanel;
	
	public Animator animator;
	public GameObject particle;
	public exSpriteFont presentText;
	
	float showToggle = 0f;
	float showInterval = 2f;
	int lastLevel;
	
	/// <summary>
	/// Singletons are cached here because Start and ShowResult use them. Unity runs Awake before
	/// Start, so gm is already set when restartBtn is wired.
	/// </summary>
	void Awake()
	{
		wm = WeaponManager.Instance();
		am = AudioManager.Instance();
		gm = GameManager.Instance();
		data = Database.Instance();
		sm = ScoreManager.Instance();
	}
	
	public virtual void Start()
	{
		MenuSystem ms = MenuSystem.Instance();
		homeBtn.releaseFunc = new CallableAction(SlideToNextMenu);
		homeBtn2.releaseFunc = new CallableAction(SlideToNextMenu);
		restartBtn.releaseFunc = new CallableAction(gm.SlideToRestart);
		shareBtn.releaseFunc = new CallableAction(ms.sharePanel.ShowMenu);
		shipUpgradeBtn.releaseFunc = new CallableAction(ms.shipUpgradeMenu.ShowMenu);
		catUpgradeBtn.releaseFunc = new CallableAction(ms.catUpgradeMenu.ShowMenuWithCatBar);
		freeBtn.releaseFunc  = new CallableAction(OfferwallManager.Instance().ShowOfferwall);
		presentBtn.releaseFunc = new CallableAction(ms.presentMenu.ShowMenu);

	}
	
	public virtual void UpdateMsg()
	{
		var title = Language.Get("ShareDistance_title", "Share");
		var distance = sm.GetDistance();
		var msg = string.Format(Language.Get("ShareDistance_description", "Share"), distance.ToString("n0"), PlayerPrefs.GetString("app_url"));	
	}
	
	public virtual void ShowResult()
	{
		this.gameObject.SetActive(true);

		subshipIcon.SetActive(false);


		animator.Play("uiResult");
		particle.SetActive(true);

		screenShotPanel.UpdateScreenShot();
		
		
		var app_url = PlayerPrefs.GetString("app_url", "0");
		if(app_url == "0")
			shareBtn.gameObject.SetActive(false);
		else 
			shareBtn.gameObject.SetActive(true);
	
		
		facebookIcon.SetActive(false);
		weChatIcon.SetActive(false);
		
		shareBtn.gameObject.SetActive(false);


		// The run's coins plus the subship bonus, which is 0 in this class.
		displayCoins = (int)(sm.GetTotalCoins() + GetSubshipBonus());

		displayInitCoins = data.player.GetCoins();
		displayTotalCoins = displayInitCoins;
		
		// Buttons are parked at y -400 and are tweened back to local y 0 by ShowImmediate once
		// counting ends.
		buttons.transform.position = buttons.transform.position.SetY(-400f); //invisible

		homeBtn.gameObject.SetActive(false);
		homeBtn2.gameObject.SetActive(false);
		
		textCoins.text = displayCoins.ToString("n0");
		textTotalCoins.text = displayTotalCoins.ToString("n0");
		
		displayDistance = (int)sm.GetDistance();
		
		homeBtn2.gameObject.SetActive(false);
		rightEar.SetActive(false);
		
		distanceText.text = string.Format("{0:n0} km", displayDistance);
		
		// The best distance is stored per stage under a key made from "LevelMaxDistance" plus the
		// stage index. The indicator shows only when this run beats it strictly; equalling the
		// best does not count.
		var maxDistance = PlayerPrefs.GetFloat("LevelMaxDistance" + data.GetCurStageIndex(), 0f);
		if(maxDistance < displayDistance)
		{
			PlayerPrefs.SetFloat("LevelMaxDistance" + data.GetCurStageIndex(), displayDistance);
			maxDistanceIndicator.SetActive(true);
		}
		else 
		{
			maxDistanceIndicator.SetActive(false);
		}
		
		// Experience is distance times the stage's expFactor times 0.5, clamped to 0..5000. For
		// example, 1200 km with expFactor 2 gives 1200, and 20000 km with the same factor caps at
		// 5000.
		var exp = (int)(sm.GetDistance() * Database.Instance().GetCurStage().expFactor * 0.5f);
		exp = Mathf.Clamp(exp, 0, 5000);
		displayExp = exp + expAdd;

		displayInitExp = data.player.GetLevelExp();
		displayTotalExp = displayInitExp;
		displayLevel = data.GetPlayerLevel();
		
		tDistanceReward.text = string.Format("+{0} {1}", exp, Language.Get("EXP", "Menu"));
		
		// At max level, the bar is drawn full at 145 and the progress text shows 0/0.
		if(displayLevel < data.GetPlayerMaxLevel())
		{
			textLevel.text = string.Format("{0}", displayLevel);
			textExpProgress.text = string.Format("{0}/{1}", data.player.GetLevelExp(), data.GetCurLevelExp());
			// The bar's x scale is progress times 145, so 40% progress gives 58.
			var numX = data.GetPlayerLevelProgress() * 145;
			expbar.scale = expbar.scale.SetX(numX);
		}
		else 
		{
			textExpProgress.text = string.Format("0/0");
			textLevel.text = string.Format("MAX", data.GetPlayerMaxLevel());
			var numX = 145;
			expbar.scale = expbar.scale.SetX(numX);
		}
		
		UpdateMsg();

		showToggle = 0;
		
		explerp = 0;
		// Experience is added and saved before the animation runs, so the stored level doesn't
		// depend on the coroutine finishing.
		data.AddLevelExp(displayExp);
		sm.Save();
		
		// With no experience to show, a 0.1 second window makes the loop end almost at once.
		if(displayExp == 0)
			interval = 0.1f;
		else 
		{
			// displayCoins / 1000 is integer division, then clamped to 1..5 seconds. So 2500 coins
			// gives 2 seconds, 800 gives 0 and becomes 1, and 9000 caps at 5.
			interval = displayCoins / 1000;
			interval = Mathf.Clamp(interval, 1f, 5f);
		}
		
		StartCoroutine(CountResult());
	}
	
	public virtual void ContinueCounting()
	{
		UpdateMsg();
	}

	public virtual IEnumerator CountResult()
	{
		// A fixed 2 second pause comes before counting starts.
		yield return new WaitForSeconds(showInterval);
		
		
		Debug.Log("counting");
		
		// Each frame adds TimerController's delta to explerp, plays a sound, emits coins and lerps
		// the shown values by explerp / interval.
		while(explerp < interval)
		{
			explerp += TimerController.deltaTime;
			
			am.PlaySound(am.dong);	
			coinEmitter.emit = true;
			
			// Only the run's coins are lerped onto the starting coins. The subship bonus in
			// displayCoins is not part of this lerp.
			displayTotalCoins = (int)(displayInitCoins + Mathf.Lerp(0, sm.GetTotalCoins(), explerp / interval));
			
			if(displayLevel < data.GetPlayerMaxLevel())
			{

				// displayInitExp is the baseline for the current shown level, so displayTotalExp
				// is experience within that level.
				displayTotalExp = (int)(displayInitExp + Mathf.Lerp(0, displayExp, explerp / interval));
				textExpProgress.text = string.Format("{0}/{1}", displayTotalExp, data.GetLevelExpByLevel(displayLevel));
				textLevel.text = string.Format("{0}", displayLevel);
				
				var progress = data.GetLevelProgress(displayTotalExp, displayLevel);
				if(progress >= 1)
				{
					// On crossing a level, that level's requirement is subtracted from the
					// baseline. For example, with a baseline of 80, a requirement of 100 and 50
					// gained, the baseline becomes -20, so the next frame shows about 30 in the
					// new level.
					displayInitExp = displayInitExp -  data.GetLevelExpByLevel(displayLevel);
					displayLevel++;
					
					levelUpPanel.ShowBonus(displayLevel);
					Stats.Analytics.LogPlayerLevelUp(displayLevel);
					
					// The coroutine polls each frame and resumes only once the level-up panel is
					// no longer active. Counting time does not advance meanwhile.
					while(levelUpPanel.gameObject.activeInHierarchy)
					{
						yield return null;
					}
				}
				
				// progress still holds the value computed before any level-up in this frame.
				var numX = progress * 145;
				expbar.scale = expbar.scale.SetX(numX);
			}
			else 
			{
				textExpProgress.text = string.Format("0/0");
				textLevel.text = string.Format("MAX", data.GetPlayerMaxLevel());
				var numX = 145;
				expbar.scale = expbar.scale.SetX(numX);
			}
			
			textCoins.text = displayCoins.ToString("n0");
			
			yield return new WaitForEndOfFrame();
		}
		
		// Pinning explerp to interval and stopping the emitter leave the final state fixed before
		// the buttons appear.
		explerp = interval;
		coinEmitter.emit = false;
		ShowImmediate();
	}
		
	public virtual void ShowImmediate()
	{	
		// Setting explerp to interval makes the count loop's condition false.
		explerp = interval;
		am.PlaySound(am.menuPull);	
		coinEmitter.emit = false;
		
		// The button group slides from its parked y -400 up to local y 0 over 0.5 seconds.
		iTween.MoveTo(buttons, iTween.Hash("y", 0, "islocal", true, "time", 0.5f));
		
		var adOrCB = Stats.Analytics.ShowAds(Stats.ECBLocation.TIMES_GAME_OVER);
		if(adOrCB)
		{
			if(TutorialManager.Instance().FinishAllTutorials())
			{
			}
		}
		else 
		{	
			if(TutorialManager.Instance().FinishAllTutorials())
			{
				if(Random.value < 0.5f)
				{	
				}
			}
		}
		UpdateLevelUpTimes ();
		
		// Clearing earlier back handlers first means the back key now only leaves the result
		// screen.
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(new CallableAction(SlideToNextMenu));
		
		homeBtn2.gameObject.SetActive(true);
		shipUpgradeBtn.gameObject.SetActive(true);
		catUpgradeBtn.gameObject.SetActive(true);
		shareBtn.GetComponent<UILayout>().screenX = 0.54f;
		freeBtn.gameObject.SetActive(false);
	}

	public virtual void UpdateLevelUpTimes () {
		// The ship badge shows how many level-ups the current ship has available.
		var count = Database.Instance().GetCurShip().GetAvailableLevelUpTimes();
		shipUpgradeBtnNum.ShowWithNum(count);

		int count2 = 0;
		// Each team weapon's enum value is cast to int to index WeaponManager.weapons, and their
		// available level-up counts are summed for the cat badge.
		for(int i = 0; i < Database.Instance().GetCurTeam().weapons.Length; i++)
			count2 += WeaponManager.Instance().weapons[(int)Database.Instance().GetCurTeam().weapons[i]].GetAvailableLevelUpTimes();
		catUpgradeBtnNum.ShowWithNum(count2);

		int count3 = PresentManager.Instance().GetPresentGotNum();
		presentBtnNum.ShowWithNum(count3);

		// The present button shows only when PresentManager allows it on this screen and at least
		// one present has been got.
		if(PresentManager.Instance().ShowInResult) {
			if (count3 == 0)
				presentBtn.gameObject.SetActive (false);
			else
				presentBtn.gameObject.SetActive (true);
		} else {
			presentBtn.gameObject.SetActive(false);
		}

		
	}

	
	public virtual void SlideToNextMenu()
	{
		particle.SetActive(false);
		SlideToGotobase();
	}
		
	public virtual void SlideToGotoUpgradeShip()
	{
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.depart);
		
		// The string matches the name of GotoUpgradeShip below, and 2 is passed with it to
		// CameraFade's SlideTo.
		CameraFade.Instance().SlideTo(this.gameObject, "GotoUpgradeShip", 2);
	}
	
	public virtual void SlideToGotoUpgradeCats()
	{
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(this.gameObject, "GotoUpgradeCats", 2);
	}
	
	public virtual void SlideToGotobase()
	{
		GameManager.Instance().SlideToGotobase();
	}
	
	public virtual void GotoUpgradeCats()
	{
		var ms = MenuSystem.Instance();
		// A fresh queue replaces MenuSystem's action list, so any queued actions are dropped.
		// GotoBase runs before the slide to the cat menu.
		ms.actionList = new System.Collections.Generic.Queue<Boo.Lang.ICallable>();	
		ms.actionList.Enqueue(new CallableAction(gm.GotoBase));
		ms.actionList.Enqueue(new CallableAction(ms.readyMenu.SlideToCatMenu));	
		
		StartCoroutine(ms.PerformActions());
	}
	
	public virtual void GotoUpgradeShip()
	{
		var ms = MenuSystem.Instance();
		ms.actionList = new System.Collections.Generic.Queue<Boo.Lang.ICallable>();	
		ms.actionList.Enqueue(new CallableAction(gm.GotoBase));
	
		StartCoroutine(ms.PerformActions());
	}

	public virtual void GotoBase()
	{
		gm.GotoBase();
	}
	
	void Update()
	{

	}
	
	/// <summary>
	/// Extra coins added to displayCoins in ShowResult. This class returns 0.
	/// </summary>
	public virtual float GetSubshipBonus()
	{
		return 0f;
	}
	
	float SUBSHIP_GOLD_BONUS = 0.1f;
}
