/*
 * Drives the end-of-level result screen in story mode. Start wires the buttons to the base, share,
 * present and upgrade menus. ShowResult resets the panel, turns the clamped score into experience,
 * writes it to the database and saves, then starts the ShowMissionResult coroutine. That coroutine
 * waits for the mission board to finish counting and animates the experience bar from the
 * pre-award snapshot, pausing on each level-up panel. It then shows the coins gained, picks which
 * buttons appear, slides them in, restores the back key and fills the reward slots. The display
 * fields and interval are set by ShowResult and read by the coroutine, so they must not be changed
 * while it runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StoryModeResultMenu : MonoBehaviour
{
    /// <summary>
    /// 通关奖励text 
    /// </summary>
    public exSpriteFont tCoins;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public CustomButton bOK;
    /// <summary>
    /// 返回按钮2
    /// </summary>
    public CustomButton bOK2;
    /// <summary>
    /// 任务面板
    /// </summary>
    public MissionBoard missionBoard;
    /// <summary>
    /// 截图面板
    /// </summary>
    public ScreenShotPanel screenShotPanel;
    /// <summary>
    /// 截图按钮 
    /// </summary>
    public CustomButton screenShotBtn;
    /// <summary>
    /// 获得的物品UI 
    /// </summary>
    public RewardItemSlot[] rewardItemSlots;
    /// <summary>
    /// 经验条
    /// </summary>
    public exSprite expbar;
    /// <summary>
    /// 显示等级 
    /// </summary>
    public exSpriteFont textLevel;
    /// <summary>
    /// Text shown as "current/required" experience for the displayed level, or "0/0" at max level.
    /// </summary>
    public exSpriteFont textExpProgress;
    /// <summary>
    /// 背景位置 
    /// </summary>
    public Transform bgTransform;
    /// <summary>
    /// 背景预览 
    /// </summary>
    public GameObject bgPreview;
    /// <summary>
    /// 分享按钮 
    /// </summary>
    public CustomButton shareBtn;
    /// <summary>
    /// 脸书标记
    /// </summary>
    public GameObject facebookIcon;
    /// <summary>
    /// weChat标记
    /// </summary>
    public GameObject weChatIcon;
    /// <summary>
    /// 按钮节点 
    /// </summary>
    public GameObject buttons;
    /// <summary>
    /// 喵密强化按钮 
    /// </summary>
    public CustomButton catUpgradeBtn;
    /// <summary>
    /// Badge with the number of cat level-ups available, filled by UpdateLevelUpTimes.
    /// </summary>
    public UIButtonNum catUpgradeBtnNum;
    /// <summary>
    /// 战舰强化按钮 
    /// </summary>
    public CustomButton shipUpgradeBtn;
    public UIButtonNum shipUpgradeBtnNum;
    /// <summary>
    /// 礼物按钮 
    /// </summary>
    public CustomButton presentBtn;
    public UIButtonNum presentBtnNum;

    /// <summary>
    /// Hidden at the start of ShowResult.
    /// </summary>
    public GameObject rightEar;
    /// <summary>
    /// 显示得到的总鱼 
    /// </summary>
    private int totalFish = 0;
    /// <summary>
    /// 显示得到的总金币 
    /// </summary>
    private int totalCoins = 0;
    /// <summary>
    /// 显示获得的经验值 
    /// </summary>
    private int displayExp = 0;
    /// <summary>
    /// Running experience shown during the animation, always measured from the start of
    /// displayLevel.
    /// </summary>
    private int displayTotalExp = 0;
    /// <summary>
    /// Experience already inside displayLevel before this award; lowered by each level's
    /// requirement on level-up so displayTotalExp restarts within the new level.
    /// </summary>
    private int displayInitExp = 0;
    /// <summary>
    /// Level shown on screen; it moves ahead separately from the database, which already holds the
    /// final level.
    /// </summary>
    private int displayLevel = 0;
    /// <summary>
    /// 经验条变化速度比率 
    /// </summary>
    private float explerp = 0;
    /// <summary>
    /// 经验条变化时间 
    /// </summary>
    private float interval = 1;
    /// <summary>
    /// Mission board x when a screenshot is shown beside it.
    /// </summary>
    private float MISSION_BOARD_POS_1 = -220;
    /// <summary>
    /// Mission board x when there is no screenshot, so the board takes the free space.
    /// </summary>
    private float MISSION_BOARD_POS_2 = -390;
    /// <summary>
    /// Initial all attributes
    /// </summary>
    public virtual void Start()
    {
        MenuSystem _menuSystem = MenuSystem.Instance();

        // Both OK buttons return to base; bOK2 is the one made visible once the result animation
        // has ended.
        bOK.releaseFunc = new CallableAction(((GameManager)GameManager.Instance()).SlideToGotobase);
        bOK2.releaseFunc = new CallableAction(((GameManager)GameManager.Instance()).SlideToGotobase);
        shareBtn.releaseFunc = new CallableAction(((SharePanel)MenuSystem.Instance().sharePanel).ShowMenu);
        presentBtn.releaseFunc = new CallableAction(((PresentMenu)_menuSystem.presentMenu).ShowMenu);
        shipUpgradeBtn.releaseFunc = new CallableAction(((ShipUpgradeMenu)_menuSystem.shipUpgradeMenu).ShowMenu);
        catUpgradeBtn.releaseFunc = new CallableAction(((CatUpgradeMenu)_menuSystem.catUpgradeMenu).ShowMenuWithCatBar);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// 结束界面要显示的界面效果 
    /// </summary>
    public virtual void ShowResult()
    {
        ScoreManager _scoreManager = ScoreManager.Instance();
        Database _database = Database.Instance();
        // Clears the back key so it does nothing during the animation; ShowMissionResult adds it
        // back at the end.
        InputManager.Instance().ClearBackFunction();
        bOK2.gameObject.SetActive(false);
        rightEar.gameObject.SetActive(false);
        Vector3 buttonsPosition = buttons.transform.position;
        // The button row starts at y -400 and is tweened to local y 0 after the animation.
        buttonsPosition.y = -400;
        buttons.transform.position = buttonsPosition;
        gameObject.SetActive(true);
        screenShotPanel.UpdateScreenShot();
        if (screenShotPanel.GetTexture() != null)
        {
            screenShotPanel.gameObject.SetActive(true);
            screenShotBtn.releaseFunc = new CallableAction(((ScreenShotPanel)screenShotPanel).ShowMenu);
            Vector3 boardPosition = missionBoard.transform.localPosition;
            boardPosition.x = MISSION_BOARD_POS_1;
            missionBoard.transform.localPosition = boardPosition;
        }
        else
        {
            screenShotPanel.gameObject.SetActive(false);
            Vector3 boardPosition = missionBoard.transform.localPosition;
            boardPosition.x = MISSION_BOARD_POS_2;
            missionBoard.transform.localPosition = boardPosition;
        }

        // The share panel gets the same texture, which may be null when no screenshot was taken.
        MenuSystem.Instance().sharePanel.SetShareTexture(screenShotPanel.GetTexture());
        tCoins.text = "0";
        int i;
        for (i = 0; i < rewardItemSlots.Length; i++) rewardItemSlots[i].gameObject.SetActive(false);
        totalFish = _scoreManager.GetScore();
        // The score, limited to 0..5000, is the experience awarded, e.g. a score of 7200 gives
        // 5000.
        totalFish = Mathf.Clamp(totalFish, 0, 5000);
        displayExp = totalFish;
        // Snapshot taken before AddLevelExp below, so the animation starts from the old value.
        displayInitExp = _database.player.GetLevelExp();
        displayTotalExp = displayInitExp;
        displayLevel = _database.GetPlayerLevel();

        if (displayLevel < _database.GetPlayerMaxLevel())
        {
            textLevel.text = string.Format("{0}", displayLevel);
            textExpProgress.text = string.Format("{0}/{1}", _database.player.GetLevelExp(), _database.GetCurLevelExp());

            // The full bar is 120 wide; a progress of 0.25 gives a width of 30.
            float _exp = _database.GetPlayerLevelProgress() * 120;
            Vector2 scale = expbar.scale;
            scale.x = _exp;
            expbar.scale = scale;
        }
        else
        {
            textExpProgress.text = "0/0";
            textLevel.text = string.Format("MAX", _database.GetPlayerMaxLevel());

            Vector2 scale2 = expbar.scale;
            scale2.x = 120;
            expbar.scale = scale2;
        }
        explerp = 0;
        // The award is stored and saved here, before any animation, so leaving the screen early
        // does not lose it.
        _database.AddLevelExp(displayExp);
        _scoreManager.Save();

        if (displayExp == 0)
            interval = 0.1f;
        else
        {
            // Integer division, then clamped to 1..5 seconds: 3500 experience gives 3, 300 gives 0
            // and becomes 1, 9000 would give 9 and become 5.
            interval = displayExp / 1000;
            interval = Mathf.Clamp(interval, 1, 5);
        }

        StartCoroutine_Auto(ShowMissionResult());
    }

    /// <summary>
    /// Coroutine started by ShowResult; it assumes displayExp, displayInitExp, displayLevel and
    /// interval were just set there.
    /// </summary>
    private IEnumerator ShowMissionResult()
    {
        AudioManager am = AudioManager.Instance();
        ScoreManager sm = ScoreManager.Instance();
        Database data = Database.Instance();
        MenuSystem ui = MenuSystem.Instance();

        if (bgPreview != null)
            Object.Destroy(bgPreview);
        bgPreview = (GameObject)Object.Instantiate(EnemyManager.Instance().GetCurLevel().GetPreview());
        bgPreview.transform.parent = bgTransform;
        bgPreview.transform.localPosition = Vector3.zero;

        missionBoard.UpdateMissionText();
        StartCoroutine_Auto(missionBoard.CountResult());
        // The mission board counts its results in its own coroutine; experience only animates
        // after finished is set.
        while (!missionBoard.finished)
            yield return null;

        // explerp grows by TimerController.deltaTime each frame until it reaches interval, so the
        // bar fills in interval seconds of that timer.
        while (explerp < interval)
        {
            explerp += TimerController.deltaTime;
            am.PlaySound(am.dong);

            if (displayLevel < data.GetPlayerMaxLevel())
            {
                // Linear step toward the award: with displayInitExp 80, displayExp 100 and
                // explerp/interval 0.5 this gives 130.
                displayTotalExp = (int)(displayInitExp + Mathf.Lerp(0, displayExp, explerp / interval));
                textExpProgress.text = string.Format("{0}/{1}", displayTotalExp, data.GetLevelExpByLevel(displayLevel));
                textLevel.text = string.Format("{0}", displayLevel);
                float progress = data.GetLevelProgress(displayTotalExp, displayLevel);
                // A progress of at least 1 means the displayed level's requirement is reached; the
                // same frame's bar width still uses this progress.
                if (progress >= 1)
                {
                    // With requirement 100 and displayInitExp 80, it becomes -20, so at the
                    // halfway point above the shown total is 30 in the next level.
                    displayInitExp -= data.GetLevelExpByLevel(displayLevel);
                    displayLevel++;
                    ui.levelUpPanel.ShowBonus(displayLevel);

                    Stats.Analytics.LogPlayerLevelUp(displayLevel);

                    // The animation waits until the player closes the level-up panel before it
                    // goes on.
                    while (ui.levelUpPanel.gameObject.activeInHierarchy)
                        yield return null;
                }
                float _width = progress * 120;
                Vector2 scale = expbar.scale;
                scale.x = _width;
                expbar.scale = scale;
            }
            else
            {
                textExpProgress.text = "0/0";
                textLevel.text = string.Format("MAX", data.GetPlayerMaxLevel());

                Vector2 scale2 = expbar.scale;
                scale2.x = 120;
                expbar.scale = scale2;
            }

            yield return new WaitForEndOfFrame();
        }
        // Leaves explerp at its end value so the loop stays finished.
        explerp = interval;


        // Coins are read before and after sm.Save(), and the difference is shown as this level's
        // coin reward.
        totalCoins = data.player.GetCoins();

        sm.Save();

        int coinsAdd = data.player.GetCoins() - totalCoins;
        // "n0" formats with group separators and no decimals.
        tCoins.text = coinsAdd.ToString("n0");

        string url = PlayerPrefs.GetString("app_url", "0");
		if (url == "0")
			shareBtn.gameObject.SetActive(false);
		else
			shareBtn.gameObject.SetActive(true);

		facebookIcon.SetActive(false);
		weChatIcon.SetActive(false);
        shareBtn.gameObject.SetActive(false);
        bOK2.gameObject.SetActive(true);
        bOK.gameObject.SetActive(false);
        presentBtn.gameObject.SetActive(true);

        // The ship upgrade button shows when tutorial entry 3 is 0 or the ship upgrade tutorial is
        // active.
        if (Database.Instance().tutorials[3] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
            shipUpgradeBtn.gameObject.SetActive(true);
        else
            shipUpgradeBtn.gameObject.SetActive(false);

        if (Database.Instance().tutorials[1] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
            catUpgradeBtn.gameObject.SetActive(true);
        else
            catUpgradeBtn.gameObject.SetActive(false);

        // The share button's horizontal layout anchor depends on which upgrade buttons are
        // visible: 0.54, 0.28 or 0.02 of the screen.
        if (shipUpgradeBtn.gameObject.activeInHierarchy)
            ((UILayout)shareBtn.gameObject.GetComponent(typeof(UILayout))).screenX = 0.54f;
        else if (catUpgradeBtn.gameObject.activeInHierarchy)
            ((UILayout)shareBtn.gameObject.GetComponent(typeof(UILayout))).screenX = 0.28f;
        else
            ((UILayout)shareBtn.gameObject.GetComponent(typeof(UILayout))).screenX = 0.02f;

        // Runs after the upgrade buttons are set, since it can still hide the present button.
        UpdateLevelUpTimes();

        iTween.MoveTo(buttons,iTween.Hash(new object[] {
			"y",0,
			"islocal",true,
			"time",0.5f
		}));
	
        if (Stats.Analytics.ShowAds(Stats.ECBLocation.StoryModeResult))
        {
        }

        // Restores the back key now that the result is complete; it returns to base, like the OK
        // buttons.
        InputManager.Instance().AddBackFunction(new CallableAction(((GameManager)GameManager.Instance()).SlideToGotobase));

        int slotIndex = 0;
        ItemData itemData = null;

        // Rewards with a non-zero count fill the slots from the front through slotIndex, so the
        // visible slots stay in a row.
        LevelRewardResult[] levelRewardResults = sm.GetLevelRewardResult();
        for (int i3 = 0; i3 < levelRewardResults.Length; i3++)
            if (levelRewardResults[i3] != null && levelRewardResults[i3].gotNum != 0)
            {
                itemData = data.GetItemData(levelRewardResults[i3].itemID);
                rewardItemSlots[slotIndex].gameObject.SetActive(true);

                rewardItemSlots[slotIndex].icon.SetSprite(itemData.graphics.atlas, itemData.graphics.index, true);
                rewardItemSlots[slotIndex].tNum.text = "x" + levelRewardResults[i3].gotNum;
                // Each slot's button opens a floating window with the item's localized name and
                // description on separate lines.
                rewardItemSlots[slotIndex].btn.releaseFunc = ShowFloatingWindowFunc(string.Format("{0}\n{1}", Language.Get(itemData.id, "Item"), Language.Get(itemData.id + "_Desc", "Item")), slotIndex);

                slotIndex++;
            }
            else
                rewardItemSlots[i3].gameObject.SetActive(false);

        string titleMsg = Language.Get("ShareLevelFinish_title", "Share");
        string descriptionMsg = string.Format(Language.Get("ShareLevelFinish_description", "Share"), EnemyManager.Instance().GetCurLevel().name);

    }

    /// <summary>
    /// Updates the three badges: the current ship's available level-ups, the level-ups summed over
    /// every weapon in the current team, and the number of presents received.
    /// </summary>
    public virtual void UpdateLevelUpTimes()
    {
        int levelUpTimes = (Database.Instance().GetCurShip()).GetAvailableLevelUpTimes();
        shipUpgradeBtnNum.ShowWithNum(levelUpTimes);

        levelUpTimes = 0;
        int i;
        for (i = 0; i < Database.Instance().GetCurTeam().weapons.Length; i++)
            levelUpTimes += WeaponManager.Instance().weapons[(int)Database.Instance().GetCurTeam().weapons[i]].GetAvailableLevelUpTimes();

        catUpgradeBtnNum.ShowWithNum(levelUpTimes);

        int presentNum = PresentManager.Instance().GetPresentGotNum();
        presentBtnNum.ShowWithNum(presentNum);

        // The present button shows only when presents are enabled for the result screen and at
        // least one was received.
        if (PresentManager.Instance().ShowInResult)
        {
            if (presentNum == 0)
                presentBtn.gameObject.SetActive(false);
            else
                presentBtn.gameObject.SetActive(true);
        }
        else
            presentBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a separate callback for each slot, capturing its text and index, so each button shows
    /// its own item; the window sits at (80, 50) from that slot's transform.
    /// </summary>
    private Boo.Lang.ICallable ShowFloatingWindowFunc(string _text, int _rewardItemSlotIndex)
    {
        return new CallableAction(() => MenuSystem.Instance().ShowFloatingWindow(_text, rewardItemSlots[_rewardItemSlotIndex].transform, new Vector3(80f, 50f, 0)));
    }
}
