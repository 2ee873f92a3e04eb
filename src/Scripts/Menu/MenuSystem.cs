/*
 * Central hub for the menus, found through a cached FindObjectOfType singleton, that holds
 * references to every panel and switches the scene between menu and gameplay. GameStart hides the
 * menus, destroys the story-mode menus and background, and loads the story result menu before
 * turning on the in-game UI. GameEnd reverses this by reloading those menus and destroying the
 * result menu. Both end by unloading unused assets and forcing a garbage collection. Menus loaded
 * at runtime come from prefabs under "UI/", named after their component type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MenuSystem : MonoBehaviour
{
	[System.NonSerialized]
	private static MenuSystem instance;
	
	/// <summary>
	/// While true, PerformActions waits before running its next queued action.
	/// </summary>
	public bool 	isSliding ;
	public Transform fixedTransform;
	
	public InfoMenu 		infoMenu;
	public TitleMenu 		titleMenu;
	public ReadyMenu		readyMenu;
	
	public ReadyPanel readyPanel ;
	public ReadyPanel readyPanelChina ;
	public ReadyPanel readyPanelGlobal ;
	public CatsMenu 		catsMenu;
	public GameObject		inGameMenu;
	
	public FishPanel 		fishPanel;
	public CoinPanel		coinPanel;
	public StaminaPanel		staminaPanel;
	
	public DailyRewardPanel	dailyRewardPanel;
	
	public CatSlotMenu		catSlotMenu;
	public CatDetailMenu	catDetailMenu;
	
	public WaitingPanel 	waitingPanel;
	public SharePanel 		sharePanel;
	public DiscountPanel 	discountPanel;
	
	public DailyLevelPanel	 levelPanel;
	
	public SkillPanel	itemPanel;
	
	public CountDownMenu countDownMenu;
	
    public ResultMenu 		resultMenu;
	public OpenChestMenu 	openChestMenu;
	
	public InGameUI 		inGameUI;
	
	public BagPanel			bagPanel;
	public ShipUpgradeMenu	shipUpgradeMenu;
	public CatUpgradeMenu	catUpgradeMenu;
	public MenuBackground	menuBackground;
	
	public SlotPanel	slotPanel;

	
	public StoryModeMenuForTest storyModeMenuForTest;
	public StoryModeMenu storyModeMenu;
	public StoryModeReadyPanel storyModeReadyPanel;
	
	public StoryMissionPanel storyMissionPanel;
	
	public StoryModeResultMenu storyModeResultMenu;
	
	public LevelupPanel levelUpPanel;
	
	public PresentMenu presentMenu;
	
	public SinglePresentMenu singlePresentMenu;
	
	public OptionPanel optionMenu ;
	public OptionPanel optionMenuChina ;
	
	public RemoveAdsPanel removeAdsPanel ;
	
	public FloatingPanel floatingPanel ;
	public DailyMissionPanel dailyMissionPanel ;
	
	public GameMenu curMenu ;
	public GameMenu lastMenu ;
	/// <summary>
	/// Must be created before PerformActions runs, since that coroutine reads Count directly.
	/// </summary>
	public Queue<Boo.Lang.ICallable> actionList ;
	
	/// <summary>
	/// Searches the scene only while no instance is cached. After a MenuSystem is found, later
	/// calls return the stored reference.
	/// </summary>
	public static MenuSystem Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(MenuSystem)) as MenuSystem;
		
		return instance;
	}
	
	public virtual void Awake()
	{
		// The runtime-loaded menus are instantiated first. Afterwards readyPanel is replaced with
		// readyPanelChina, overriding whatever was assigned to it in the inspector.
		LoadMenu();	
		readyPanel = readyPanelChina ;

	}
	
	public virtual void GameStart()
	{
		// HideMenu must come before UnloadMenu because it calls HideMenu on storyModeMenu,
		// storyModeReadyPanel and the background, which UnloadMenu destroys.
		HideMenu();
		UnloadMenu();
		
		inGameMenu.SetActive(true);
		inGameUI.OnGameStart();
		
        readyMenu.shipSelectBoard.DestroyShips(); 
		
        FreeMemory();
	}
	
	public virtual void GameEnd()
	{
		// LoadMenu must run before ShowMenu, which activates menuBackground. The background was
		// destroyed by UnloadMenu at game start.
		LoadMenu();
		ShowMenu();
		
        Instance().inGameMenu.SetActive(false);
		
        CameraController.Instance().DestroyStage();
        
        resultMenu.screenShotPanel.DestroyTexture() ;
		
		Database.Instance().DestroyShotScreen();
		
        FreeMemory();
	}
	
	/// <summary>
	/// メニュー用のアクション列が含まれたキューを1つ順番に実行
	/// </summary>
	/// <returns>
	/// The actions.
	/// </returns>
	public virtual IEnumerator PerformActions()
	{
		// Each action waits for any slide to finish before it runs, and the loop ends once the
		// queue is empty. Actions queued while the coroutine is running are also run.
		while(actionList.Count>0) {
			while(isSliding) yield return null ;
			Boo.Lang.ICallable func = actionList.Dequeue();
			// Queued actions are called with an empty argument array, so they must take no
			// parameters.
			func.Call(new object[0]) ;
		}
	}
	
	public virtual void ShowFloatingWindow(string _text, Transform _trsfrm, Vector3 _offSet){
		floatingPanel.Show(_text, _trsfrm, _offSet) ;
	}
	
	void LoadMenu()
	{
		storyModeMenu = LoadUIMenu("StoryModeMenu") as StoryModeMenu;
		storyModeReadyPanel = LoadUIFixedMenu("StoryModeReadyPanel") as StoryModeReadyPanel;
		menuBackground = LoadUIFixedMenu("MenuBackground") as MenuBackground;
		storyMissionPanel = LoadUIFixedMenu("StoryMissionPanel") as StoryMissionPanel;
		// The result menu exists only after a game has been played. On the first load from Awake
		// it is null and is skipped.
		if (storyModeResultMenu != null)
			Destroy(storyModeResultMenu.gameObject);
	}
	
	void UnloadMenu()
	{
		Destroy(storyModeMenu.gameObject);
		Destroy(storyModeReadyPanel.gameObject);
		Destroy(menuBackground.gameObject);
		Destroy(storyMissionPanel.gameObject);
		
		// Loaded here so that it exists by the time gameplay ends and its ShowResult is called.
		storyModeResultMenu = LoadUIFixedMenu("StoryModeResultMenu") as StoryModeResultMenu;

	}
	
	void ShowMenu()
	{
		menuBackground.gameObject.SetActive(true);	
		// Registers the quit prompt as the back action while the menu is showing.
		InputManager.Instance().AddBackFunction(new CallableAction(InputManager.Instance().ShowQuit));
		
		infoMenu.ShowMenu();
	}
	
	void HideMenu()
	{
		menuBackground.gameObject.SetActive(false);
		infoMenu.HideMenu();
		titleMenu.HideMenu();
		readyMenu.HideMenu();
		storyModeMenu.HideMenu();
		readyPanel.HideImmediately();
		levelPanel.HideImmediately();
		storyModeReadyPanel.HideImmediately();
	}
	
	void FreeMemory()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	Component LoadUIMenu(string _type)
	{
		Component component = null;
		component = LoadUIComponent(_type);
		// Parented under this object, so the menu moves with the MenuSystem transform.
		// LoadUIFixedMenu instead uses fixedTransform.
		component.transform.parent = this.transform;
		component.transform.localPosition = Vector3.zero;
		
		return component;
	}
	
	Component LoadUIFixedMenu(string _type)
	{
		Component component = null;
		component = LoadUIComponent(_type);
		component.transform.parent = fixedTransform;
		component.transform.localPosition = Vector3.zero;
		
		return component;
	}
	
	Component LoadUIComponent(string _type)
	{
		GameObject resource = null;
		GameObject instance = null;
		
		// The prefab must exist at "UI/<_type>" in Resources and carry a component whose type name
		// is exactly _type, because the same string chooses both the prefab and the component.
		resource = Resources.Load("UI/" + _type, typeof(GameObject)) as GameObject;
		
		instance = Instantiate(resource) as GameObject;
		
		return instance.GetComponent(_type);
	}
}
