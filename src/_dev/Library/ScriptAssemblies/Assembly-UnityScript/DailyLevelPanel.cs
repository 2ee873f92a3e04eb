/*
 * Shows a level tied to a day number, fetched from the DailyLevel Parse class, lets the player
 * launch it and, once its mission is cleared, buy the cat named in the level's reward.
 * RequestDailyLevel downloads the level and reward, then SetLevel, RefreshMissions and UpdateLevel
 * store them, reset per-day mission progress and build the ship, cat team and previews. ShowMenu
 * slides the panel in and refreshes it, and HideMenu slides it out and deactivates it when the
 * tween ends. Update counts down to the next local midnight and, once that passes, asks
 * ConfigHelper for a new level and drops curLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UniParseJSON;
[Serializable]
public class DailyLevelPanel : BasePanel {
    
    public PushButton bPlay;
    
    public PushButton bBuy;
    
    public CatTeamBar catTeamBar;
    
    public MissionBoard missionInfo;

    private GameObject shipPreview;

    /// <summary>
    /// Null until a level is loaded. ShowMenu, UpdateInfo, UpdateLevel, GoToGame and the countdown
    /// in Update all do nothing while it is null, and Update sets it back to null once the
    /// countdown expires.
    /// </summary>
    private Level curLevel;

    private GameObject bgPreview;

    public DateTime serverDate;

    /// <summary>
    /// JSON text with a "cat" key naming a WeaponType member and a "fish" key holding the cost.
    /// PurchaseReward and GetRewardPreview treat an empty string or a missing "cat" key as no
    /// reward.
    /// </summary>
    public string reward;

    public exSpriteFont tRemains;

    /// <summary>
    /// Start of the next local day, set in UpdateLevel. Both the countdown text and the reload
    /// check in Update measure against it.
    /// </summary>
    private DateTime tomorrow;

    private GameObject rewardPreview;

    /// <summary>
    /// Day number of the loaded level, which RefreshMissions compares with the player's saved
    /// dailyLevelDay.
    /// </summary>
    public int day;
    
    public virtual void  Awake() {
        // The panel starts inactive, and ShowMenu activates it only when a level is loaded.
        gameObject.SetActive(false);
    }
    
    public override void  Start() {
        base.Start();
        bPlay.btn.releaseFunc = new CallableAction(GoToGame);
        tRemains.text = "00:00:00";
    }
    
    public override void  HideMenu() {
        // Slides the panel up to local y 1200, out of view, and deactivates it through Hide only
        // when the 0.3 s tween completes, so the slide-out stays visible.
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", 1200, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "oncompletetarget", gameObject, "oncomplete", "Hide"));
        am.PlaySound(am.menuPush);
        if (bgFade != null) {
            bgFade.Hide();
        }
        InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
    }
    
    public virtual void  Hide() {
        gameObject.SetActive(false);
    }
    
    public override void  ShowMenu() {
        if (curLevel == null) {
            return;
        }
        gameObject.SetActive(true);
        UpdateInfo();
        UpdateLevel();
        // Starts out of view at y 1200 so the tween below slides it down to y 80.
        transform.localPosition = new Vector3(transform.localPosition.x, 1200, transform.localPosition.z);
        am.PlaySound(am.menuPull);
        // Any earlier fade is hidden before a new one is created 5 units behind the panel on z, so
        // repeated ShowMenu calls don't stack fades.
        if (bgFade != null) {
            bgFade.Hide();
        }
        bgFade = cc.ShowFade(transform.position.z + 5);
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", 80, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad));
        // Registers HideMenu as the back action. HideMenu and HideImmediately unregister it.
        InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
    }
    
    /// <summary>
    /// Reaches the same end state as HideMenu, without the tween, the sound or the delay.
    /// </summary>
    public virtual void  HideImmediately() {
        transform.localPosition = new Vector3(transform.localPosition.x, 1200, transform.localPosition.z);
        if (bgFade != null) {
            bgFade.Hide();
        }
        gameObject.SetActive(false);
        InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
    }
    
    public virtual Level GetCurLevel() {
        return curLevel;
    }
    
    public virtual void  PurchaseCatConfirm() {
        Database dbMgr = Database.Instance();
        WeaponManager weaponMgr = WeaponManager.Instance();
        MessageManager msgMgr = MessageManager.Instance();
        MenuSystem ui = MenuSystem.Instance();
        System.Collections.Hashtable data = ((System.Collections.Hashtable)(JSONHelper.JsonDecode(reward)));
        // Decodes reward on every call. The "cat" value must match a WeaponType name, because
        // Enum.Parse throws otherwise.
        WeaponType cat = ((WeaponType)(Enum.Parse(typeof(WeaponType), (string)RuntimeServices.Coerce(data["cat"], typeof(String)))));
        int cost = RuntimeServices.UnboxInt32((data["fish"]));
        // Affordability is checked before ownership. A player who already owns the cat but lacks
        // the fish therefore sees the insufficient-fish message, not the owned tip.
        if (dbMgr.player.GetFish() >= cost) {
            if (weaponMgr.weapons[((int)(cat))].itemState == ItemState.Bought) {
                msgMgr.AddMessage(Language.Get("Message", "Menu"), Language.Get("CatGotTip", "Tip"));
            }
            else {
                // Deducts the cost, for example 500 fish with a cost of 300 leaves 200. The cat is
                // then unlocked and shown, and one Save call stores all of it before the analytics
                // events are logged.
                dbMgr.player.AddFish(-(cost));
                Database.Instance().CatUnlock(cat);
                ui.catSlotMenu.slotPanel.ShowNewCat(cat, false);
                dbMgr.Save();
                Dictionary<string, object> eventInfo = new Dictionary<string, object>();
                eventInfo.Add("reward", reward);
                if (DataAnalytics.Instance() != null) {
                    DataAnalytics.Instance().AddEvent(new Hash() {{"Event", "BuyDailyLevelReward"}, {"Reward", reward}});
                }
                Stats.Analytics.LogEvent("BuyDailyLevelReward", eventInfo);
                Stats.Analytics.LogEventCount("SpendFish", cost, new object[] {"Item", "BuyDailyLevelReward"});
            }
        }
        else {
            // The message's callback opens the fish shop, and SetYNDisplay relabels its two
            // buttons.
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
            MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
        }
    }
    
    /// <summary>
    /// Returns the preview object of the cat named in reward, or null when reward is empty or has
    /// no "cat" key. UpdateLevel instantiates a copy of it.
    /// </summary>
    public virtual GameObject GetRewardPreview() {
        WeaponManager weaponMgr = WeaponManager.Instance();
        if (!(string.IsNullOrEmpty(reward))) {
            System.Collections.Hashtable data = ((System.Collections.Hashtable)(JSONHelper.JsonDecode(reward)));
            if (data.ContainsKey("cat")) {
                WeaponType cat = ((WeaponType)(Enum.Parse(typeof(WeaponType), (string)RuntimeServices.Coerce(data["cat"], typeof(String)))));
                return weaponMgr.weapons[((int)(cat))].GetPreview();
            }
        }
        return null;
    }
    
    /// <summary>
    /// Only asks for confirmation: the "fish" cost is formatted into the CatPurchaseTip text, and
    /// PurchaseCatConfirm runs as the message callback. UpdateInfo hooks this method to bBuy once
    /// the mission is clear.
    /// </summary>
    public virtual void  PurchaseReward() {
        Database dbMgr = Database.Instance();
        WeaponManager weaponMgr = WeaponManager.Instance();
        MessageManager msgMgr = MessageManager.Instance();
        MenuSystem ui = MenuSystem.Instance();
        if (!(string.IsNullOrEmpty(reward))) {
            System.Collections.Hashtable data = ((System.Collections.Hashtable)(JSONHelper.JsonDecode(reward)));
            if (data.ContainsKey("cat")) {
                WeaponType cat = ((WeaponType)(Enum.Parse(typeof(WeaponType), (string)RuntimeServices.Coerce(data["cat"], typeof(String)))));
                if (weaponMgr.weapons[((int)(cat))].itemState == ItemState.Bought) {
                    msgMgr.AddMessage(Language.Get("Message", "Menu"), Language.Get("CatGotTip", "Tip"));
                }
                else {
                    string tip = Language.Get("CatPurchaseTip", "Tip");
                    msgMgr.AddMessage(Language.Get("Message", "Menu"), string.Format(tip, data["fish"]), new CallableAction(PurchaseCatConfirm));
                }
            }
        }
    }
    
    /// <summary>
    /// Hands the level and the team currently shown in catTeamBar to the managers before sliding
    /// into play.
    /// </summary>
    public virtual void  GoToGame() {
        if (curLevel != null) {
            EnemyManager.Instance().SetupCurLevel(curLevel);
            GameManager.Instance().SetupTeam(catTeamBar.catTeam);
            GameManager.Instance().SlideToPlay();
            Stats.Analytics.LogEvent("PlayDailyLevel");
        }
    }

    /// <summary>
    /// Uses the Hours, Minutes and Seconds parts of the remaining span, which is at most one day.
    /// For example, at 15:42:10 it formats 8, 17, 50. Once the deadline has passed it shows zeros.
    /// </summary>
    public virtual string GetRemainsText() {
        DateTime nowTime = System.DateTime.Now;
        TimeSpan dtTakeTime = tomorrow - nowTime;
        if (dtTakeTime.TotalSeconds <= 0) {
            return string.Format(Language.Get("LevelRemains", "Menu"), 0, 0, 0);
        }
        else {
            return string.Format(Language.Get("LevelRemains", "Menu"), dtTakeTime.Hours, dtTakeTime.Minutes, dtTakeTime.Seconds);
        }
    }

    public virtual void  Update() {
        DateTime nowTime = System.DateTime.Now;
        TimeSpan dtTakeTime = tomorrow - nowTime;
        if (curLevel != null) {
            // At exactly zero seconds neither branch runs. Once the span is negative, a new daily
            // level is requested and curLevel is cleared, so the request starts once rather than
            // every frame.
            if (dtTakeTime.TotalSeconds > 0) {
                tRemains.text = GetRemainsText();
            }
            if (dtTakeTime.TotalSeconds < 0) {
                StartCoroutine(ConfigHelper.Instance().RequestDailyLevel());
                curLevel = null;
            }
        }
    }
    
    /// <summary>
    /// Loads curLevel's mission into MissionManager and styles bBuy according to whether that
    /// mission is clear.
    /// </summary>
    public virtual void  UpdateInfo() {
        if (curLevel == null) {
            return;
        }
        Database dbMgr = Database.Instance();
        MissionManager.Instance().LoadMission(curLevel);
        missionInfo.gameObject.SetActive(true);
        MissionDetail curMission = MissionManager.Instance().GetCurMission();
        // A cleared mission gives bBuy an orange border, enables it and routes its release to
        // PurchaseReward.
        if (curMission.IsClear()) {
            bBuy.border.SetBorder(dbMgr.orangeBorder.guiBorder, dbMgr.orangeBorder.atlas, dbMgr.orangeBorder.index);
            bBuy.border.Commit();
            bBuy.btn.SetEnabled(true);
            bBuy.btn.releaseFunc = new CallableAction(PurchaseReward);
        }
        else {
            // An uncleared mission only turns the border gray. The button's enabled state and
            // releaseFunc stay as they were set before.
            bBuy.border.SetBorder(dbMgr.grayBorder.guiBorder, dbMgr.grayBorder.atlas, dbMgr.grayBorder.index);
            bBuy.border.Commit();
        }
        // The mission text is refreshed while the board is at scale 1, and only then is the board
        // enlarged to 1.15.
        missionInfo.transform.localScale = new Vector3(1, 1, 1);
        missionInfo.UpdateMissionText();
        missionInfo.transform.localScale = new Vector3(1.15f, 1.15f, 1);
    }
    
    /// <summary>
    /// Rebuilds everything derived from curLevel: the deadline, the play button, the mission info,
    /// the ship and cat configs handed to GameManager, the cat team bar and the background, ship
    /// and reward previews.
    /// </summary>
    public virtual void  UpdateLevel() {
        Database dbMgr = Database.Instance();
        if (curLevel != null) {
            // Computes the next midnight by adding a day and then subtracting the hour, minute and
            // second. For example, 15:42:10 becomes 00:00:00 of the next day, keeping the
            // milliseconds.
            tomorrow = DateTime.Now.AddDays(1);
            tomorrow = tomorrow.AddHours(-tomorrow.Hour);
            tomorrow = tomorrow.AddMinutes(-tomorrow.Minute);
            tomorrow = tomorrow.AddSeconds(-tomorrow.Second);
            bPlay.border.SetBorder(dbMgr.blueBorder.guiBorder, dbMgr.blueBorder.atlas, dbMgr.blueBorder.index);
            bPlay.border.Commit();
            bPlay.btn.SetEnabled(true);
            int i = 0;
            EnemyManager eMgr = EnemyManager.Instance();
            WeaponManager wMgr = WeaponManager.Instance();
            UpdateInfo();
            string shipData = curLevel.GetShipInfo();
            string catData = curLevel.GetCatInfo();
            System.Collections.Hashtable shipConfig = null;
            // Empty ship info means the player's own current ship is used, as a one-entry map from
            // ship ID to its level.
            if (shipData != string.Empty) {
                shipConfig = ((System.Collections.Hashtable)(JSONHelper.JsonDecode(shipData)));
            }
            else {
                shipConfig = new System.Collections.Hashtable();
                shipConfig.Add(dbMgr.player.curShip.ToString(), dbMgr.GetCurShip().GetLevel());
            }
            GameManager.Instance().SetupShipConfig(shipConfig);
            CatTeam curCatTeam = null;
            System.Collections.Hashtable curCatTeamData = null;
            ShipData curShipData = dbMgr.GetShipByID(GameManager.Instance().GetCurShipID());
            // When cat info is present, the level fixes the team: each key becomes one slot and
            // the bar is locked.
            if (catData != string.Empty) {
                curCatTeamData = ((System.Collections.Hashtable)(JSONHelper.JsonDecode(catData)));
                curCatTeam = new CatTeam();
                curCatTeam.weapons = new WeaponType[curCatTeamData.Count];
                i = 0;
                // Slot order follows Hashtable enumeration, not the key order in the JSON text.
                foreach (System.Collections.DictionaryEntry data in curCatTeamData)
                {
                    curCatTeam.weapons[i] = ((WeaponType)(Enum.Parse(typeof(WeaponType), (string)RuntimeServices.Coerce(data.Key, typeof(String)))));
                    ++i;
                }
                for (; (i < curCatTeam.weapons.Length); ++i) {
                    curCatTeam.weapons[i] = WeaponType.None;
                }
                catTeamBar.SetLock(true);
            }
            else {
                // Without cat info, the player's saved team is used and stays editable. The config
                // map gets a name-to-level entry for each non-empty slot.
                curCatTeamData = new System.Collections.Hashtable();
                curCatTeam = Database.Instance().GetCurTeam();
                catTeamBar.SetLock(false);
                for (i = 0; (i < curCatTeam.weapons.Length); ++i) {
                    if (curCatTeam.weapons[i] != WeaponType.None) {
                        curCatTeamData.Add(curCatTeam.weapons[i].ToString(), wMgr.weapons[((int)(curCatTeam.weapons[i]))].GetLevel());
                    }
                }
            }
            GameManager.Instance().SetupCatConfig(curCatTeamData);
            // The bar is reset to scale 1 for UpdateTeam, then shrunk to 0.75 and moved further
            // below.
            catTeamBar.transform.localScale = new Vector3(1, 1, 1);
            catTeamBar.UpdateTeam(curCatTeam);
            // Previews from an earlier call are destroyed first, so repeated calls replace them
            // rather than pile them up.
            if (shipPreview != null) {
                Destroy(shipPreview);
            }
            if (bgPreview != null) {
                Destroy(bgPreview);
            }
            bgPreview = ((GameObject)(Instantiate(curLevel.GetPreview())));
            bgPreview.transform.parent = transform;
            bgPreview.transform.localPosition = new Vector3(0, 200, -0.01f);
            // The ship record was looked up after SetupShipConfig, so this preview follows the ID
            // that GameManager reported at that point.
            shipPreview = ((GameObject)(Instantiate(curShipData.GetPreview())));
            shipPreview.transform.parent = transform;
            shipPreview.transform.localPosition = new Vector3(350, 200, -6);
            shipPreview.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            catTeamBar.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            catTeamBar.transform.localPosition = new Vector3(-500, 150, -5);
            if (rewardPreview != null) {
                Destroy(rewardPreview);
            }
            // bBuy is shown only when the reward has a cat preview. RequestDailyLevel hides it at
            // the start of each request.
            GameObject preview = GetRewardPreview();
            if (preview != null) {
                bBuy.gameObject.SetActive(true);
                rewardPreview = ((GameObject)(Instantiate(preview)));
                rewardPreview.transform.parent = bBuy.transform;
                rewardPreview.transform.localPosition = new Vector3(-250, 16, -5);
                // Sets the x scale to 1.6 and then copies x into y, giving a uniform 1.6 in x and
                // y with z unchanged.
                Vector3 previewScale = rewardPreview.transform.localScale;
                previewScale.x = 1.6f;
                rewardPreview.transform.localScale = previewScale;
                float scale = rewardPreview.transform.localScale.x;
                previewScale = rewardPreview.transform.localScale;
                previewScale.y = scale;
                rewardPreview.transform.localScale = previewScale;
            }
        }
    }
    
    /// <summary>
    /// Coroutine that grays out and deactivates the play button and queries DailyLevel for records
    /// whose Day equals _day. It polls isDone once per frame while the waiting panel is shown.
    /// </summary>
    public virtual IEnumerator RequestDailyLevel(int _day) {
        MenuSystem ui = MenuSystem.Instance();
        bBuy.gameObject.SetActive(false);
        Database data = Database.Instance();
        bPlay.btn.alive = false;
        bPlay.border.SetBorder(data.grayBorder.guiBorder, data.grayBorder.atlas, data.grayBorder.index);
        bPlay.border.Commit();
        ParseClass pc1 = new ParseClass("/classes/DailyLevel");
        ParseInstance pi = null;
        ParseInstanceCollection pic = null;
        pic = pc1.ListMatchingRecord("Day", _day, ((ParseClass.DoneCallBack)(null)));
        ui.waitingPanel.ShowMenu();
        ui.waitingPanel.ShowCloseBtn();
        while (!(pic.isDone)) {
            yield return null;
        }
        ui.waitingPanel.HideMenu();
        am.PlaySound(am.menuPull);
        // On a request error it stops here, leaving bPlay gray and bBuy hidden until a later load
        // succeeds.
        if (pic.error != null) {
            yield break;
        }
        try {
            // Only the first matching record is used. With no match, the panel stays as it was,
            // with play grayed out.
            if (pic.items.Length > 0) {
                pi = pic.items[0];
                // LevelData is decrypted and deserialized into a Level. SetLevel must run before
                // RefreshMissions, which compares the new day.
                string dataString = XmlSaver.Decrypt(pi.Get<String>("LevelData"));
                reward = pi.Get<string>("Reward");
                Debug.Log(dataString);
                curLevel = ((Level)(XmlSaver.DeserializeObject(dataString, typeof(Level))));
                SetLevel(curLevel, _day, reward);
                RefreshMissions();
                ConfigHelper.Instance().UpdateMissionCountText();
                UpdateLevel();
            }
        }
        catch (Exception e) {
            Debug.LogWarning(e);
        }
    }
    
    /// <summary>
    /// Clears the mission flags only when the level's day differs from the saved dailyLevelDay,
    /// then stores the new day and saves. For example, saved 4 and loaded 5 resets the missions and
    /// stores 5, while reloading day 5 keeps its progress.
    /// </summary>
    public virtual void  RefreshMissions() {
        if (curLevel != null) {
            if (day != Database.Instance().player.dailyLevelDay) {
                for (int i = 0; (i < curLevel.missionList.Length); ++i) {
                    curLevel.missionList[i].SetClear(false);
                }
                Database.Instance().player.dailyLevelDay = day;
                Database.Instance().Save();
            }
        }
    }
    
    /// <summary>
    /// Plain assignment. Refreshing the UI is left to UpdateLevel.
    /// </summary>
    public virtual void  SetLevel(Level _level, int _day, string _reward) {
        curLevel = _level;
        day = _day;
        reward = _reward;
    }
}
