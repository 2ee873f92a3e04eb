/*
 * Drives the story-mode chapter map: levels grouped into chapters of LEVEL_NUM (10), shown in a
 * scrolling list, plus endless-mode points. ShowMenu registers the back handler and calls Init,
 * which finds the highest unlocked level, paints every level and endless point, chooses the
 * chapter to show, then calls RefreshMenu and UpdateIndex. The current chapter is held in index;
 * the arrow buttons change it through UpdateIndex, which clamps it and scrolls the list, while a
 * swipe reports it back through AfterScrolling. Unlocked level points open the story ready panel
 * for their level, and unlocked endless points store the stage and open the ready panel.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class StoryModeMenu : GameMenu
{
    public CustomButton backBtn;

    public CustomButton leftBtn;

    public CustomButton rightBtn;

    public LevelPoint[] levelPoints;

    public LevelPoint[] endlessLevelPoints;

    public Transform mapTransform;

    public exSpriteFont titleText;

    public ScrollingBlockList scrollingList;

    public CustomButton[] cheatBtns;

    public exSpriteFont textNew;

    public bool isNewStage;

    /// <summary>
    /// Current chapter, 0 to 2 once UpdateIndex has clamped it; starts at -1 until Init sets it.
    /// </summary>
    private int index;

    /// <summary>
    /// Index of the highest unlocked story level, recomputed by Init; that level's point is drawn
    /// in red.
    /// </summary>
    private int latestLevel;

    /// <summary>
    /// Unlock state per story level from the previous refresh; Init compares it with the live state
    /// before overwriting it.
    /// </summary>
    private bool[] levelStatus;

    private float BLOCK_DIST;

    private int LEVEL_NUM;

    /// <summary>
    /// Never assigned, so it keeps the default 0, matching the lowest chapter UpdateIndex allows.
    /// </summary>
    private int FIRST_CHAPTER;

    private int LAST_CHAPTER;

    private Color COLOR_CYAN;

    private Color COLOR_DARK_CYAN;

    private Color COLOR_GRAY;

    private Color COLOR_RED;

    private Color COLOR_PURPLE;

    public StoryModeMenu()
    {
        index = (-1);
        levelStatus = new bool[30];
        BLOCK_DIST = 1500;
        LEVEL_NUM = 10;
        LAST_CHAPTER = 2;
        COLOR_CYAN = new Color(0.21176471f, 0.76862746f, 0.8666667f, (float)1);
        COLOR_DARK_CYAN = new Color(0.05882353f, 0.4392157f, 0.5019608f, (float)1);
        COLOR_GRAY = new Color(0.59607846f, 0.59607846f, 0.59607846f, (float)1);
        COLOR_RED = new Color(0.36862746f, 0.08627451f, 0.05882353f, (float)1);
        COLOR_PURPLE = new Color(0.29803923f, 0.105882354f, 0.36078432f, (float)1);
    }

    public override void Start()
    {
        EnemyManager enemyManager = EnemyManager.Instance();
        base.Start();
        // Caches the unlock state once, so the first Init can tell whether level 20 has just been
        // unlocked.
        for (int i = 0; i < levelStatus.Length; i++)
        {
            levelStatus[i] = enemyManager.GetStoryLevelUnlocked(i);
        }
        // Each button marks the first mission cleared on the levels of one chapter: levels 0-8,
        // 10-18 and 20-28.
        cheatBtns[0].releaseFunc = new CallableAction(delegate
        {
            for (int n = 0; n < 9; n++)
            {
                EnemyManager.Instance().GetStoryLevel(n).missionList[0].SetClear(true);
            }
        });
        cheatBtns[1].releaseFunc = new CallableAction(delegate
        {
            for (int n = 10; n < 19; n++)
            {
                EnemyManager.Instance().GetStoryLevel(n).missionList[0].SetClear(true);
            }
        });
        cheatBtns[2].releaseFunc = new CallableAction(delegate
        {
            for (int n = 20; n < 29; n++)
            {
                EnemyManager.Instance().GetStoryLevel(n).missionList[0].SetClear(true);
            }
        });
        isNewStage = false;
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
        TutorialManager.Instance().CheckTutorialEndlessMode();
        // HideMenu-style back navigation: the hardware back key returns to the ready menu.
        InputManager.Instance().AddBackFunction(new CallableAction(SlideToReadyMenu));
        Init();
    }

    private void Init()
    {
        EnemyManager enemyManager = EnemyManager.Instance();
        int levelIndex = 0;
        leftBtn.releaseFunc = new CallableAction(Left);
        rightBtn.releaseFunc = new CallableAction(Right);
        backBtn.releaseFunc = new CallableAction(SlideToReadyMenu);
        scrollingList.afterSetIndexFunc = new CallableAction(AfterScrolling);
        Level level = null;
        int missionCompleteNum = 0;
        latestLevel = 0;
        levelIndex = 0;
        // Keeps the largest unlocked index; e.g. with levels 0 to 12 unlocked, latestLevel ends at
        // 12.
        while (levelIndex < levelPoints.Length)
        {
            if (levelIndex > latestLevel && enemyManager.GetStoryLevelUnlocked(levelIndex))
            {
                latestLevel = levelIndex;
            }
            levelIndex = ++levelIndex;
        }
        levelIndex = 0;
        // Runs after latestLevel is known, because SetLevelPoint uses it to pick the highlighted
        // point.
        while (levelIndex < levelPoints.Length)
        {
            level = enemyManager.GetStoryLevel(levelIndex);
            missionCompleteNum = level.GetMissionCompleteNum();
            SetLevelPoint(levelIndex, levelPoints[levelIndex], enemyManager.GetStoryLevelUnlocked(levelIndex), level);
            levelIndex = ++levelIndex;
        }
        // A stored chapter wins; with none (-1) the chapter of the latest level is used, e.g.
        // latestLevel 23 gives 23 / 10 = chapter 2.
        index = EnemyManager.Instance().GetCurLevelChapter();
        if (index == (-1))
        {
            index = latestLevel / LEVEL_NUM;
        }
        // levelStatus still holds the earlier state here, so this is true only when level 20
        // (first level of chapter 2) was locked before and is now the latest unlocked.
        if (latestLevel == 20 && !levelStatus[latestLevel])
        {
            isNewStage = true;
        }
        // During these tutorial stages the map is forced back to the first chapter.
        if (TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.UnlockEndless))
        {
            index = 0;
        }
        levelIndex = 0;
        // Refreshed only after the level-20 check above, so the next Init compares against this
        // state.
        while (levelIndex < levelStatus.Length)
        {
            levelStatus[levelIndex] = enemyManager.GetStoryLevelUnlocked(levelIndex);
            levelIndex = ++levelIndex;
        }
        levelIndex = 0;
        while (levelIndex < endlessLevelPoints.Length)
        {
            level = enemyManager.GetEndlessLevel(levelIndex);
            // Endless point i unlocks when the last story level of chapter i is finished: i = 0
            // checks level 9, i = 1 checks level 19.
            SetEndlessLevelPoint(endlessLevelPoints[levelIndex], enemyManager.GetStoryLevelFinished((((levelIndex + 1) * LEVEL_NUM) - 1)), levelIndex);
            levelIndex = ++levelIndex;
        }
        RefreshMenu();
        // UpdateIndex clamps index and scrolls the list to it, then refreshes title and arrows
        // again.
        UpdateIndex();
        if (isNewStage)
        {
            textNew.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Going left keeps the new-stage label, which only Right dismisses.
    /// </summary>
    public virtual void Left()
    {
        index = (index - 1);
        AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
        UpdateIndex();
    }

    /// <summary>
    /// Moving right shows the next chapter, so the new-stage label is hidden and the flag cleared.
    /// </summary>
    public virtual void Right()
    {
        index = (index + 1);
        AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
        UpdateIndex();
        textNew.gameObject.SetActive(false);
        isNewStage = false;
    }

    public virtual void SlideToReadyMenu()
    {
        SlideTo(MenuSystem.Instance().readyMenu);
    }

    private void RefreshMenu()
    {
        // Chapter keys are one-based, e.g. index 0 looks up "CHAPTER1" in the Menu table.
        titleText.text = Language.Get(string.Format("CHAPTER{0}", index + 1), "Menu");
        // Hides the arrow that would leave the 0 to 2 range; any middle chapter shows both.
        if (index == FIRST_CHAPTER)
        {
            leftBtn.gameObject.SetActive(false);
            rightBtn.gameObject.SetActive(true);
        }
        else if (index == LAST_CHAPTER)
        {
            leftBtn.gameObject.SetActive(true);
            rightBtn.gameObject.SetActive(false);
        }
        else
        {
            leftBtn.gameObject.SetActive(true);
            rightBtn.gameObject.SetActive(true);
        }
    }

    private void UpdateIndex()
    {
        // Clamping keeps repeated arrow presses at the ends, e.g. Left at chapter 0 leaves index
        // at 0.
        index = Mathf.Clamp(index, 0, 2);
        scrollingList.MoveToIndex(index);
        RefreshMenu();
    }

    private void SetLevelPoint(int _levelIndex, LevelPoint _levelPoint, bool _active, Level _level)
    {
        MenuSpriteManager menuSpriteManager = MenuSpriteManager.Instance();
        int idx = 0;
        // Unlocked levels get a tap handler, visible stars, cyan path lines and a point sprite;
        // locked ones lose the handler and are greyed.
        if (_active)
        {
            _levelPoint.btn.releaseFunc = GetStoryReadyPanelFunc(_level);
            idx = 0;
            while (idx < _levelPoint.stars.Length)
            {
                _levelPoint.stars[idx].gameObject.SetActive(true);
                // Star idx reflects mission idx, so the level's missionList needs at least as many
                // entries as the point has stars.
                if (_level.missionList[idx].IsClear())
                {
                    menuSpriteManager.SetSprite(_levelPoint.stars[idx], "Level_Star_2");
                }
                else
                {
                    menuSpriteManager.SetSprite(_levelPoint.stars[idx], "Level_Star_1");
                }
                idx = ++idx;
            }
            idx = 0;
            while (idx < _levelPoint.linePoint.Length)
            {
                _levelPoint.linePoint[idx].color = COLOR_CYAN;
                idx = ++idx;
            }
            // Only the latest unlocked level gets the distinct point sprite and red number.
            if (_levelIndex == latestLevel)
            {
                menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_4");
                _levelPoint.levelNum.topColor = COLOR_RED;
                _levelPoint.levelNum.botColor = COLOR_RED;
            }
            else
            {
                menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_2");
                _levelPoint.levelNum.topColor = COLOR_DARK_CYAN;
                _levelPoint.levelNum.botColor = COLOR_DARK_CYAN;
            }
        }
        else
        {
            // Clearing the handler makes a tap on a locked point do nothing.
            _levelPoint.btn.releaseFunc = null;
            idx = 0;
            while (idx < _levelPoint.stars.Length)
            {
                _levelPoint.stars[idx].gameObject.SetActive(false);
                idx = ++idx;
            }
            idx = 0;
            while (idx < _levelPoint.linePoint.Length)
            {
                _levelPoint.linePoint[idx].color = COLOR_GRAY;
                idx = ++idx;
            }
            menuSpriteManager.SetSprite(_levelPoint.point, "Level_Point_1");
            _levelPoint.levelNum.topColor = COLOR_GRAY;
            _levelPoint.levelNum.botColor = COLOR_GRAY;
        }
    }

    private ICallable GetStoryReadyPanelFunc(Level _level)
    {
        // The closure captures this level, so each point opens the panel for its own level.
        return new CallableAction(delegate
        {
            StoryModeReadyPanel storyModeReadyPanel = MenuSystem.Instance().storyModeReadyPanel;
            // SetLevel must precede ShowMenu, since the panel's ShowMenu returns early when it has
            // no level.
            storyModeReadyPanel.SetLevel(_level);
            storyModeReadyPanel.ShowMenu();
            // In these tutorial stages, tapping a level is logged and advances the tutorial one
            // step.
            if (TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat))
            {
                Stats.Analytics.LogEvent("TapLevelOneInTutorial");
                TutorialManager.Instance().curTutorial.NextStage();
            }
        });
    }

    private void SetEndlessLevelPoint(LevelPoint _levelPoint, bool _active, int _levelIndex)
    {
        MenuSpriteManager menuSpriteManager = MenuSpriteManager.Instance();
        if (_active)
        {
            _levelPoint.btn.releaseFunc = GetEndlessReadyPanelFunc(_levelIndex);
            menuSpriteManager.SetSprite(_levelPoint.point, "Level_EndlessPoint_2");
            _levelPoint.levelSprite.color = COLOR_PURPLE;
        }
        else
        {
            _levelPoint.btn.releaseFunc = null;
            menuSpriteManager.SetSprite(_levelPoint.point, "Level_EndlessPoint_1");
            _levelPoint.levelSprite.color = COLOR_GRAY;
        }
    }

    private ICallable GetEndlessReadyPanelFunc(int _levelIndex)
    {
        // Captures the endless index; the choice is saved before the ready panel opens so the
        // panel sees the new stage.
        return new CallableAction(delegate
        {
            Database.Instance().SetCurStage(_levelIndex);
            Database.Instance().Save();
            MenuSystem.Instance().readyPanel.ShowMenu();
        });
    }

    /// <summary>
    /// Called by the list after a swipe; reads the list's index instead of moving it, then updates
    /// title and arrows.
    /// </summary>
    private void AfterScrolling()
    {
        index = scrollingList.GetIndex();
        RefreshMenu();
    }
}
