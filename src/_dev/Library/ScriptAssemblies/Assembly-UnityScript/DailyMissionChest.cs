/*
 * Runs the daily mission screen: DailyMissionPanel lists missions from DailyMissionManager, draws
 * an action-point progress bar and manages reward chests. DailyMissionChest and DailyMissionItem
 * hold the per-chest and per-row references. When ConfigHelper raises checkDateTimeDone, the panel
 * clears the flag, shows itself and a second later runs InitDailyMissionPanel, which may first
 * reset all progress. A tapped chest forwards its chestID to the panel, which claims that tier's
 * reward if it is unclaimed, saves and switches the chest to its open look.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UniParseJSON;
[Serializable]
public class DailyMissionChest : MonoBehaviour {
    
    public Animator animator;
    
    public GameObject chestObj;
    
    public GameObject chestOpenObj;
    
    public CustomButton chestBtn;
    
    public DailyMissionPanel dmp;
    
    /// <summary>
    /// 1-based. The panel subtracts 1 from it to index both chests and configData.
    /// </summary>
    public int chestID;
    
    public BoxCollider boxCollider;
    
    public GameObject rewardText;
    
    public virtual void  Start() {
        chestBtn.tapFunc = new CallableAction(OnClickChest);
    }
    
    public virtual void  Update() {
    }
    
    public virtual void  OnClickChest() {
        // SendMessage calls OnClickChest(int) on the components of the panel's GameObject, passing
        // chestID.
        dmp.SendMessage("OnClickChest", chestID);
    }
    
    public virtual void  Main() {
    }
}
[Serializable]
public class DailyMissionItem : MonoBehaviour {
    
    public GameObject finishFlag;

    public GameObject readyFlag;

    public exSpriteFont txt_actionPoint;

    public exSpriteFont desc;
    
    public virtual void  Start() {
    }
    
    public virtual void  Update() {
    }
    
    public virtual void  Main() {
    }
}
[Serializable]
public class DailyMissionPanel : BasePanel {
    
    public DailyMissionItem[] missionItems;
    
    public exSpriteBorder progressBar;
    
    public DailyMissionManager dmm;
    
    public exSpriteFont aPoint;
    
    public DailyMissionChest[] chests;
    
    public GameObject panel;

    /// <summary>
    /// Full bar width, reached at 80 action points. It is set in Start.
    /// </summary>
    private int progressMaxWidth;
    
    public override void  Start() {
        base.Start();
        progressMaxWidth = 1280;
        dmm = DailyMissionManager.Instance();
    }
    
    public virtual void  Update() {
        // The flag is cleared at once, so the panel opens only once each time it is raised.
        if (ConfigHelper.Instance().checkDateTimeDone) {
            ConfigHelper.Instance().checkDateTimeDone = false;
            ShowMenu();
            // Setup runs one second after the panel is shown.
            Invoke("InitDailyMissionPanel", ((float)(1)));
        }
    }
    
    public override void  ShowMenu() {
        base.ShowMenu();
    }
    
    public override void  HideMenu() {
        panel.SetActive(false);
        base.HideMenu();
        MenuSystem.Instance().readyMenu.UpdateAllButtons();
    }
    
    /// <summary>
    /// Needs missionItems to have at least as many entries as dmm.missionList, and chests at least
    /// as many as configData, because both are indexed in step.
    /// </summary>
    public virtual void  InitDailyMissionPanel() {
        if (ConfigHelper.Instance().canResetDailyMission) {
            ResetDailyMission();
        }
        // All chest colliders start disabled, and only reached, unclaimed tiers re-enable theirs
        // below.
        for (int j = 0; (j < chests.Length); ++j) {
            chests[j].boxCollider.enabled = false;
        }
        for (int i = 0; (i < dmm.missionList.Length); ++i) {
            missionItems[i].txt_actionPoint.text = dmm.missionList[i].activePoint.ToString();
            missionItems[i].desc.text = dmm.missionList[i].description;
            if (dmm.missionList[i].IsClear()) {
                missionItems[i].finishFlag.SetActive(true);
                missionItems[i].readyFlag.SetActive(false);
            }
            else {
                missionItems[i].finishFlag.SetActive(false);
                missionItems[i].readyFlag.SetActive(true);
            }
        }
        int aPointValue = dmm.GetActionPoint();
        if (aPointValue == 0) {
            progressBar.gameObject.SetActive(false);
        }
        else {
            progressBar.gameObject.SetActive(true);
            // The width is 16 per point (1280 / 80). For example, 40 points gives 640, and exactly
            // 80 uses the full 1280.
            progressBar.width = ((aPointValue != 80) ? (progressMaxWidth / 80) * aPointValue : progressMaxWidth);
            for (int v = 0; (v < dmm.dailyMissionRewardConfig.configData.Length); ++v) {
                // A reached tier shows a dancing closed chest that can be tapped if unclaimed, or
                // the open chest if claimed. An unreached tier only hides its reward text.
                if (aPointValue >= dmm.dailyMissionRewardConfig.configData[v].ap) {
                    if (!(dmm.dailyMissionRewardConfig.configData[v].IsClear())) {
                        chests[v].chestObj.SetActive(true);
                        chests[v].boxCollider.enabled = true;
                        chests[v].chestOpenObj.SetActive(false);
                        chests[v].animator.Play("chestDance");
                        chests[v].rewardText.SetActive(true);
                    }
                    else {
                        chests[v].boxCollider.enabled = false;
                        chests[v].chestObj.SetActive(false);
                        chests[v].chestOpenObj.SetActive(true);
                        chests[v].rewardText.SetActive(false);
                    }
                }
                else {
                    chests[v].rewardText.SetActive(false);
                }
            }
        }
        aPoint.text = aPointValue.ToString();
        panel.SetActive(true);
    }
    
    /// <summary>
    /// Clears every mission's clear flag and counter and every chest tier's claimed flag, then
    /// saves.
    /// </summary>
    public virtual void  ResetDailyMission() {
        for (int i = 0; (i < dmm.missionList.Length); ++i) {
            dmm.missionList[i].SetClear(false);
            dmm.missionList[i].times = 0;
        }
        for (int j = 0; (j < dmm.dailyMissionRewardConfig.configData.Length); ++j) {
            dmm.dailyMissionRewardConfig.configData[j].SetClear(false);
        }
        Database.Instance().Save();
    }
    
    public virtual void  OnClickChest(int index) {
        // index is 1-based. Claimed tiers are ignored, and this check is what blocks repeat taps,
        // since GetReward leaves the collider enabled.
        if (!(dmm.dailyMissionRewardConfig.configData[((index - 1))].IsClear())) {
            GetReward(index);
        }
    }
    
    public virtual void  GetReward(int index) {
        // Gets the tier's reward item and reports its name and count. It then marks the tier
        // claimed and saves before switching the chest visuals.
        DailyMissionRewardItem item = dmm.dailyMissionRewardConfig.configData[((index - 1))].GetReward();
        string message_1 = "你获得了 " + item.item.name + " x" + item.num.ToString();
        string message_title = "获得奖励";
        MessageManager.Instance().AddMessage(message_title, message_1);
        dmm.dailyMissionRewardConfig.configData[((index - 1))].SetClear(true);
        Database.Instance().Save();
        chests[((index - 1))].chestObj.SetActive(false);
        chests[((index - 1))].chestOpenObj.SetActive(true);
    }
}
