/*
 * Shows the pre-battle panel for one story level: title, current team and ship preview, mission
 * stars, up to two reward icons and a purchasable ship skill item. The menu map calls SetLevel and
 * then ShowMenu, which slides the panel in from y 1200, loads the level's missions and calls
 * RefreshMenu to rebuild previews and labels. HideMenu slides it back and deactivates it when the
 * tween completes, while HideImmediately snaps it away at once. StartGame hands curLevel and the
 * current team to the game managers after checking the team size.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class StoryModeReadyPanel : BasePanel
{
    public CatTeamBar catTeamBar;

    public CustomButton startGameBtn;

    public CustomButton showMissionBtn;

    public Transform bgTransform;

    public GameObject bgPreview;

    public Transform shipTransform;

    public exSpriteFont shipLevel;

    public exSprite[] stars;

    public GameObject rewardGameObject;

    public RewardItemSlot[] rewardItemSlots;

    public exSpriteFont titleText;

    public MissionBoard missionBoard;

    public GameObject catSelectBar;

    public GameObject shipSkillPurchaseBtn;

    public CustomButton buySkillBtn;

    public exSpriteFont skillNum;

    /// <summary>
    /// Instance created by RefreshMenu; destroyed before each rebuild so only one preview exists at
    /// a time.
    /// </summary>
    private GameObject shipPreview;

    private Level curLevel;

    /// <summary>
    /// Local y where the panel rests while hidden; ShowMenu tweens from here to 0.
    /// </summary>
    private float PANEL_ORIG_POSITION;

    /// <summary>
    /// Item id used for both the bag count label and the buy button.
    /// </summary>
    private string ITEM_ID;

    public StoryModeReadyPanel()
    {
        PANEL_ORIG_POSITION = 1200f;
        ITEM_ID = "ITEM_1";
    }

    public override void Start()
    {
        base.Start();
        startGameBtn.releaseFunc = new CallableAction(StartGame);
        showMissionBtn.releaseFunc = new CallableAction(ShowMissionPanel);
        buySkillBtn.releaseFunc = new CallableAction(RequestToBuyCannon);
    }

    public virtual void Update()
    {
        // Re-read every frame so the count follows purchases and use without an explicit refresh.
        skillNum.text = ItemManager.Instance().GetItemNumInBag(ITEM_ID).ToString();
    }

    public virtual void SetLevel(Level _level)
    {
        curLevel = _level;
    }

    public override void ShowMenu()
    {
        // Without a level set through SetLevel the panel does not open.
        if (RuntimeServices.EqualityOperator(curLevel, null))
        {
            return;
        }
        gameObject.SetActive(true);
        // Snaps to the hidden position first so the slide always starts from the same place.
        float originY = PANEL_ORIG_POSITION;
        Vector3 localPos = transform.localPosition;
        localPos.y = originY;
        transform.localPosition = localPos;
        am.PlaySound(am.menuPull);
        if (bgFade != null)
        {
            bgFade.Hide();
        }
        // Any earlier fade is hidden before a new one is shown just behind the panel (z + 5).
        bgFade = cc.ShowFade(transform.position.z + 5);
        iTween.MoveTo(gameObject, iTween.Hash(new object[] { "islocal", true, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad }));
        // The back key closes this panel; HideMenu removes the same handler again.
        InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
        // Missions are loaded before RefreshMenu, which updates the mission board text from them.
        MissionManager.Instance().LoadMission(curLevel);
        catSelectBar.SetActive(false);
        RefreshMenu();
    }

    public override void HideMenu()
    {
        // Slides back to the hidden height over 0.3 s and calls Hide on completion, so the object
        // stays active until the slide ends.
        iTween.MoveTo(gameObject, iTween.Hash(new object[]
		{
			"islocal",
			true,
			"y",
			PANEL_ORIG_POSITION,
			"time",
			0.3f,
			"easetype",
			iTween.EaseType.easeInOutQuad,
			"oncompletetarget",
			gameObject,
			"oncomplete",
			"Hide"
		}));
        am.PlaySound(am.menuPush);
        if (bgFade != null)
        {
            bgFade.Hide();
        }
        // A new wrapper works here because CallableAction compares the wrapped delegates, which
        // match the one added in ShowMenu.
        InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
        catSelectBar.SetActive(false);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void HideImmediately()
    {
        // Same height as PANEL_ORIG_POSITION, set directly without a tween.
        int hiddenY = 1200;
        Vector3 localPos = transform.localPosition;
        localPos.y = hiddenY;
        transform.localPosition = localPos;
        if (bgFade != null)
        {
            bgFade.Hide();
        }
        gameObject.SetActive(false);
        InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
    }

    private void StartGame()
    {
        AudioManager audioManager = AudioManager.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        MessageManager messageManager = MessageManager.Instance();
        Database database = Database.Instance();
        // Same team-size check as the debug launcher: fewer cats than the ship holds shows a
        // message that can jump to the slot menu.
        if (weaponManager.GetCatCount() < database.GetCurShip().cats)
        {
            audioManager.PlaySound(audioManager.errorClip);
            messageManager.AddMessage(Language.Get("Message", "Menu"), Language.Get("NotEnoughCat", "Tip"), new CallableAction(MenuSystem.Instance().catsMenu.SlideToSlotMenu));
            messageManager.SetYNDisplay(Language.Get("GotoSlot", "Menu"), Language.Get("I SEE", "Menu"));
            return;
        }
        GameManager.Instance().SetupLevel(curLevel);
        EnemyManager.Instance().SetupCurLevel(curLevel);
        GameManager.Instance().SetupTeam(Database.Instance().GetCurTeam());
        GameManager.Instance().SlideToPlay();
    }

    private void RefreshMenu()
    {
        Database database = Database.Instance();
        titleText.text = string.Format("{0} {1}", Language.Get("STAGE", "Menu"), curLevel.name);
        CatTeam catTeam = null;
        catTeam = Database.Instance().GetCurTeam();
        catTeamBar.UpdateTeam(catTeam);
        catTeamBar.SetLock(false);
        if (shipPreview != null)
        {
            UnityEngine.Object.Destroy(shipPreview);
        }
        ShipData curShip = database.GetCurShip();
        // The ship preview is drawn at half size under shipTransform.
        shipPreview = (GameObject)UnityEngine.Object.Instantiate(curShip.GetPreview());
        shipPreview.transform.parent = shipTransform;
        shipPreview.transform.localPosition = Vector3.zero;
        shipPreview.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        // Ship levels are zero-based internally, e.g. GetLevel() 0 is shown as "Lv.1".
        shipLevel.text = string.Format("Lv.{0}", curShip.GetLevel() + 1);
        if (bgPreview != null)
        {
            UnityEngine.Object.Destroy(bgPreview);
        }
        bgPreview = (GameObject)UnityEngine.Object.Instantiate(curLevel.GetPreview());
        bgPreview.transform.parent = bgTransform;
        bgPreview.transform.localPosition = Vector3.zero;
        MenuSpriteManager menuSpriteManager = MenuSpriteManager.Instance();
        int index = 0;
        index = 0;
        while (index < stars.Length)
        {
            stars[index].gameObject.SetActive(true);
            // Star index matches mission index, so missionList needs at least as many entries as
            // there are stars.
            if (curLevel.missionList[index].IsClear())
            {
                menuSpriteManager.SetSprite(stars[index], "Level_Star_4");
            }
            else
            {
                menuSpriteManager.SetSprite(stars[index], "Level_Star_3");
            }
            index = ++index;
        }
        ItemData itemData = null;
        if (curLevel.rewards.Length == 0)
        {
            rewardGameObject.SetActive(false);
        }
        else
        {
            rewardGameObject.SetActive(true);
            index = 0;
            // Only two reward slots exist: e.g. one reward shows slot 0 and hides slot 1, and
            // rewards past the second are not shown.
            while (index < 2)
            {
                if (index < curLevel.rewards.Length)
                {
                    itemData = database.GetItemData(curLevel.rewards[index].itemID);
                    rewardItemSlots[index].gameObject.SetActive(true);
                    rewardItemSlots[index].icon.SetSprite(itemData.graphics.atlas, itemData.graphics.index, true);
                    // Tapping a reward shows its localized name and description beside its slot.
                    rewardItemSlots[index].btn.releaseFunc = ShowFloatingWindowFunction(string.Format("{0}\n{1}", Language.Get(itemData.id, "Item"), Language.Get(itemData.id + "_Desc", "Item")), index);
                }
                else
                {
                    rewardItemSlots[index].gameObject.SetActive(false);
                }
                index = ++index;
            }
        }
        missionBoard.gameObject.SetActive(true);
        missionBoard.UpdateMissionText();
        // The reward group is moved to a fixed x every refresh.
        float rewardX = (-296f);
        shipSkillPurchaseBtn.SetActive(true);
        float newX = rewardX;
        Vector3 rewardPos = rewardGameObject.transform.localPosition;
        rewardPos.x = newX;
        rewardGameObject.transform.localPosition = rewardPos;
    }

    private void ShowMissionPanel()
    {
        MenuSystem.Instance().storyMissionPanel.SetLevel(curLevel);
        MenuSystem.Instance().storyMissionPanel.ShowMenu();
    }

    private void RequestToBuyCannon()
    {
        ItemData itemData = Database.Instance().GetItemData(ITEM_ID);
        // The item's fish price is shown in the confirmation; BuyCannon runs only if the player
        // confirms.
        int fishCost = itemData.item.fish;
        string title = Language.Get("BUY", "Menu");
        string content = string.Format(Language.Get("BuyShipSkill_2", "Menu"), fishCost.ToString(), itemData.name);
        MessageManager.Instance().AddMessage(title, content, new CallableAction(BuyCannon));
    }

    private void BuyCannon()
    {
        ItemData itemData = Database.Instance().GetItemData(ITEM_ID);
        int fishCost = itemData.item.fish;
        // Checks the balance again at confirm time and stops with a message if it is now too low.
        if (Database.Instance().player.GetFish() < fishCost)
        {
            MessageManager.Instance().AddMessage(Language.Get("Fail", "Menu"), Language.Get("UpsightNotEnoughFish", "Tip"));
            return;
        }
        Database.Instance().AddFish(-fishCost);
        if (!RuntimeServices.EqualityOperator(itemData, null))
        {
            ItemManager.Instance().AddItemToBag(itemData.item);
            // Records the item as used in this level once, avoiding duplicate entries on repeated
            // purchases.
            if (!ItemManager.Instance().itemsUsedInLevel.Contains(itemData.item))
            {
                ItemManager.Instance().itemsUsedInLevel.Add(itemData.item);
            }
        }
    }

    private ICallable ShowFloatingWindowFunction(string _text, int _rewardItemSlotIndex)
    {
        // The slot index is captured so each reward slot anchors the window, offset by (80, 50),
        // to itself.
        return new CallableAction(delegate
        {
            MenuSystem.Instance().ShowFloatingWindow(_text, rewardItemSlots[_rewardItemSlotIndex].transform, new Vector3(80f, 50f, 0f));
        });
    }
}
