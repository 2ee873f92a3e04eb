/*
 * Drives the options menu, which is shown and hidden through BasePanel. Start wires the back,
 * language, reset and play-tutorial buttons and then deactivates the two social buttons and the
 * language button. ShowMenu binds the sound, music and tutorial check boxes to handlers that write
 * through Database, then sets each box from the AudioManager volumes and the first tutorials flag.
 * Resetting data goes through a yes/no message whose confirm runs DeleteSaveData; that method
 * wipes the save, restores two identity strings, saves, and shows an OK message that hides the
 * panel. Hiding also destroys the credits object and frees unused assets.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class OptionPanel : BasePanel
{

    public CheckBox sfxBtn;

    public CheckBox bgmBtn;

    public CheckBox tutorialBtn;

    public CustomButton playTutorialBtn;

    public CustomButton languageBtn;

    public CustomButton facebookBtn;

    public CustomButton twitterBtn;

    public LanguageCode[] supportedLang;

    /// <summary>
    /// Index into supportedLang of the active language; SwitchGameLanguage advances it and
    /// UpdateLanguageText resyncs it to Language.CurrentLanguage.
    /// </summary>
    public int curLangIndex = 0;

    public LanguagePanel languagePanel;

    public CustomButton resetBtn;

    public exSpriteFont tPublisher;

    public GameObject creditsObj;
    /// <summary>
    /// Button handlers are assigned before base.Start(), and the three buttons are deactivated
    /// after it.
    /// </summary>
    public override void Start() {
          backBtn.releaseFunc = new CallableAction(HideMenu);
          languageBtn.releaseFunc = new CallableAction(languagePanel.ShowMenu);
          resetBtn.releaseFunc = new CallableAction(ShowDeleteSaveData);
          playTutorialBtn.releaseFunc = new CallableAction(SlideToTutorial);
          base.Start();
          facebookBtn.gameObject.SetActive(false);
          twitterBtn.gameObject.SetActive(false);
          languageBtn.gameObject.SetActive(false);
    }

    public virtual void ShowDeleteSaveData() {
          	MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("ResetDataTip", "Tip"), new CallableAction(DeleteSaveData));
          	MessageManager.Instance().SetYNDisplay(Language.Get("Reset Data", "Menu"), Language.Get("NO", "Menu"));
    }

    /// <summary>
    /// deviceId and playerObjId are read before the wipe and written back after ResetGameData and
    /// LoadOption have run, so the reset keeps them.
    /// </summary>
    public virtual void DeleteSaveData() {
            ProfileManager profileMgr = ProfileManager.Instance();
            Database database = Database.Instance();
            WeaponManager weaponMgr = WeaponManager.Instance();

            string deviceId = profileMgr.GetGameData().deviceId;
            string playerObjId = profileMgr.GetGameData().playerObjId;

            profileMgr.DeleteFile(profileMgr.dataFileName);
            PlayerPrefs.DeleteAll();
            profileMgr.ResetGameData();
            weaponMgr.Reset();

            // Analytics is optional here: the reset event is only recorded when an instance
            // exists.
            if (DataAnalytics.Instance() != null)
            {
                  DataAnalytics.Instance().AddEvent(new Hash() { { "Event", "ResetData" } });
                  DataAnalytics.Instance().LogStatus();
            }

            profileMgr.LoadOption();

            profileMgr.GetGameData().deviceId = deviceId;
            profileMgr.GetGameData().playerObjId = playerObjId;

            // The save and the bag and daily-mission resets come after the ids are restored, so
            // the saved data carries the old ids.
            database.Save();
            database.UpdateCatsMood();
            MenuSystem.Instance().bagPanel.ResetAllBagItemInfos();
            MenuSystem.Instance().dailyMissionPanel.ResetDailyMission();

            Debug.Log("deviceId: " + profileMgr.GetGameData().deviceId);
            Debug.Log("playerObjId: " + profileMgr.GetGameData().playerObjId);

            MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("ResetDoneTip", "Tip"), new CallableAction(GobackTitle));
    }

    /// <summary>
    /// Only fetches the MenuSystem instance and hides this panel, and hiding also destroys the
    /// credits.
    /// </summary>
    public virtual void GobackTitle() {
          MenuSystem.Instance();
          HideMenu();
    }

    public virtual void OpenFacebookPage() {
          Application.OpenURL("fb://page/000000000000000");
    }

    public virtual void OpenTwitterPage() {
          Application.OpenURL("twitter://user?screen_name=example_studio");
    }

    public virtual void SwitchGameLanguage() {
          // Cycles with wraparound. With three supported languages, index 2 becomes 3, which
          // resets to 0.
          curLangIndex++;
          if (curLangIndex >= supportedLang.Length) curLangIndex = 0;
          Language.SwitchLanguage(supportedLang[curLangIndex]);
          UpdateLanguageText();
    }

    /// <summary>
    /// If the current language is not in supportedLang, curLangIndex keeps its old value. With
    /// duplicate entries, the last match wins.
    /// </summary>
    public virtual void UpdateLanguageText() {
          for (int i = 0; i < supportedLang.Length; i++)
            if (Language.CurrentLanguage() == supportedLang[i]) curLangIndex = i;
    }

    public virtual void PlayTutorial() {
          HideMenu();
          GameManager.Instance().TutorialStart();
    }

    /// <summary>
    /// Plays the depart sound and hands CameraFade this gameObject, the method name PlayTutorial
    /// and 2f. PlayTutorial hides the panel and starts the tutorial.
    /// </summary>
    public virtual void SlideToTutorial() {
          am.PlaySound(am.depart);
          CameraFade.Instance().SlideTo(gameObject, "PlayTutorial", 2f);
    }

    /// <summary>
    /// Slot 0 of tutorials backs the tutorial check box, where 1 is on and 0 is off, matching the
    /// test in ShowMenu. Each toggle saves at once.
    /// </summary>
    public virtual void TutorialOn() {
          Database.Instance().tutorials[0] = 1;
          Database.Instance().Save();
    }

    public virtual void TutorialOff() {
          Database.Instance().tutorials[0] = 0;
          Database.Instance().Save();
    }

    public virtual void BgmOn() {
          Database.Instance().BgmOn();
    }

    public virtual void BgmOff() {
          Database.Instance().BgmOff();
    }

    public virtual void SfxOn() {
          Database.Instance().SfxOn();
    }

    public virtual void SfxOff() {
          Database.Instance().SfxOff();
    }

    /// <summary>
    /// The null check makes repeated calls from HideMenu cheap. After destroying the object, the
    /// method unloads unused assets and forces a garbage collection.
    /// </summary>
    public virtual void DestroyCredits() {
          if (creditsObj != null) {
                UnityEngine.Object.Destroy(creditsObj);
                creditsObj = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
          }
    }

    public override void HideMenu() {
          base.HideMenu();
          DestroyCredits();
    }

    /// <summary>
    /// Box states are rebuilt on every open. Music and sound count as on when their AudioManager
    /// volume is above zero, and the tutorial box is on when tutorials[0] equals 1.
    /// </summary>
    public override void ShowMenu() {
          base.ShowMenu();
          UpdateLanguageText();
          sfxBtn.onFunc = SfxOn;
          sfxBtn.offFunc = SfxOff;
          bgmBtn.onFunc = BgmOn;
          bgmBtn.offFunc = BgmOff;
          tutorialBtn.onFunc = TutorialOn;
          tutorialBtn.offFunc = TutorialOff;
          if (AudioManager.Instance().bgmVol > 0) bgmBtn.SetOn(true);
          else bgmBtn.SetOn(false);
          if (AudioManager.Instance().fxVol > 0) sfxBtn.SetOn(true);
          else sfxBtn.SetOn(false);
          if (Database.Instance().tutorials[0] == 1) tutorialBtn.SetOn(true);
          else tutorialBtn.SetOn(false);
          resetBtn.gameObject.SetActive(true);
          if (tPublisher != null) tPublisher.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls once per frame until Account reports an FB login, then asks ProfileManager to check
    /// the binding for that id under the key account2. It keeps waiting as long as no login
    /// happens.
    /// </summary>
    public virtual IEnumerator StartToCheckBindFacebookAccount()
    {
        Account account = Account.Instance();
        while (!account.IsFBLogin()) yield return null;
        ProfileManager.Instance().CheckBindAccount(account.GetFBId(), "account2");
    }

    public virtual void Main() {
    }
}
