/*
 * Keeps the game's configuration data and syncs it with a remote backend: local configs load from
 * the profile at startup, and a server key/value table can replace them with newer versions. Start
 * may call SynServer, which runs DownloadAllGameVars and RequestDailyLevel side by side.
 * DownloadAllGameVars compares each server version with the local one and starts DownloadConfig,
 * whose Get…Config handlers decrypt the data, push it to the matching manager and save it through
 * ProfileManager. Boolean fields such as requestingLevel and requestingDateTime let a coroutine
 * drop a duplicate run and let wrapper coroutines wait for it to finish. The Parse…Config methods
 * fill the same config objects from CSV text instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniParseJSON;

/// <summary>
/// Scene component reached through the static Instance() accessor; its inspector fields hold the
/// config objects and the UI labels that the server coroutines update.
/// </summary>
[System.Serializable] public class ConfigHelper : MonoBehaviour
{
    /// <summary>
    /// Local version number, compared with serverGameVersion to decide whether to show the update
    /// prompt, and split into digits by GetBundleVersion.
    /// </summary>
    public float curGameVersion;
    /// <summary>
    /// Version last reported by the server's GameVersion row; it is also stored under the
    /// ServerVersion PlayerPrefs key, so Start can check it before any network reply.
    /// </summary>
    public float serverGameVersion;
    
    public string bundleVersion;
    /// <summary>
    /// Set to true at the end of Start, after the update check and the optional server sync have
    /// been started.
    /// </summary>
    public bool loaded = false;
    
    // Sync game config variables in GameVars
    public bool synServer = false;
    
    /// <summary>
    /// Optional; shown while DownloadAllGameVars waits for the GameVars list and hidden once the
    /// reply or error arrives.
    /// </summary>
    public GameObject synIcon;
    
    /// <summary>
    /// Label that slides in with the daily cat's name when the daily level reward names a cat.
    /// </summary>
    public exSpriteFont tDailyStar;
    /// <summary>
    /// This label and tMissionCount2 both show the number of uncleared daily missions; their parent
    /// objects are hidden when that number is zero.
    /// </summary>
    public exSpriteFont tMissionCount;
    public exSpriteFont tMissionCount2;

    /// <summary>
    /// Cached by Instance() so the scene search runs only until a ConfigHelper is found.
    /// </summary>
    [System.NonSerialized] static ConfigHelper instance;
    
    // Game config data
    public DailyMissionRewardConfig dailyMissionRewardConfig;
    /// <summary>
    /// Each config exposes a version field that DownloadAllGameVars compares with the server value;
    /// the Get…Config methods replace these references wholesale.
    /// </summary>
    public DailyMissionConfig dailyMissionConfig;
    public ShipConfig shipConfig;
    public MissionConfig missionConfig;
    public CatConfig catConfig;
    public ShopConfig shopConfig;
    public EnemyConfig enemyConfig;
    public RewardConfig rewardConfig;
    public ItemConfig itemConfig;
    public int recycleCoin;
    public UnityScript.Lang.Array logList;

    // Daily Level
    public bool requestingLevel = false;
    
    // Server dateTime
    public bool requestingDateTime = false;
    /// <summary>
    /// Set by DoRequestDateTime once the date request has ended, unless requestStop was true by
    /// then.
    /// </summary>
    public bool checkDateTimeDone = false;
    /// <summary>
    /// True only when the server date falls on a later day than the date saved in PlayerPrefs;
    /// RequestDateTime sets it.
    /// </summary>
    public bool canResetDailyMission = false;
    /// <summary>
    /// Cleared at the start of DoRequestDateTime; if it is true when the request ends,
    /// checkDateTimeDone stays false.
    /// </summary>
    public bool requestStop = false;
    //See Instance
    public static ConfigHelper Instance()
    {
        // FindObjectOfType returns null when no active ConfigHelper exists, so callers can get
        // null, and the search runs again on the next call.
        if (instance == null)
            instance = FindObjectOfType(typeof(ConfigHelper)) as ConfigHelper;
        
        return instance;
    }
    
    /// <summary>
    /// Sets the product details of shop entry 3 from a fixed hash and then asks ProfileManager to
    /// load every stored config; shopConfig.configData must already have at least four entries from
    /// the inspector.
    /// </summary>
    virtual public void Awake()
    {
        // 箭鱼礼包
        Boo.Lang.Hash hash = new Boo.Lang.Hash();
        hash.Add("cnProduct", "{\"telcom\":\"136485\"");
        hash.Add("cnProductName", "箭鱼礼包");
        hash.Add("save", 1);
        hash.Add("type", "iapfish");
        hash.Add("fish", 360);
        hash.Add("sdkPrice", "30");
        
        // The hash keys match the ones ParseShopConfig builds for an "iapfish" row.
        shopConfig.configData[3].detail.SetProduct(hash);
        
        // Each Load call runs in Awake, so it happens before Start and before any server sync
        // replaces these configs.
        ProfileManager.Instance().LoadShipConfigData();
        ProfileManager.Instance().LoadMissionData();
        ProfileManager.Instance().LoadDailyMissionData();
        ProfileManager.Instance().LoadCatConfigData();
        ProfileManager.Instance().LoadAllLevelData();
        ProfileManager.Instance().LoadEnemyConfigData();
        ProfileManager.Instance().LoadRewardConfigData();
        ProfileManager.Instance().LoadShopConfigData();
        ProfileManager.Instance().LoadItemConfigData();
    }

    virtual public void QuitApp(){
        Application.Quit();
    }
    
    /// <summary>
    /// Opens the store link saved by SetURL, then posts the update message again with this same
    /// method as its callback, so the prompt comes back after every press.
    /// </summary>
    virtual public void OpenDownloadURL(){
        Application.OpenURL(PlayerPrefs.GetString("app_url"));
        MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("GameUpdateTip", "Tip"), new CallableAction(OpenDownloadURL));
    }

    /// <summary>
    /// Builds "3.tens.units" from curGameVersion; for example 25 gives Floor(2.5) = 2 and 25 - 20 =
    /// 5, so "3.2.5". CheckOnline uses this string to build its remote config keys.
    /// </summary>
    virtual public string GetBundleVersion() {
        return string.Format("{0}.{1}.{2}", 3, Mathf.Floor(this.curGameVersion/10), this.curGameVersion - Mathf.Floor(this.curGameVersion/10) * 10);
    }

    /// <summary>
    /// Adds the frame number and real time since startup to a log line, for timing how far apart
    /// events happen.
    /// </summary>
    virtual public void LogWithFrame(string _logStr){
        Debug.Log(string.Format("{0} frame count {1} time {2}", _logStr, Time.frameCount, Time.realtimeSinceStartup));
    }
    
    /// <summary>
    /// Startup order: free assets, report the player level, initialise the payment SDK, check the
    /// stored server version, optionally start the server sync, then set audio from the SDK's music
    /// setting.
    /// </summary>
    virtual public void Start()
    {
        // Frees assets that no longer have references before the menu starts.
        Resources.UnloadUnusedAssets();
        Stats.Analytics.SetUserLevel(Database.Instance().GetPlayerLevel().ToString());

        bool enable = true;
		PaySDK.InitCMSDK();
        
        // PlayerPrefs.GetFloat returns 0 when the key is missing, so on a first run no update
        // prompt appears until DownloadAllGameVars has stored a version.
        serverGameVersion = PlayerPrefs.GetFloat("ServerVersion");
        if(serverGameVersion > curGameVersion){
            MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("GameUpdateTip", "Tip"), new CallableAction(OpenDownloadURL));
        }
        
        // SynServer only starts coroutines, so loaded becomes true before any server data arrives.
        if(synServer)
            SynServer();
            
        loaded = true;

        // The billing SDK's music flag turns both background music and sound effects on or off
        // together in Database.
        enable = SmsBillingAndroid.Instance.IsMusicEnabled();

        Debug.Log("cm isMusicEnable: "+enable);
        if (enable){
            Database.Instance().BgmOn();
            Database.Instance().SfxOn();
        }
        else
        {
            Database.Instance().BgmOff();
            Database.Instance().SfxOff();
        }
        
        // Both audio components are enabled whatever the flag said; muting depends on the Database
        // calls above.
        AudioManager.Instance().audio.enabled = true;
        AudioManager.Instance().bgm.enabled = true;
    }
    
    /// <summary>
    /// Hides the three free buttons, then sets them and the redeem button from remote config keys
    /// that include the bundle version, so each app version can be switched on its own.
    /// </summary>
    virtual public void CheckOnline(){
        MenuSystem ui = MenuSystem.Instance();
        ShopManager.Instance().staminaFreeBtn.gameObject.SetActive(false);
        ShopManager.Instance().fishFreeBtn.gameObject.SetActive(false);
        ShopManager.Instance().coinsFreeBtn.gameObject.SetActive(false);
        ui.fishPanel.redeemBtn.gameObject.SetActive(true);
        // OfferWall
        // Check fish AD SDK banner
        string key = null;

		string val = "0";

		// For curGameVersion 25 the key is "CNSMSADWALL3.2.5"; only the exact value "1" shows the
		// free buttons.
		key = string.Format("CNSMSADWALL{0}", GetBundleVersion());
		val = Umeng.Analytics.GetConfigParamForKey(key);

		Debug.Log(string.Format("key {0} val {1}", key, val));
		if (val == "1") {

			ShopManager.Instance().staminaFreeBtn.gameObject.SetActive(true);
			ShopManager.Instance().fishFreeBtn.gameObject.SetActive(true);
			ShopManager.Instance().coinsFreeBtn.gameObject.SetActive(true);
		} else {
			ShopManager.Instance().staminaFreeBtn.gameObject.SetActive(false);
			ShopManager.Instance().fishFreeBtn.gameObject.SetActive(false);
			ShopManager.Instance().coinsFreeBtn.gameObject.SetActive(false);
		}

		// Check Redeem Banner 
		key = "Redeem" + UnityiOSUtility.GetCFBundleVersion ();
		val = "0";

		// Same pattern as above; only the value "1" shows the redeem button on the fish panel.
		key = string.Format("CNSMSRedeem{0}", GetBundleVersion());
		val = Umeng.Analytics.GetConfigParamForKey(key);

		Debug.Log(string.Format("key {0} val {1}", key, val));
		
		if (val == "1")
			ui.fishPanel.redeemBtn.gameObject.SetActive (true);
		else
			ui.fishPanel.redeemBtn.gameObject.SetActive (false);
    }
    
    /// <summary>
    /// Creates one ErrorReport record holding the device identifier and the message; the callback
    /// only logs that the record was created.
    /// </summary>
    virtual public void ReportError(string _msg){
        ParseClass pc = new ParseClass("/classes/ErrorReport");
        ParseInstance pi = pc.New();
        pi.Set("Device", SystemInfo.deviceUniqueIdentifier);
        pi.Set("Message", _msg);
        pi.Create( delegate(){
            Debug.Log("error reported");
        });
    }

    /// <summary>
    /// Result callback: logs the error text when one is given, otherwise dumps the result object.
    /// </summary>
    virtual public void completionHandler( string error, object result )
    {
        if( error != null )
            Debug.LogError( error );
        else
            Prime31.Utils.logObject( result );
    }
    
    /// <summary>
    /// Application.RegisterLogCallback holds a single handler, so this registration replaces any
    /// earlier one while the component is enabled.
    /// </summary>
    virtual public void OnEnable()
    {
        Application.RegisterLogCallback( HandleLog );
    }
    
    virtual public void OnDisable()
    {
        // Passing null removes the handler, so HandleLog is not called while this component is
        // disabled.
        Application.RegisterLogCallback( null );
    }
    
    /// <summary>
    /// Only errors and exceptions are handled, and only while DebugMgr.IsOn; the message text is
    /// the log line followed by its stack trace.
    /// </summary>
    virtual public void HandleLog(string logString, string stackTrace, LogType type){
        if (type == LogType.Error || type == LogType.Exception ) {
            if(DebugMgr.IsOn)
                MessageManager.Instance().AddMessage("Ooops", logString + "\n" + stackTrace);
        }
    }
    
    //*************** Server *******************
    virtual public void SynServer(){
        // Both coroutines run at the same time; DownloadAllGameVars also handles level data
        // through CheckLevelConfig when the LevelConfigVersion key is present.
        StartCoroutine(DownloadAllGameVars()); // contain CheckLevelConfig
        StartCoroutine(RequestDailyLevel());
    }
    
	/// <summary>
	/// Does nothing while tutorials[0] equals 1; if a daily level is already loaded it only reopens
	/// the level panel instead of asking the server again.
	/// </summary>
	virtual public void CallRequestDialyLevel(){
        if(Database.Instance().tutorials[0] == 1)
            return;
        MenuSystem ui = MenuSystem.Instance();
        if (ui.levelPanel.GetCurLevel() != null) {
        	ui.levelPanel.ShowMenu();
        	return;
        }
        // The waiting panel is shown only on this path, where a network request is needed.
        StartCoroutine(DoRequestDailyLevel());
    }
    
    /// <summary>
    /// Shows the waiting panel, starts the level request and polls every frame until
    /// requestingLevel is false, then opens the level panel whether or not the request succeeded.
    /// </summary>
    virtual public IEnumerator DoRequestDailyLevel(){
        MenuSystem ui = MenuSystem.Instance();
        ui.waitingPanel.ShowMenu();
        ui.waitingPanel.ShowCloseBtn();
        // StartCoroutine runs RequestDailyLevel up to its first yield right away, so
        // requestingLevel is already true when the loop below checks it; if a request was already
        // running, this one exits and the loop waits on the earlier one.
        StartCoroutine(RequestDailyLevel());
        while(requestingLevel) yield return null;
        ui.waitingPanel.HideMenu();
        ui.levelPanel.ShowMenu();
    }
    
    /// <summary>
    /// Wrapper that resets all date flags, shows the waiting panel and waits for RequestDateTime;
    /// callers read checkDateTimeDone and canResetDailyMission after it ends.
    /// </summary>
    virtual public IEnumerator DoRequestDateTime(){
        // Clearing requestingDateTime here means a request that was still flagged as running does
        // not block the new one.
        requestStop = false;
        canResetDailyMission = false;
        requestingDateTime = false;
        checkDateTimeDone = false;
        
        MenuSystem ui = MenuSystem.Instance();
        ui.waitingPanel.ShowMenu();
        ui.waitingPanel.ShowCloseBtn();
        // As with the daily level, the coroutine reaches its first yield during this call, so the
        // flag below is already set.
        StartCoroutine(RequestDateTime());
        while(requestingDateTime) yield return null;
        // checkDateTimeDone becomes true even if the request returned an error, as long as
        // requestStop stayed false.
        if(!requestStop)
            checkDateTimeDone = true;
        ui.waitingPanel.HideMenu();
    }

    /// <summary>
    /// Asks a cloud function for the current date, compares it with the month and day saved under
    /// LD and the year under LY, sets canResetDailyMission, and then saves the new date.
    /// </summary>
    virtual public IEnumerator RequestDateTime(){
        // Guard flag: a second call while one is running returns at once; every exit path below
        // clears the flag again.
        if(requestingDateTime)
            yield break;
        requestingDateTime = true;
        
        Database data = Database.Instance();
        
        Debug.Log("requesting DataTime");
        ParseClass pc = new ParseClass("/functions/GetDateTime");
        ParseInstance pi = null;
        Hashtable parms = new Hashtable();
        // No parameters are sent; the loop polls isDone once per frame.
        pi = pc.RunCloudCode(parms);
        while(!pi.isDone)
            yield return null;
        // On a network error nothing is saved and canResetDailyMission keeps its earlier value.
        if (pi.error != null)
        {
            requestingDateTime = false;
            yield break;
        }
        
        try{
            string resultHash = (string)pi.json["result"];
            Debug.Log(resultHash);
            // Expects a result of the form "yyyy-MM-ddThh:mm:ss": splitting on '-' gives year,
            // month and "ddThh:mm:ss", and splitting that on 'T' gives the day. A shorter string
            // makes the indexing throw, which the catch below logs.
            string[] rs = resultHash.Split(new char[]{'-'});
            string nowYear = rs[0];
            string nowMonth = rs[1];
            string[] tempString = rs[2].Split(new char[]{'T'});
            string nowDay = tempString[0];
            
            // On a first run there is no saved date, so the flag stays as it was and only the
            // current date is saved.
            if(PlayerPrefs.HasKey("LD"))
            {
                string lastDateStr = PlayerPrefs.GetString("LD");
                string[] lastDate = lastDateStr.Split(new char[]{','});
                
                // For Debug
                Debug.Log("AAAA: " + nowMonth);
                Debug.Log("BBBB: " + nowDay);
                
                // The same month compares days, a larger month always counts as a new day, and
                // otherwise the year decides. For example, saved month 12 and server month 1 fail
                // the month test, so a saved year lower than the server year sets the flag.
                if (lastDate[0] == nowMonth)
                {
                    if (UnityScript.Lang.UnityBuiltins.parseInt(lastDate[1]) < UnityScript.Lang.UnityBuiltins.parseInt(nowDay))
                        canResetDailyMission = true;
                }
                else if (UnityScript.Lang.UnityBuiltins.parseInt(lastDate[0]) < UnityScript.Lang.UnityBuiltins.parseInt(nowMonth))
                {
                    canResetDailyMission = true;
                }
                else
                {
                    // If LY is missing in this branch, canResetDailyMission keeps its earlier
                    // value.
                    if (PlayerPrefs.HasKey("LY"))
                    {
                        string lastYear = PlayerPrefs.GetString("LY");
                        if (UnityScript.Lang.UnityBuiltins.parseInt(lastYear) < UnityScript.Lang.UnityBuiltins.parseInt(nowYear))
                            canResetDailyMission = true;
                        else
                            canResetDailyMission = false;
                    }
                }
                
                // LD is saved as "month,day" strings, which the next call splits on ','.
                PlayerPrefs.SetString("LD", nowMonth + "," + nowDay);
                PlayerPrefs.SetString("LY", nowYear);
            }
            else
            {
                PlayerPrefs.SetString("LD", nowMonth + "," + nowDay);
                PlayerPrefs.SetString("LY", nowYear);
            }
            
            Debug.Log("canResetDailyMission: " + canResetDailyMission);
            // The flag is cleared inside the try and again in the catch, so a parse failure does
            // not leave waiting loops stuck.
            requestingDateTime = false;
        }catch(System.Exception ex){
            Debug.LogWarning(ex.ToString());
            requestingDateTime = false;
        }
    }
    
    /// <summary>
    /// Fetches the daily level, reward and day number from a cloud function, hands them to the
    /// level panel, updates the mission badges and, when the reward names a cat, animates the daily
    /// star label.
    /// </summary>
    virtual public IEnumerator RequestDailyLevel(){
        // The badges are hidden before the duplicate check, so they stay hidden until a request
        // succeeds and UpdateMissionCountText shows them again.
        tMissionCount.transform.parent.gameObject.SetActive(false);
        tMissionCount2.transform.parent.gameObject.SetActive(false);
        
        // Same guard pattern as RequestDateTime; DoRequestDailyLevel polls requestingLevel.
        if(requestingLevel)
            yield break;
        requestingLevel = true;
        MenuSystem ui = MenuSystem.Instance();
        Database data = Database.Instance();
        
        Debug.Log("requesting daily level");
        ParseClass pc = new ParseClass("/functions/GetDailyLevel");
        ParseInstance pi = null;
        Hashtable parms = new Hashtable();
        pi = pc.RunCloudCode(parms);
        // On error the flag is cleared and the level panel keeps whatever level it had.
        while(!pi.isDone)
            yield return null;
        if (pi.error != null)
        {
            requestingLevel = false;
            yield break;
        }
        
        try{
            // The result is a JSON object with Day, Reward and LevelData; a missing or wrongly
            // typed field throws and ends in the catch.
            Hashtable resultHash = (Hashtable)pi.json["result"];
            int day = System.Convert.ToInt32(resultHash["Day"]);
            string reward = (string)resultHash["Reward"];
            // LevelData is decrypted to an XML string first and then deserialized into a Level.
            string dataString = XmlSaver.Decrypt( (string)resultHash["LevelData"] );
            Level curLevel = (Level)XmlSaver.DeserializeObject(dataString, typeof(Level));
            Debug.Log("Day: " + day);
            // The panel must hold the new level before RefreshMissions and UpdateMissionCountText,
            // because both read the current level back from it.
            ui.levelPanel.SetLevel(curLevel, day, reward);
            
            ui.levelPanel.RefreshMissions();
            UpdateMissionCountText();
            // The flag clears before the reward animation, so waiting coroutines can continue even
            // if the reward part throws.
            requestingLevel = false;
                
            // Daily Reward
            WeaponManager wm = WeaponManager.Instance();
                
            // Reward is itself a JSON string, for example {"cat":"SomeType"}, where the value must
            // be a WeaponType name; Enum.Parse throws on any other name.
            if(!string.IsNullOrEmpty(reward)){
                Hashtable rewardHash = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(reward);
                if(rewardHash.ContainsKey("cat")){
                    // The enum value is used as an index into WeaponManager.weapons to find the
                    // name for localisation.
                    WeaponType w = (WeaponType)System.Enum.Parse(typeof(WeaponType), (string)rewardHash["cat"]);
                    tDailyStar.text = string.Format("{0}: {1}", Language.Get("DAILY STAR", "Menu"), Language.Get(wm.weapons[(int)w].name+"_Name", "Cats"));
                    // The label is placed at local x -700 and then moved to x -80 over 3 seconds;
                    // easeOutBack overshoots slightly before it settles.
                    int x = -700;
                    tDailyStar.transform.localPosition = new Vector3(x, tDailyStar.transform.localPosition.y, tDailyStar.transform.localPosition.z);
                    iTween.MoveTo(tDailyStar.gameObject, iTween.Hash("islocal", true, "x", -80, "easeType", iTween.EaseType.easeOutBack, "time", 3));
                }
            }
        }catch(System.Exception ex){
            Debug.LogWarning(ex.ToString());
            requestingLevel = false;
        }
    }
    
    /// <summary>
    /// Counts the missions of the current daily level that are not cleared and shows that count on
    /// both labels.
    /// </summary>
    virtual public void UpdateMissionCountText(){
        int i2;
        int missionCount2 = 0;
        MenuSystem ui = MenuSystem.Instance();
        
		// With no level loaded, both badges are hidden and their text is left unchanged.
		if (ui.levelPanel.GetCurLevel() == null) {
			tMissionCount.transform.parent.gameObject.SetActive(false);
			tMissionCount2.transform.parent.gameObject.SetActive(false);
			return;
		}

        // For example, five missions with two cleared gives a count of 3.
        for (i2 = 0 ; i2 < ui.levelPanel.GetCurLevel().missionList.Length; ++i2) {
            if(!ui.levelPanel.GetCurLevel().missionList[i2].IsClear())
                missionCount2 += 1;
        }

        // A count of zero hides the badges, but the text is still set to "0" below.
        if(missionCount2 == 0){
            tMissionCount.transform.parent.gameObject.SetActive(false);
            tMissionCount2.transform.parent.gameObject.SetActive(false);
        }else{
            tMissionCount.transform.parent.gameObject.SetActive(true);
			tMissionCount2.transform.parent.gameObject.SetActive(true);
        }
        tMissionCount.text = missionCount2.ToString();
		tMissionCount2.text = missionCount2.ToString();
    }
    
    /// <summary>
    /// Stores the value as app_url only for the key CNSMSURL and reports whether the key was
    /// handled; DownloadAllGameVars tests the other keys only when this returns false.
    /// </summary>
    virtual public bool SetURL(string _key, string _val){
        if(_key == "CNSMSURL")
        {
            PlayerPrefs.SetString("app_url", _val);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a JSON object whose keys are "Level0", "Level1" and so on, and downloads each level
    /// whose server version is higher than the local one.
    /// </summary>
    virtual public void CheckLevelConfig(string _jsonData){
        try{
            // If the JSON is not an object, hash is null and the first Contains call throws, which
            // the catch logs.
            Hashtable hash = UniParseJSON.JSONHelper.JsonDecode(_jsonData) as Hashtable;
            EnemyManager em = EnemyManager.Instance();
            for(int i = 0; i < em.levels.Length; i++){
                // Keys run from 0 to levels.Length - 1; server keys outside that range are
                // ignored.
                string key = "Level" + i;
                if(hash.Contains(key))
                {
                    float levelConfigVer = System.Convert.ToSingle(hash[key]);
                    // For example, {"Level2": 1.5} with em.levels[2].version equal to 1.0 starts
                    // DownloadLevel(2); an equal version starts nothing.
                    if(levelConfigVer > em.levels[i].version)
                        StartCoroutine(DownloadLevel(i));
                }
            }
        }catch(System.Exception ex){
            Debug.LogWarning(ex.ToString());
        }
    }
    
    /// <summary>
    /// Reads the whole GameVars table of Key/Value rows and applies each row: version keys start
    /// config downloads, and other keys switch buttons, ad rates or popup flags.
    /// </summary>
    virtual public IEnumerator DownloadAllGameVars(){
        if (synIcon != null)
            synIcon.gameObject.SetActive(true);
        ParseClass pc = new ParseClass("/classes/GameVars");
        ParseInstanceCollection pic = null;
		// The error callback marks the collection done and stores the error, so the wait loop
		// below ends on a network failure instead of polling forever.
		pc.SetErrorCallback( delegate(System.Exception e){
			Debug.Log("NETWORK ERROR!!!! "+e);
			pic.isDone = true;
			pic.error = e.ToString();
		});
        // The list request starts here; pic is assigned after the callback has been registered.
        pic = pc.List();
        while(!pic.isDone)
            yield return null;
        // The icon is hidden before the error check, so it goes away on failure too.
        if (synIcon != null)
            synIcon.gameObject.SetActive(false);
        MenuSystem ui = MenuSystem.Instance();
        try{
            // One try block wraps the whole loop, so an exception on any row stops the rows after
            // it.
            if(pic.error != null) yield break;
            for(int i = 0; i < pic.items.Length; i++)
            {
                ParseInstance pi = pic.items[i];
                string key = pi.Get<string>("Key");
                string val = pi.Get<string>("Value");
                float ver = 0.0f;
                float settingVersion = 0.0f;
                
				// The server version is stored before the comparison so that the next Start can
				// show the prompt without waiting for the network.
				if (key == "GameVersion") {
					float.TryParse(val, out settingVersion);
					PlayerPrefs.SetFloat("ServerVersion", settingVersion);
					serverGameVersion = settingVersion;
					if (serverGameVersion > curGameVersion)
					{
						MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("GameUpdateTip", "Tip"), new CallableAction(OpenDownloadURL));
					}
				} else if (!SetURL(key, val)) {
					// Each version key follows the same steps: parse the value, compare it with
					// the local config's version, and download only when the server is ahead. For
					// example, CatVersion "3" with catConfig.version 2 starts
					// DownloadConfig("CatVersion", 3). A value that fails to parse gives 0 and so
					// starts no download.
					if (key == "ShopVersion2") {
						float.TryParse(val, out settingVersion);
						ver = shopConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "CatVersion") {
						float.TryParse(val, out settingVersion);
						ver = catConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "MissionVersion") {
						float.TryParse(val, out settingVersion);
						ver = missionConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "DailyMissionVersion") {
						float.TryParse(val, out settingVersion);
						ver = dailyMissionConfig.version;
						if (settingVersion > ver) {
							Debug.Log(string.Format("Detect {0} new version {1}", key, settingVersion));
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "ItemVersion") {
						float.TryParse(val, out settingVersion);
						ver = itemConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "LevelConfigVersion") {
						// Here the value is not a number but a JSON object of per-level versions.
						CheckLevelConfig(val);
					} else if (key == "ShipVersion") {
						float.TryParse(val, out settingVersion);
						ver = shipConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "EnemyVersion") {
						float.TryParse(val, out settingVersion);
						ver = enemyConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "RewardVersion") {
						float.TryParse(val, out settingVersion);
						ver = rewardConfig.version;
						if (settingVersion > ver) {
							StartCoroutine (DownloadConfig (key, settingVersion));
						}
					} else if (key == "Free") {
						// Only the value 1 shows the free buttons; any other value or text that
						// fails to parse hides them.
						float.TryParse (val, out settingVersion);
						if (settingVersion == 1) {
							ShopManager.Instance ().staminaFreeBtn.gameObject.SetActive (true);
							ShopManager.Instance ().fishFreeBtn.gameObject.SetActive (true);
							ShopManager.Instance ().coinsFreeBtn.gameObject.SetActive (true);
						} else {
							ShopManager.Instance ().staminaFreeBtn.gameObject.SetActive (false);
							ShopManager.Instance ().fishFreeBtn.gameObject.SetActive (false);
							ShopManager.Instance ().coinsFreeBtn.gameObject.SetActive (false);
						}
					} else if (key == "Redeem") {
						// Same rule as Free, applied to the redeem button.
						float.TryParse (val, out settingVersion);
						if (settingVersion == 1)
							ui.fishPanel.redeemBtn.gameObject.SetActive (true);
						else
							ui.fishPanel.redeemBtn.gameObject.SetActive (false);
					} else if (key == "BugReport") {
						// These keys need no action here, so continue moves on to the next row.
						continue;
					} else if (key == "AdShowRate") {
						// Both keys are optional; AdBaseMenu2 sets the show rate of cache location
						// 1 and AdGameOver2 that of location 0.
						Hashtable hash = UniParseJSON.JSONHelper.JsonDecode(val) as Hashtable;
						if(hash.Contains("AdBaseMenu2"))
							Stats.Analytics.Instance().locationsToCache[1].showRate = System.Convert.ToInt32(hash["AdBaseMenu2"]);
						if(hash.Contains("AdGameOver2"))
							Stats.Analytics.Instance().locationsToCache[0].showRate = System.Convert.ToInt32(hash["AdGameOver2"]);
					} else if (key == "RemoteFunctions") {
						// A value of 1 starts CallRemoteFunctions; the download runs on its own
						// while this loop continues.
						float.TryParse (val, out settingVersion);
						if (settingVersion == 1)
							StartCoroutine(CallRemoteFunctions ());
					} else if (key == "VerifyEnable") {
						float.TryParse (val, out settingVersion);

					} else if (key == "AdParams") {
						// Ad params
						Hashtable hash = UniParseJSON.JSONHelper.JsonDecode(val) as Hashtable;
						if (hash != null) {

							if (hash.Contains ("ADCShowWeight") || hash.Contains("SPShowWeight")|| hash.Contains("CBVideoShowWeight")
								|| hash.Contains ("catSlotLimit") || hash.Contains("catUpgradeLimit")
								|| hash.Contains ("rebornLimit") || hash.Contains("shipUpgradeLimit")) {
								int adpc_weight = 1;
								int sp_weight = 1;
								int cbvideo_weight = 1;
								int catslotlimit = 3;
								int catupgradelimit = -1;
								int rebornlimit = 3;
								int shipupgradelimit = -1;

								if(hash.Contains ("ADCShowWeight"))		adpc_weight = System.Convert.ToInt32(hash["ADCShowWeight"]);
								if(hash.Contains ("SPShowWeight"))		sp_weight = System.Convert.ToInt32(hash["SPShowWeight"]);
								if(hash.Contains ("CBVideoShowWeight"))	cbvideo_weight = System.Convert.ToInt32(hash["CBVideoShowWeight"]);

								if (hash.Contains ("catSlotLimit"))		catslotlimit = System.Convert.ToInt32(hash ["catSlotLimit"]);
								if (hash.Contains ("catUpgradeLimit"))	catupgradelimit = System.Convert.ToInt32(hash ["catUpgradeLimit"]);
								if (hash.Contains ("rebornLimit"))		rebornlimit = System.Convert.ToInt32(hash ["rebornLimit"]);
								if (hash.Contains ("shipUpgradeLimit"))	shipupgradelimit = System.Convert.ToInt32(hash ["shipUpgradeLimit"]);
							}

							if (hash.Contains("CBShowWeight")|| hash.Contains("AdMobShowWeight")|| hash.Contains ("FBInterstitialShowWeight")) {
								int cb_weight = 1;
								int admob_weight = 1;
								int fbi_weight = 1;
								if(hash.Contains ("CBShowWeight"))				cb_weight = System.Convert.ToInt32(hash ["CBShowWeight"]);
								if(hash.Contains ("AdMobShowWeight"))			admob_weight = System.Convert.ToInt32(hash ["AdMobShowWeight"]);
								if(hash.Contains ("FBInterstitialShowWeight"))	fbi_weight = System.Convert.ToInt32(hash ["FBInterstitialShowWeight"]);
							}

							if (hash.Contains ("upSightShopItem")) {
								Hashtable temphash = hash["upSightShopItem"] as Hashtable;
							}

							if (hash.Contains ("TJOfferWallWeight") || hash.Contains("SPOfferWallWeight")) {
								int tj_weight = 1;
								int popcorn_weight = 1;
								if(hash.Contains ("TJOfferWallWeight"))				tj_weight = System.Convert.ToInt32(hash ["TJOfferWallWeight"]);
								if(hash.Contains ("SPOfferWallWeight"))			popcorn_weight = System.Convert.ToInt32(hash ["SPOfferWallWeight"]);
								
							}

						}
					} else if (key == "Offerwall_TapJoy") {
						continue;
					} else if (key == "Offerwall_Fyber") {
						continue;
					} else if (key == "Offerwall_POPcorn") {
						continue;
					} else if (key == "PresentPopUpAtStart") {
						// These three Present keys can only turn a flag on; a value of 0 leaves
						// the flag as it was.
						float.TryParse (val, out settingVersion);
						DebugMgr.Log("PresentPopUpAtStart"+settingVersion);
						if(settingVersion != 0)
							PresentManager.Instance().PopUpAtStart = true;
					} else if (key == "PresentPopUpInLevel") {
						float.TryParse (val, out settingVersion);
						DebugMgr.Log("PresentPopUpInLevel"+settingVersion);
						if(settingVersion != 0)
							PresentManager.Instance().PopUpInLevel = true;
					} else if (key == "PresentShowInResult") {
						float.TryParse (val, out settingVersion);
						DebugMgr.Log("PresentShowInResult"+settingVersion);
						if(settingVersion != 0)
							PresentManager.Instance().ShowInResult = true;
					}
				}
            }
        }catch(System.Exception ex){
            Debug.LogWarning(ex);
        }
    }
    
    /// <summary>
    /// Reads the RemoteFunctions table and calls each named method on the named scene object
    /// through SendMessage, with the params string as its argument when one is present.
    /// </summary>
    virtual public IEnumerator CallRemoteFunctions(){
        ParseClass pc = new ParseClass("/classes/RemoteFunctions");
        ParseInstanceCollection pic = null;
        pic = pc.List();
        while(!pic.isDone)
            yield return null;
        
        MenuSystem ui = MenuSystem.Instance();
        try{
            // The list is read without checking for an error; a failure that leaves items unset
            // throws here, and the catch logs it.
            for(int i = 0; i < pic.items.Length; i++)
            {
                ParseInstance pi = pic.items[i];
                if(pi != null){
                    string objName = pi.Get<string>("gameObjectName");
                    string funcName = pi.Get<string>("functionName");
                    string parms = pi.Get<string>("params");
                    // GameObject.Find only finds active objects by name, so rows for missing or
                    // inactive objects are skipped.
                    GameObject callObj = GameObject.Find(objName);
                    if(callObj != null){
                        if(parms != null)
                            callObj.SendMessage(funcName, parms);
                        else
                            callObj.SendMessage(funcName);
                    }
                }
            }
        }catch(System.Exception ex){
            Debug.LogWarning(ex);
        }
    }
    
    virtual public void Print(string _msg){
        Debug.Log(_msg);
    }
    
    /// <summary>
    /// Starts one download coroutine for every level at once; they finish independently.
    /// </summary>
    virtual public void DownloadLevels(){
        EnemyManager em = EnemyManager.Instance();
        for(int i = 0; i < em.levels.Length; i++)
            StartCoroutine(DownloadLevel(i));
    }
    
    /// <summary>
    /// Looks up the LevelDataNew record whose LevelIndex equals the given index and passes the Data
    /// of the first match to EnemyManager.
    /// </summary>
    virtual public IEnumerator DownloadLevel(int _levelIndex){
        EnemyManager em = EnemyManager.Instance();
        
        ParseClass pc = new ParseClass("/classes/LevelDataNew");
        ParseInstanceCollection pic = null;
        // The index is sent as a string, so the stored LevelIndex must match its decimal text.
        pic = pc.ListMatchingRecord("LevelIndex", _levelIndex.ToString());
        ParseInstance pi = null;
        while(!pic.isDone)
            yield return null;
            
        try{
            // When there is no match, nothing changes.
            if(pic.items.Length > 0){
                pi = pic.items[0];
                string rawData = pi.Get<string>("Data");
                em.GetLevelData(_levelIndex, rawData);
            }
        }catch(System.Exception ex){
            Debug.LogWarning(ex);
        }
    }
    
    /// <summary>
    /// Replaces the ship config with the decrypted data, updates every ship in Database that has a
    /// matching ID, and then saves through ProfileManager.
    /// </summary>
    virtual public void GetShipConfig(string _rawData){
        // The type comes from the current shipConfig instance, so that field must not be null when
        // this runs.
        ShipConfig sc = (ShipConfig)XmlSaver.DecryptObject(_rawData, shipConfig.GetType());
        shipConfig = sc;
        
        // Config entries with no matching ship in Database are skipped.
        for(int i = 0; i < shipConfig.configData.Length; i++){
            ShipData data = Database.Instance().GetShipByID(shipConfig.configData[i].id);
            if(data != null)
                data.LoadConfig(shipConfig.configData[i]);
        }
        ProfileManager.Instance().SaveShipConfigData();
    }

    /// <summary>
    /// Replaces the enemy config and saves it; nothing else is updated here.
    /// </summary>
    virtual public void GetEnemyConfig(string _rawData){
        EnemyConfig ec = (EnemyConfig)XmlSaver.DecryptObject(_rawData, typeof(EnemyConfig));
        enemyConfig = ec;
        ProfileManager.Instance().SaveEnemyConfigData();
    }

    /// <summary>
    /// DailyRewardManager gets the new configData array itself, so both hold the same array.
    /// </summary>
    virtual public void GetRewardConfig(string _rawData){
        RewardConfig rc = (RewardConfig)XmlSaver.DecryptObject(_rawData, typeof(RewardConfig));
        rewardConfig = rc;
        DailyRewardManager.Instance().rewards = rc.configData;
        ProfileManager.Instance().SaveRewardConfigData();
    }
    
    /// <summary>
    /// MissionManager gets the new configData array before the profile is saved.
    /// </summary>
    virtual public void GetMissionConfig(string _data){
        MissionConfig data = (MissionConfig)XmlSaver.DecryptObject(_data, typeof(MissionConfig));
        missionConfig = data;
        MissionManager.Instance().missionList = missionConfig.configData;
        ProfileManager.Instance().SaveMissionData();
    }
    
    /// <summary>
    /// Besides the downloaded missions, the reward config from this component's inspector field is
    /// passed to DailyMissionManager; that reward config is not downloaded here.
    /// </summary>
    virtual public void GetDailyMissionConfig(string _data){
        DailyMissionConfig data = (DailyMissionConfig)XmlSaver.DecryptObject(_data, typeof(DailyMissionConfig));
        dailyMissionConfig = data;
        DailyMissionManager.Instance().missionList = dailyMissionConfig.configData;
        DailyMissionManager.Instance().dailyMissionRewardConfig = dailyMissionRewardConfig;
        ProfileManager.Instance().SaveDailyMissionData();
    }
    
    /// <summary>
    /// Each entry is applied to the weapon whose index equals its WeaponType value, so every type
    /// in the data must have a slot in wm.weapons.
    /// </summary>
    virtual public void GetCatConfig(string _data){
        CatConfig cDPS = (CatConfig)XmlSaver.DecryptObject(_data, typeof(CatConfig));
        catConfig = cDPS;
        WeaponManager wm = WeaponManager.Instance();
        for(int i = 0; i < catConfig.configData.Length; i++){
            wm.weapons[(int)catConfig.configData[i].type].LoadConfig(catConfig.configData[i]);
        }
        ProfileManager.Instance().SaveCatConfigData();
    }
    
    /// <summary>
    /// Swaps in the new shop config and then asks every shop pack to reload; LoadConfig takes no
    /// argument here.
    /// </summary>
    virtual public void GetShopConfig(string _data){
        ShopConfig cDPS = (ShopConfig)XmlSaver.DecryptObject(_data, typeof(ShopConfig));
        shopConfig = cDPS;
        ShopManager sm = ShopManager.Instance();
        for(int i = 0; i < sm.shopPacks.Length; i++){
            sm.shopPacks[i].LoadConfig();
        }
        ProfileManager.Instance().SaveShopConfigData();
    }
    
    /// <summary>
    /// ItemManager gets the same ItemConfig object that this component now holds.
    /// </summary>
    virtual public void GetItemConfig(string _data){
        ItemConfig cDPS = (ItemConfig)XmlSaver.DecryptObject(_data, typeof(ItemConfig));
        itemConfig = cDPS;
        ItemManager.Instance().itemConfig = itemConfig;
        ProfileManager.Instance().SaveItemConfigData();
    }
    
    // Download config and save it to profile
    virtual public IEnumerator DownloadConfig(string _gameVar, float _version){
        // Fetches the GameConfig row for one key and version and sends its Data to the matching
        // Get…Config handler; a key with no handler still logs success.
        ParseClass pc = null;
        pc = new ParseClass("/classes/GameConfig");
        ParseInstanceCollection pic = null;
        // The version is sent as its float ToString text, for example 3f becomes "3" and 2.5f
        // becomes "2.5", so the stored Version must be exactly that text.
        string queryString = string.Format("{{\"Key\":\"{0}\",\"Version\":\"{1}\"}}", _gameVar, _version.ToString());
        // "Query" must be JSON style!
        pic = pc.ListQuery(queryString);
        while (!pic.isDone)
            yield return null;
        
        try
        {
            // Only the first matching row is used; no match only logs the failure.
            if (pic.items.Length > 0)
            {
                ParseInstance pi = pic.items[0];
                string rawData = pi.Get<string>("Data");
                if (_gameVar == "ShopVersion2")
                    GetShopConfig (rawData);
                else if (_gameVar == "CatVersion")
                    GetCatConfig (rawData);
                else if (_gameVar == "MissionVersion")
                    GetMissionConfig (rawData);
                else if (_gameVar == "DailyMissionVersion")
                    GetDailyMissionConfig (rawData);
                else if (_gameVar == "ItemVersion")
                    GetItemConfig (rawData);
                else if (_gameVar == "ShipVersion")
                    GetShipConfig (rawData);
                else if (_gameVar == "EnemyVersion")
                    GetEnemyConfig (rawData);
                else if (_gameVar == "RewardVersion")
                    GetRewardConfig (rawData);

                Debug.Log(string.Format("query {0} version {1} succeed", _gameVar, _version));
            }
            else
            {
                Debug.Log(string.Format("query {0} version {1} failed", _gameVar, _version));
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }
    }
    
    // Mostly call for Admin to upload game config at App side.
    public static void UploadGameConfig(string _key, string _version, string _data){
        // Writes the row that DownloadConfig looks for. The _version string must match the float
        // text the query uses (for example "3", not "3.0"), and _data must be in the encrypted XML
        // form that XmlSaver.DecryptObject reads.
        ParseClass pc = new ParseClass("/classes/GameConfig");
        ParseInstance pi = pc.New();
        pi.Set("Key", _key);
        pi.Set("Version", _version);
        pi.Set("Data", _data);
        pi.Create( delegate(){
            Debug.Log(string.Format("Game Config {0} version {1} created.", _key, _version));
        });
    }
    
    /// <summary>
    /// Fills shop entries from CSV text with one row per entry; column 0 finds the entry and column
    /// 6 decides which other columns are read.
    /// </summary>
    virtual public void ParseShopConfig(string _rawData){
        List<string> lines = CSVHelper.GetCVSLines(_rawData);
        for(int l = 0; l < lines.Count; l++){
            string dataLine = lines[l];
            List<string> data = CSVHelper.GetCVSLine(dataLine);
            if(l == 0) {// первой строкой будет заголовок
                continue;
            }
            
            // The entry must already exist in shopConfig; this method does not add new ones.
            string type = data[0];
            ShopConfigData _shopData = shopConfig.GetShopConfigData(type);
            string typeFormat = null;
            int coins;
            int fish;
            int cookies;
            int payFish;
            string sdkPrice = null;
            string cnProductName = null;
            string cnProduct = null;
            float save = 0.0f;
            typeFormat = data[6];
            // Every data row gets a fresh detail, even when the format in column 6 matches none of
            // the three cases below, in which case the detail is left without product data.
            _shopData.detail = new ShopIAPItem();
            // For "iapfish" the columns are 2 fish, 5 sdkPrice, 7 save, 8 product name and 9
            // product code; text that fails to parse becomes 0.
            if(typeFormat == "iapfish") {
                int.TryParse(data[2], out fish);
                float.TryParse(data[7], out save);
                sdkPrice = data[5];
                cnProductName = data[8];
                cnProduct = data[9];
                _shopData.detail.SetProduct(new Boo.Lang.Hash{{"type",typeFormat},{"fish",fish},{"sdkPrice", sdkPrice}, {"save", save}, {"cnProductName", cnProductName}, {"cnProduct", cnProduct}});
            } else if(typeFormat == "fishbuycookies") {
                // For "fishbuycookies" the columns are 3 cookies and 4 fish price.
                int.TryParse(data[3], out cookies);
                int.TryParse(data[4], out payFish);
                _shopData.detail.SetProduct(new Boo.Lang.Hash{{"type",typeFormat},{"cookies",cookies},{"payFish", payFish}});
            } else if(typeFormat == "fishbuycoins") {
                // For "fishbuycoins" the columns are 1 coins and 4 fish price.
                int.TryParse(data[1], out coins);
                int.TryParse(data[4], out payFish);
                _shopData.detail.SetProduct(new Boo.Lang.Hash{{"type",typeFormat},{"coins",coins},{"payFish", payFish}});
            }
        }
    }
    
    /// <summary>
    /// Fills ship prices from CSV: column 0 is the ship ID, column 2 is the purchase price, and
    /// each later column is the cost of one level-up.
    /// </summary>
    virtual public void ParseShipConfig(string _rawData){
        List<string> lines = CSVHelper.GetCVSLines(_rawData);
        for(int l = 0; l < lines.Count; l++){
            string dataLine = lines[l];
            List<string> data = CSVHelper.GetCVSLine(dataLine);
            if(l == 0) {// первой строкой будет заголовок
                continue;
            }
            int shipID = 0;
            // An ID that fails to parse becomes 0 and is looked up as ship 0.
            int.TryParse(data[0], out shipID);
            string name = data[1];
            ShipConfigData _shipData = shipConfig.GetShipConfigData(shipID);
            string firstData = (string)data[2];
            // Prices use '|' as the separator; for example "500|10" gives 500 coins and 10 fish.
            string[] shipCost = firstData.Split(new char[]{'|'});
            int.TryParse(shipCost[0], out _shipData.coins);
            int.TryParse(shipCost[1], out _shipData.fish);
            // The number of cost columns read equals levelupCost.Length, starting at column 3;
            // each is "coins|fish|blueprint", for example "200|0|2". A row with fewer columns or
            // parts throws out of this method.
            for(int i = 0; i < _shipData.levelupCost.Length; i++){
                string cost = data[i+3];
                shipCost = cost.Split(new char[]{'|'});
                Debug.Log(string.Format("coins: {0} fish: {1}", shipCost[0],shipCost[1]));
                int.TryParse(shipCost[0], out _shipData.levelupCost[i].coins);
                int.TryParse(shipCost[1], out _shipData.levelupCost[i].fish);
                int.TryParse(shipCost[2], out _shipData.levelupCost[i].blueprint);
            }
        }
    }
    
    /// <summary>
    /// Reads one row per cat type: column 0 is the WeaponType name and the later columns are DPS
    /// values, one for each level.
    /// </summary>
    virtual public void ParseCatDPSConfig(object _rawData){
        List<string> lines = CSVHelper.GetCVSLines((string)_rawData);
        for(int l = 0; l < lines.Count; l++){
            string dataLine = lines[l];
            List<string> data = CSVHelper.GetCVSLine(dataLine);
            if(l == 0) {// первой строкой будет заголовок
                continue;
            }
            
            // Enum.Parse throws on an unknown name, which stops the rows that follow because this
            // method does not catch it.
            WeaponType type = (WeaponType)System.Enum.Parse(typeof(WeaponType), data[0]);
            CatConfigData _catData = catConfig.GetCatData(type);
            // DPS for level i comes from column i + 1; the level count comes from the existing
            // config, not from the CSV.
            for(int i = 0; i < _catData.levelup.Length; i++){
                float.TryParse((string)data[i + 1], out _catData.levelup[i].dps);
            }
        }
    }
    
    /// <summary>
    /// Reads one row per cat type: column 0 is the WeaponType name, column 1 the weight, and then
    /// one "coins|fish|blueprint" cost per level.
    /// </summary>
    virtual public void ParseCatConfig(object _rawData){
        List<string> lines = CSVHelper.GetCVSLines((string)_rawData);
        for(int l = 0; l < lines.Count; l++){
            string dataLine = lines[l];
            List<string> data = CSVHelper.GetCVSLine(dataLine);
            if(l == 0) {// первой строкой будет заголовок
                continue;
            }
            WeaponType type = (WeaponType)System.Enum.Parse(typeof(WeaponType), data[0]);
            CatConfigData _catData = catConfig.GetCatData(type);
            Debug.Log("type: " + _catData.type);
            
            // A weight that fails to parse becomes 0.
            int.TryParse(data[1], out _catData.weight);
            Debug.Log("weight: " + _catData.weight);
            // The cost for level i comes from column i + 2; for example "300|5|1" sets 300 coins,
            // 5 fish and 1 blueprint.
            for(int i = 0; i < _catData.levelup.Length; i++){
                string firstData = data[i+2];
                string[] catCost = firstData.Split(new char[]{'|'});
                Debug.Log(string.Format("coins: {0} fish: {1}", catCost[0],catCost[1]));
                int.TryParse(catCost[0], out _catData.levelup[i].levelupCost.coins);
                int.TryParse(catCost[1], out _catData.levelup[i].levelupCost.fish);
                int.TryParse(catCost[2], out _catData.levelup[i].levelupCost.blueprint);
            }
        }
    }
}
