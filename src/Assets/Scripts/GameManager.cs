/*
 * Runs one game level from setup to result as a scene singleton that sits above the other
 * managers. SetupLevel builds the ship and cat config tables from the level's JSON, or from the
 * player's current ship and team when the level gives none. SlideToPlay fills in the team, checks
 * stamina and fades into GameStarting, which calls GameStart to start every subsystem and mission
 * tracker. GameOver, LevelFinish and DailyLevelFinish record the result, and GotoBase resets
 * everything and returns to a menu. Pausing sets Time.timeScale and swaps the back-button handler
 * registered with InputManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniParseJSON;

/// <summary>
/// This class acts as an entry point to game level, it is above all the other game logical classes and handles the overall game starting, pausing and ending. 
/// </summary>
[System.Serializable]
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled lazily by Instance().
	/// </summary>
	[System.NonSerialized]
	private static GameManager instance;// singleton instance

	// references for menu
	public ResultMenu resultMenu;// in-game result menu
	public DailyLevelResultMenu dailyLevelResultMenu;

	public PauseMenu pauseMenu;// in-game pause menu
	public CustomButton puaseBtn;// in-game pause button

	Database data;
	CameraController cc;
	PlayerController player;
	InputManager im;
	EnemyManager em;
	ScoreManager sm;
	WeaponManager wm;
	AudioManager am;
	TutorialManager tm;

	public AudioSource bgm;// reference for background music player
	public AudioClip gameBGM;// background music for game
	public AudioClip menuBGM;// background music for menu
	public AudioClip bossBGM; // background music for boss

	public GameObject countDownMenu; // count down menu before game starting

	public BGFade bgFade;
	public MissionPanel missionResultMenu;

	/// <summary>
	/// Keys are WeaponType names and values are levels. shipConfig instead maps a ship id string to
	/// its level, and only its first entry is ever read.
	/// </summary>
	public Hashtable catConfig;//should be in CatTeam
	public Hashtable shipConfig;
	public StaminaDisplay staminaDisplay;
	public bool isInGamePlay;

	[SerializeField]
	private CatTeam catTeam;

	/// <summary>
	/// Searches the scene with FindObjectOfType when nothing is cached, or when the cached object
	/// was destroyed, since Unity objects then compare equal to null. With no GameManager in the
	/// scene it returns null and searches again on the next call.
	/// </summary>
	public static GameManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(GameManager)) as GameManager;
		return instance;
	}

	/// <summary>
	/// everything need to be initialized
	/// </summary>
	public virtual void Awake ()
	{
		this.data = Database.Instance();
		this.cc = CameraController.Instance();
		this.player = PlayerController.Instance();
		this.im = InputManager.Instance();
		this.em = EnemyManager.Instance();
		this.sm = ScoreManager.Instance();
		this.wm = WeaponManager.Instance();
		this.am = AudioManager.Instance();
		this.tm = TutorialManager.Instance();
		isInGamePlay = false;
	}
	
	public virtual void Start()
	{
		puaseBtn.releaseFunc = new CallableAction(GamePause);
	}
	
	/// <summary>
	/// The ship and cat info strings are JSON objects. An empty string means the level fixes
	/// nothing and the player's own setup is used. For example, with no ship info, shipHash becomes
	/// { curShip id as string : that ship's level }.
	/// </summary>
	public virtual void SetupLevel(Level _level){
		string t = _level.GetShipInfo();
		string w = _level.GetCatInfo();
		int i;
		
		i=0;
		
		Hashtable shipHash =null;
		
		if(t != string.Empty){
			// The "as Hashtable" cast yields null if the JSON is not an object.
			shipHash = UniParseJSON.JSONHelper.JsonDecode(t) as Hashtable;
		}else{
			shipHash = new Hashtable();
			shipHash.Add(data.player.curShip.ToString(),data.GetCurShip().GetLevel());
		}
		this.SetupShipConfig(shipHash);
		
		CatTeam team=null;
		Hashtable catHash = null;
		
		if(w != string.Empty){
			catHash = UniParseJSON.JSONHelper.JsonDecode(w) as Hashtable;
			
			
			ShipData ship =Database.Instance().GetShipByID(Instance().GetCurShipID());
			
			team= new CatTeam();
			// The array gets one slot per JSON key, and each key is parsed by name into
			// WeaponType. Enum.Parse throws on a name that is not a WeaponType member.
			team.weapons = new WeaponType[catHash.Count];
			
			int j=0;
			foreach(DictionaryEntry d in catHash){
				team.weapons[j] = (WeaponType)System.Enum.Parse(typeof(WeaponType),d.Key as string);
				j+=1;
			}
			
			
			
			for(i=j;i< team.weapons.Length;i++){
				team.weapons[i] = WeaponType.None;
			}
		}else{
			catHash = new Hashtable();
			// Builds the table from the saved team, skipping None slots and repeated weapons, and
			// looks up each level in WeaponManager by enum value. For example, the team
			// [MachineGun, None, MachineGun] gives the single entry MachineGun : level.
			team = Database.Instance().GetCurTeam();
			for(i=0;i<team.weapons.Length;i++){
				//add team.weapons[i] to hashtable with level
				if(team.weapons[i] != WeaponType.None && !catHash.ContainsKey(team.weapons[i].ToString())){
					catHash.Add(team.weapons[i].ToString(),wm.weapons[(int)team.weapons[i]].GetLevel());
				}
			}
		}
		this.SetupCatConfig(catHash); //(not catTeam)
		
		//each level do mission setup
		MissionManager.Instance().LoadMission(_level);
	}
		


	public virtual void SetupShipConfig(Hashtable _shipHash){
		this.shipConfig = _shipHash;		
	}
	public virtual void SetupCatConfig(Hashtable _catHash){
		this.catConfig = _catHash;
	}
	public virtual bool HasCat(WeaponType _weapon){
		return this.catConfig.ContainsKey(_weapon.ToString());
	}
	public virtual int GetCatLevel(WeaponType _weapon){
		// Convert.ToInt32 accepts whatever numeric type the JSON decoder stored. A missing key
		// gives null, which converts to 0.
		return System.Convert.ToInt32(this.catConfig[_weapon.ToString()]);
	}
	/// <summary>
	/// Returns the first key in enumeration order, parsed as an int, so it is meaningful only while
	/// shipConfig holds a single entry. An empty table gives 0, and a non-numeric key makes
	/// int.Parse throw.
	/// </summary>
	public virtual int GetCurShipID(){
		foreach(DictionaryEntry d in shipConfig){
			return int.Parse(d.Key as string);
		}
		return 0;
	}
	/// <summary>
	/// An empty table returns a default entry whose Value is null, so GetCurShipLevel then reports
	/// 0.
	/// </summary>
	public virtual DictionaryEntry GetCurShip(){
		DictionaryEntry ent=new DictionaryEntry();
		foreach(DictionaryEntry d in shipConfig){
			ent = d;
			break;
		}
		return ent;
	}
	public virtual int GetCurShipLevel(){
		return System.Convert.ToInt32(GetCurShip().Value);
	}
	public virtual CatTeam GetCatTeam(){
		return this.catTeam;
	}
	
	/// <summary>
	/// Uses a fixed ship entry at level 0, two level-0 cats and em.levels[3]. The pause button is
	/// hidden and no back function is added, so pausing is not offered during the tutorial. The
	/// score and enemy managers are reset before the stage is set and enemies start.
	/// </summary>
	public virtual void TutorialStart(){
		isInGamePlay = true;
		this.SetupShipConfig(new Boo.Lang.Hash(){ {"100000",0} });
		this.SetupCatConfig(new Boo.Lang.Hash(){ {WeaponType.MachineGun.ToString(),0},{WeaponType.RepairRobot.ToString(),0}});
		CatTeam team = new CatTeam();
		team.weapons = new WeaponType[2];
		team.weapons[0] = WeaponType.MachineGun;
		team.weapons[1] = WeaponType.RepairRobot;
		this.wm.equipedWeapons.Clear();
		foreach(WeaponType wp in team.weapons){
			this.wm.equipedWeapons.Add(wp);
		}

		this.em.SetupCurLevel(this.em.levels[3]);

		im.ClearBackFunction();
		HidePauseButton();
		am.PlaySound(am.depart2);
		cc.MoveToMenu(Menu.Game);
		cc.FollowPlayer();
		player.GameStart();
		MenuSystem.Instance().GameStart();

		im.GameStart();
		wm.GameStart();
		sm.Reset();
		em.Reset();
		cc.SetStage(em.GetCurLevel().background);
		em.GameStart();
		this.tm.TutorialStart();
		cc.SetBackground(em.GetCurLevel().background);
		cc.SetDayTime(em.GetCurLevel().dayTime);
		
		Stats.Analytics.LogEvent ("PlayTutorial");
	}
	
	/// <summary>
	/// The order here matters: leftover enemies are destroyed before em.GameStart, and the stage is
	/// set from the current level before the background and time of day. GamePause is registered as
	/// the back function so the device back key pauses play. The mission trackers are initialised
	/// only after MissionManager.OnGameStart.
	/// </summary>
	public void GameStart()
	{
		isInGamePlay = true;
		am.PlaySound(am.depart2);
		cc.MoveToMenu(Menu.Game);		
		cc.FollowPlayer();
		
		player.GameStart();
		MenuSystem.Instance().GameStart();
		wm.GameStart();
		im.GameStart();
		sm.Reset();
		
		
		em.DestroyAllEnemies();
		
		// Only story-mode levels are reported to analytics as started.
		sm.onStartGame(); //record energy / time

		cc.SetStage(em.GetCurLevel().background);
		em.GameStart();
		cc.SetBackground(em.GetCurLevel().background);
		cc.SetDayTime(em.GetCurLevel().dayTime);
		
		im.ClearBackFunction();	
		ShowPauseButton();
		im.AddBackFunction(new CallableAction(GamePause));
		
		MissionManager.Instance().OnGameStart();
		
		MissionManager.Instance().ReportShipLevel();
		MissionManager.Instance().ReportNewCat();
		MissionManager.Instance().ReportCatsLevel();
		MissionManager.Instance().ReportNotUseWeapon();
		MissionManager.Instance().InitLessEnemyCrash();
		MissionManager.Instance().InitEnemyRun();
		MissionManager.Instance().InitNoFireCanon();
		MissionManager.Instance().InitNoCatDie();
		MissionManager.Instance().ReportSpecificCat();
		MissionManager.Instance().ReportSpecificShip();
		
		if(EnemyManager.Instance().GetCurLevel().mode == GameMode.Story){
			string str = EnemyManager.Instance().GetCurLevel().name;
			Stats.Analytics.StartLevel(str);
		}
	}
	
	/// <summary>
	/// Pauses on app suspend only while the pause button is active. It is shown in GameStart and
	/// hidden in the tutorial and on every end path.
	/// </summary>
	public virtual void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			if(puaseBtn.gameObject.activeInHierarchy)
			{
				this.GamePause();
			}
		}
	}
	
	public virtual void GoBackPause()
	{
		pauseMenu.ShowMenu();
	}
		
	public virtual void ShowPauseButton()
	{
		puaseBtn.gameObject.SetActive(true);
	}
	
	public virtual void HidePauseButton()
	{
		puaseBtn.gameObject.SetActive(false);
	}
		
	/// <summary>
	/// The string "Restart" matches this object's Restart method name.
	/// </summary>
	public virtual void SlideToRestart()
	{
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject, "Restart", 2f);
	}
	
	/// <summary>
	/// Returns to base, rebuilds the config for the same level, then goes through SlideToPlay
	/// again, including its stamina check and cost.
	/// </summary>
	public void Restart()
	{
		GotoBase();
		SetupLevel(em.GetCurLevel());
		SlideToPlay();
	}
	
	public virtual void SlideToGotobase()
	{
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject, "GotoBase", 2f);
	}
	
	public virtual void ClearScene(){
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
			Destroy(go);
		}
	}
		
	/// <summary>
	/// Resets play state, restores time scale, hides every result and pause menu, switches to menu
	/// music and closes score and mission tracking. It then picks a menu: in story mode, the ready
	/// menu while any of the three tutorial flags equals 1, otherwise the story mode menu. Endless
	/// goes to the story mode menu, and all other modes go to the ready menu.
	/// </summary>
	public void GotoBase()
	{
		isInGamePlay = false;
		wm.catsMoodOn=true;
		
		CameraController.Instance().StopShakeCamera();
		cc.Reset();
		Stats.Analytics.HideAdBanner();
		resultMenu.screenShotPanel.DestroyTexture();
		am.PlaySound(am.depart2);
		wm.GameOver();
		player.Reset();
		Time.timeScale = 1f;
		pauseMenu.HideMenu();
		resultMenu.gameObject.SetActive(false);
		dailyLevelResultMenu.gameObject.SetActive(false);
		MenuSystem.Instance().storyModeResultMenu.gameObject.SetActive(false);

		countDownMenu.SetActive(false);
		Resources.UnloadUnusedAssets();
		cc.ResetLayers();
		
		em.Reset();
		em.alive = false;
		
		bgm.clip = menuBGM;
		bgm.Play();
		
		
		sm.onGameOver();
		MissionManager.Instance().onGameEnd();
		
		
		
		
		Time.timeScale = 1f;
		ProfileManager.Instance().LaunchSyncTask();
		
		MenuSystem.Instance().GameEnd();
		if(this.em.GetCurLevel().mode == GameMode.Story){
			if(data.tutorials[(int)TutorialStage.Departure] == 1 ||data.tutorials[(int)TutorialStage.Combat] == 1 ||data.tutorials[(int)TutorialStage.Encounter] == 1 ){
				MoveToReadyMenu();
			}else{
				MoveToStoryModeMenu();
			}
		}else if(this.em.GetCurLevel().mode == GameMode.Endless){
			MoveToStoryModeMenu();
		}
		else{ 
			MoveToReadyMenu();
		}
	}
	
	/// <summary>
	/// If the story menu's navigation is showing, it slides it over to the ready menu before
	/// showing that menu.
	/// </summary>
	private void MoveToReadyMenu(){
		if(MenuSystem.Instance().storyModeMenu.navigate.activeInHierarchy){
			MenuSystem.Instance().storyModeMenu.SlideTo(MenuSystem.Instance().readyMenu);
		}
		MenuSystem.Instance().readyMenu.ShowMenu();
		MenuSystem.Instance().readyMenu.ShowNav();
		CameraController.Instance().MoveToMenu(Menu.Base);
	}
	private void MoveToStoryModeMenu(){
		MenuSystem.Instance().storyModeMenu.ShowMenu();
		MenuSystem.Instance().storyModeMenu.ShowNav();
		CameraController.Instance().MoveToMenu(Menu.StoryModeMenu);
	}
		
	/// <summary>
	/// Logs the run with coins and distance bucketed in steps of 100 through GetDataRange. Endless
	/// runs then run the daily mission check and show the mission result screen; every other mode
	/// logs a level failure and slides back to base.
	/// </summary>
	public void GameOver()
	{
		
		MenuSystem.Instance().inGameUI.OnGameOver();
		
		HidePauseButton();
		
		cc.Reset();
		Time.timeScale=1;
		
		// This local named data hides the Database field, so the database is reached through
		// this.data.
		Dictionary<string,object> data = new Dictionary<string, object>();
		ShipData ship = this.data.GetShipByID(GetCurShipID());
		data.Add("ShipName",ship.name);
		data.Add("ShipLevel",ship.level.ToString());
		data.Add("Coin",Stats.Analytics.GetDataRange(sm.GetTotalCoins(),100));
		data.Add("Distance",Stats.Analytics.GetDataRange(sm.GetDistance(),100));
		data.Add("Continue",player.continueCount.ToString());
		data.Add("Difficulty",em.difficulty.ToString());
		Stats.Analytics.LogEvent ("GameOver",data);
		
		InputManager.Instance().RemoveBackFunction(new CallableAction(GamePause));
		
		ScoreManager.Instance().onGameOver();
		
		MissionManager.Instance().onGameEnd();

		RecordLevelInfo(false);
		if(this.em.GetCurLevel().mode == GameMode.Endless ){
			DailyMissionManager.Instance().DailyMissionCheck_FinishOnceEndlessLevel();
			StartCoroutine(missionResultMenu.ShowResultMissionMenu());
		}else{
			string str = EnemyManager.Instance().GetCurLevel().name;
			Stats.Analytics.FailLevel(str);
			SlideToGotobase();
		}
	}
	
	public void QuitGame()
	{
		SlideToGotobase();	
	}

	/// <summary>
	/// Shows the daily result screen and records a success. It does not slide back to base itself.
	/// </summary>
	public void DailyLevelFinish()
	{
		StartCoroutine(dailyLevelResultMenu.ShowResult());
		
		cc.Reset();
		Time.timeScale=1;
		HidePauseButton();
		
		InputManager.Instance().RemoveBackFunction(new CallableAction(GamePause));
		ScoreManager.Instance().onGameOver();
		
		
		RecordLevelInfo(true);
	}
	
	/// <summary>
	/// On the listed level names, the present menu replaces the story result screen when
	/// PresentManager's PopUpInLevel flag is set.
	/// </summary>
	public void LevelFinish(){
		cc.Reset();
		Time.timeScale=1;
		InputManager.Instance().RemoveBackFunction(new CallableAction(GamePause));
		ScoreManager.Instance().CalculateResult();
		ScoreManager.Instance().onGameOver();
		HidePauseButton();
		string str = EnemyManager.Instance().GetCurLevel().name;
		if(str == "1-2" || str == "1-4" || str == "1-6" || str == "1-8" || str == "1-10"){
			if(PresentManager.Instance().PopUpInLevel){
				MenuSystem.Instance().singlePresentMenu.ShowMenuInLevel();
			}else{
				MenuSystem.Instance().storyModeResultMenu.ShowResult();
			}
		}else{
			MenuSystem.Instance().storyModeResultMenu.ShowResult();
		}
		RecordLevelInfo(true);
		
		if(str == "1-1"){
			Stats.Analytics.LogEvent ("FinishLevelOne");
		}
		Stats.Analytics.FinishLevel(str);
	}
		
	/// <summary>
	/// Freezes time and registers GameResume as the back function, so pressing back while paused
	/// resumes play.
	/// </summary>
	public void GamePause()
	{
		pauseMenu.ShowMenu();
		Time.timeScale=0;
		CameraController.Instance().StopShakeCamera();
		im.AddBackFunction(new CallableAction(GameResume)); 	
	}
	
	/// <summary>
	/// Unlike GamePause, this leaves the menu and the back functions untouched.
	/// </summary>
	public virtual void GamePauseWithoutMenu(){
		Time.timeScale=0;
		CameraController.Instance().StopShakeCamera();
	}
		
	/// <summary>
	/// Restores EnemyManager's time scale rather than 1, so any level-specific speed survives the
	/// pause.
	/// </summary>
	public void GameResume()
	{
		pauseMenu.HideMenu();
		Time.timeScale=EnemyManager.Instance().GetTimeScale();
		im.RemoveBackFunction(new CallableAction(GameResume));
	}
	
	public virtual void GameResumeWithoutMenu(){
		Time.timeScale=EnemyManager.Instance().GetTimeScale();
	}
	public virtual void SetupTeam(CatTeam _team){
		this.catTeam = _team;
	}
	/// <summary>
	/// catHash is the same table as catConfig, so team cats added here become part of the config
	/// that RecordLevelInfo later logs. The database is saved before the team is checked.
	/// </summary>
	public virtual void SlideToPlay(){
		Hashtable catHash = Instance().catConfig;
		Database db = Database.Instance();
		WeaponManager wm = WeaponManager.Instance();
		
		ShipData ship =db.GetShipByID(GetCurShipID());
		
		
		CatTeam team = GetCatTeam();
		
		
		int i;
		// Adds only cats the level did not already list, each at its current WeaponManager level.
		for(i=0;i<team.weapons.Length;i++){
			if(!catHash.ContainsKey(team.weapons[i].ToString()) && team.weapons[i] != WeaponType.None){
				catHash.Add(team.weapons[i].ToString(),wm.weapons[(int)team.weapons[i]].GetLevel());
			}
		}
		db.Save();
		
		wm.equipedWeapons.Clear();
		// Stops at the first None slot with an error. Cats in earlier slots have already been
		// equipped and had their use counts raised by then.
		for(i=0;i<team.weapons.Length;i++){
			if(team.weapons[i] == WeaponType.None){
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),Language.Get("AssignCatTip","Tip"));
				return;
			}
			wm.equipedWeapons.Add(team.weapons[i]);
			wm.weapons[(int)team.weapons[i]].AddUseTimes();
			
			// 编队出发后cat坐骨架标签
			if(wm.weapons[(int)team.weapons[i]].newGet == 1)
				wm.weapons[(int)team.weapons[i]].newGet = 0;
		}
		// The ship's use count rises only after every slot holds a cat.
		ship.AddUseTimes();
		
		// On failed stamina, shows a yes/no prompt whose yes action is RequestStamina, and play
		// does not start.
		if(!StaminaManager.Instance().StaminaCheck()){
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),Language.Get("Not enough Stamina !","Menu"),new CallableAction(RequestStamina));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW","Menu"),Language.Get("I SEE","Menu"));
		}else{
			Stats.Analytics.LogEvent ("Departure");
			
			if(TutorialManager.Instance().InTutorial(TutorialStage.Departure)) {
				Stats.Analytics.LogEvent ("TapGameStartInTutorial");
				TutorialManager.Instance().curTutorial.SaveFinish ();
				TutorialManager.Instance().curTutorial.FinishTutorial ();
			}
			
			// Blocks the camera until GameStarting removes the block.
			CameraController.Instance().Block();
			if(!Database.Instance().player.infiniteStamina){
				staminaDisplay.Display();
				StaminaManager.Instance().DecreaseStamina();
				StartCoroutine(WaitStart());
			}
			else{
				CameraFade.Instance().SlideTo(gameObject, "GameStarting", 2f);	
				float a =-150.1f;
				// Moves the mission board along z only and keeps its x and y.
				MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition = new Vector3(MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition.x,MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition.y,a);
				am.PlaySound(am.depart);
			}
		}
	}
	public virtual void RequestStamina(){
		ShopManager.Instance().RestoreStamina();
	}
	
	/// <summary>
	/// Waits one second after the stamina display and deduction before playing the sound and
	/// starting the fade.
	/// </summary>
	public virtual IEnumerator WaitStart(){
		yield return new WaitForSeconds(1);
		
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject, "GameStarting", 2f);	
		float a =-150.1f;
		MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition = new Vector3(MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition.x,MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition.y,a);
	}
		
	/// <summary>
	/// Not called directly in this class; it is named as a string in the SlideTo calls. It lifts
	/// the camera block before starting play.
	/// </summary>
	private void GameStarting(){
		CameraController.Instance().RemoveBlock();
		GameStart();
	}
	
	/// <summary>
	/// Passes the current catConfig and shipConfig tables together with the level name, mode and
	/// outcome to analytics.
	/// </summary>
	private void RecordLevelInfo(bool _isSucceed){
		LevelRecord lr = new LevelRecord();
		lr.levelName = EnemyManager.Instance().GetCurLevel().name;
		lr.levelMode = EnemyManager.Instance().GetCurGameMode().ToString();
		lr.catConfig = catConfig;
		lr.shipConfig = shipConfig;
		lr.isSucceeded = _isSucceed;
		Stats.Analytics.LogLevelFinished(lr);
	}
}
