/*
 * Runs the title screen. Awake caches managers and writes the version text; Start binds buttons,
 * hides the social and more-games buttons, builds the logo and shows the menu. The start button
 * plays a voice clip and fades the camera. The fade is given the name of GotoReadyMenu, which then
 * either starts the tutorial or moves the camera to the base menu. ShowMenu resets the back key to
 * open the quit prompt.
 */
using System;
using UnityEngine;

[Serializable()]
public class TitleMenu : GameMenu
{
	public CustomButton optionBtn;
	private Database data;
	public CustomButton gameStartBtn;
	
	private AudioManager am;
	
	private WeaponManager wm;
	private PlayerController player;
	
	public exSpriteFont tVersion;
	public GameObject logo;
	
	public CustomButton bLevel;
	
	private bool showed;
	
	public CustomButton googlePlayButton;
	public CustomButton leaderboardBtn;
	public CustomButton achievementBtn;
	public CustomButton moreGamesBtn;
	public CustomButton chineseMoreGamesBtn;
	
	public override void Awake()
	{
		am = AudioManager.Instance();
		data = Database.Instance();
		wm = WeaponManager.Instance();
		player = PlayerController.Instance();
		
		tVersion.text = string.Format("ver. {0}", ConfigHelper.Instance().GetBundleVersion());
	}
	
	/// <summary>
	/// Replaces any existing logo with a prefab for the current language. Korean, for example,
	/// loads "UI/Logo/Logo_kr", and unlisted languages fall back to "en". The new logo is parented
	/// here at z = -5.
	/// </summary>
	public virtual void UpdateLogo()
	{
		if(logo != null)
			GameObject.Destroy(logo);
		
		string pic = null;
		if(Language.CurrentLanguage() == LanguageCode.SimpChinese)
			pic = "cn_2";
		else if(Language.CurrentLanguage() == LanguageCode.Korean)
			pic = "kr";
		else if(Language.CurrentLanguage() == LanguageCode.Japanese)
			pic = "jp";
		else 
			pic = "en";
		
		logo = (GameObject) GameObject.Instantiate(Resources.Load("UI/Logo/Logo_" + pic, typeof(GameObject)));
		logo.transform.parent = this.transform;
		logo.transform.localPosition = new Vector3(0, 0, -5);
	}
	
	/// <summary>
	/// A language change only rebuilds the logo; other texts are not touched here.
	/// </summary>
	public virtual void ChangedLanguage(LanguageCode _code)
	{
		UpdateLogo();
	}
	
	public override void Start()
	{
		MenuSystem menuSystem = MenuSystem.Instance();
		optionBtn.releaseFunc = new CallableAction(menuSystem.optionMenuChina.ShowMenu);
		gameStartBtn.releaseFunc = new CallableAction(FadeToMainMenu);
		chineseMoreGamesBtn.releaseFunc = new CallableAction(SmsBillingAndroid.Instance.GetMore);
		bLevel.releaseFunc = new CallableAction(ConfigHelper.Instance().CallRequestDialyLevel);
		
		am.bgm.volume = am.bgmVol;
		
		showed = false;
		
		googlePlayButton.releaseFunc = new CallableAction(TooglePanel);
		leaderboardBtn.releaseFunc = new CallableAction(ShowLeaderboard);
		achievementBtn.releaseFunc = new CallableAction(ShowAchievement);
		moreGamesBtn.releaseFunc = new CallableAction(ShowMoreGames);
		
		googlePlayButton.gameObject.SetActive(false);
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);
		moreGamesBtn.gameObject.SetActive(false);
		// These buttons are only ever hidden in this class; nothing here shows them again.
		chineseMoreGamesBtn.gameObject.SetActive(false);
		
		UpdateLogo();
		
		ShowMenu();
	}
	
	public virtual void FadeToMainMenu()
	{

		Stats.Analytics.LogEvent("TapStartInTitleMenu");
		// Unused assets are freed and a collection is forced before the transition to the ready
		// menu.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		am.PlayVoice(am.catAngry[UnityEngine.Random.Range(0, am.catAngry.Length)]);
		// GotoReadyMenu is named here only as a string, so renaming it is not caught by the
		// compiler.
		CameraFade.Instance().FadeTo(this.gameObject, "GotoReadyMenu", 0.2f);
	}
	
	public override void ShowMenu()
	{
		
		base.ShowMenu();
		MenuSystem.Instance().infoMenu.HideMenu();
		InputManager.Instance().ClearBackFunction();
		// The back key list is cleared first, so on this screen the back key only opens the quit
		// prompt.
		InputManager.Instance().AddBackFunction(new CallableAction(()=>{ InputManager.Instance().ShowQuit();}));
		showed = false;
		
		leaderboardBtn.transform.localPosition = new Vector3(leaderboardBtn.transform.localPosition.x, 100, leaderboardBtn.transform.localPosition.z);
		achievementBtn.transform.localPosition = new Vector3(achievementBtn.transform.localPosition.x, 100, achievementBtn.transform.localPosition.z);
		
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);
		
		// The daily level button is only hidden here, never re-enabled, so it stays off for
		// players below level 5.
		if(Database.Instance().GetPlayerLevel() < 5)
			bLevel.gameObject.SetActive(false);
	}
	
	public virtual void GotoReadyMenu()
	{
		// A tutorial flag of 1 for the title menu sends the player into the tutorial instead of
		// the base menu. Both paths then run the update-bonus check.
		if(data.tutorials[(int)Tutorial.Part.TitleMenu] == 1)
		{
			HideMenu();
			GameManager.Instance().TutorialStart();
		}
		else
		{
			HideMenu();
				
			CameraController.Instance().MoveToMenu(Menu.Base);
			
			// The title's back action is removed before the info and ready menus are shown.
			InputManager.Instance().ClearBackFunction();
			
			this.gameObject.SetActive(false);
			MenuSystem.Instance().infoMenu.ShowMenu();
			MenuSystem.Instance().readyMenu.ShowMenu();
		}
		Database.Instance().CheckUpdateBonus();
	}
	
	public virtual void ShowLeaderboard()
	{
	}
	
	public virtual void ShowAchievement()
	{
	}
	
	public virtual void TooglePanel()
	{
	}
	
	public virtual void AfterHideGooglePanel()
	{
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The more-apps view is shown in both cases; when nothing is cached for this location yet, a
	/// cache request follows the show.
	/// </summary>
	public virtual void ShowMoreGames()
	{
		string where = "TitleMenu";
		if(MoreGamesManager.Instance().hasCachedMoreApps(where))
			MoreGamesManager.Instance().ShowMoreApps(where);
		else
		{
			MoreGamesManager.Instance().ShowMoreApps(where);
			MoreGamesManager.Instance().CacheMoreApps(where);
		}
	}
}
