/*
 * Keeps the player's profile and the game's tunable configuration on disk, and moves them between
 * the live managers and the files. Saving gathers state from the database, weapon, ship, shop,
 * mission and reward managers into one GameData record. That record is serialized, encrypted and
 * swapped in through a temporary file, and loading reverses the mapping. LoadData is the startup
 * coroutine: it restores local data, then, when online, hands the save to the account system for
 * cloud sync and fetches discounts. Save conflicts and account-binding choices are settled through
 * chains of yes/no dialogs that call back into this class, and a second group of methods loads and
 * saves versioned config files.
 */
using UnityEngine;
using System.Collections;
using UniParseJSON;


/// <summary>
/// Scene singleton reached through Instance(). Its public manager fields must be assigned in the
/// scene, because the save and load paths use them without null checks.
/// </summary>
[System.Serializable]
public class ProfileManager : MonoBehaviour {
	/// <summary>
	/// Cached by Instance() after the first scene search.
	/// </summary>
	static private ProfileManager instance;
	public Database data;
	public WeaponManager wm;
	public EnemyManager em;
	public MissionManager mm; 
	public DailyMissionManager dmm;
	public DailyRewardManager dm;
	/// <summary>
	/// Holds the built-in configs that the Load*ConfigData methods compare against files and the
	/// Save*ConfigData methods write out.
	/// </summary>
	public ConfigHelper ch;
	public MenuSystem ui;
	public DailyRewardManager drm;
	public XmlSaver xs = new XmlSaver();
	/// <summary>
	/// In-memory save record. SaveGameData overwrites its fields from the live managers, and
	/// LoadGameDataFromFile replaces it wholesale and pushes its fields back out.
	/// </summary>
	private GameData gameData;
	/// <summary>
	/// Main save file name, relative to GetDataPath(). The other file-name fields are combined with
	/// that root the same way.
	/// </summary>
	public string dataFileName = "naughtykitties2.dat";
	/// <summary>
	/// Scratch file that SaveGameData writes first. It is renamed over the main save only once the
	/// write reads back complete.
	/// </summary>
	public string tempSaveDataFilename = "naughtykitties2tmp.dat";
	public string backupFileName="naughtykitties3.png.bak" ;
	/// <summary>
	/// Snapshot of the default profile. LoadGameData writes it before any save is loaded, and
	/// ResetGameData reads it back.
	/// </summary>
	public string initFileName = "naughtykitties3.init" ;
	/// <summary>
	/// Save file in an older layout. LoadGameData migrates it into dataFileName when the main file
	/// is absent or invalid.
	/// </summary>
	public string oldSaveDataFileName="naughtykitties2.png.tmp" ;
	public string catFileName = "nat.dat";
	public string missionFileName = "mat.dat";
	public string dailyMissionFileName = "dmat.dat";
	public string dailyMissionRewardFileName = "dmrat.dat";
	public string shopFileName = "sat.dat";
	public string shipFileName = "ssat.dat";
	public string enemyFileName = "eat.dat";
	public string rewardFileName = "dwat.dat";
	/// <summary>
	/// Prefix rather than a full name: each level file is this plus the stage index, so stage 3
	/// gives "ingame3".
	/// </summary>
	public string levelFileName = "ingame";
	public string itemFileName = "imat.dat";
	
	/// <summary>
	/// Gate for SaveGameData. While it is false, normal save requests return without writing, so
	/// nothing is saved before a profile has been loaded or created.
	/// </summary>
	public bool gameLoaded = false;
	
	private bool doPreviousRequest = false;
	
	private bool isInitPlayerAndDeviceDone = false;
	
    /// <summary>
    /// Decoded discount list. Each entry is a Hashtable with a "record" table (holding endTime.iso)
    /// and a "discount" table; null means no discount is active.
    /// </summary>
    private System.Collections.ArrayList discountArrayList;
	
	/// <summary>
	/// Called when discounts are restored or generated locally. LoadData also passes it to
	/// checkDiscount.
	/// </summary>
	private Boo.Lang.ICallable discountCheckDoneCalback;
    
    /// <summary>
    /// Switches read by LoadData. Cloud save sync and the discount check run only when their flag
    /// is set and the network is reachable.
    /// </summary>
    public bool REMOTE_SAVE_DATA_ENABLE = false;
    public bool REMOTE_DISCOUNT_ENABLE = true;
    
    private bool needBlockUI;
    
    /// <summary>
    /// Set by LoadData once cloud sync has finished, or immediately when there is no network.
    /// </summary>
    public bool synDone;
	
	/// <summary>
	/// Adapts a parameterless System.Action to Boo's ICallable, so C# anonymous methods can be
	/// handed to MessageManager and Account callbacks. Arguments passed to Call are ignored, and it
	/// returns null.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable {
		private System.Action action;
		
		public CallableAction(System.Action action){
			this.action = action;
		}
		
		public object Call(object[] args){
			action();
			return null;
		}
	}
	
	static private Boo.Lang.ICallable ToCallable(System.Action action){
		return new CallableAction(action);
	}
	
	/// <summary>
	/// Lazy lookup: searches the scene on the first call and caches the result. Returns null if no
	/// ProfileManager exists.
	/// </summary>
	static public ProfileManager Instance(){
		if (instance==null)
			instance=FindObjectOfType(typeof(ProfileManager)) as ProfileManager;
		return instance;	
	}
	
	public virtual GameData GetGameData(){
		return gameData;
	}
	
	/// <summary>
	/// Writes the current gameData as plain serialized XML, with no encryption, no DATAEND marker
	/// and no temp-file swap. It is used after a cloud or account resolution replaces gameData,
	/// just before LoadGameData runs.
	/// </summary>
	public virtual void SaveGameDataDirectly(string _fileName){
		string path= GetDataPath() + "/" + _fileName ;
		
		string s = XmlSaver.SerializeObject(gameData, typeof(GameData));
		XmlSaver.CreateXML(path, s);
	}
	
	/// <summary>
	/// Copies live state into gameData and writes it encrypted. The _gameLoaded argument lets a
	/// caller force the write; LoadGameData passes true to write the init snapshot before anything
	/// has loaded.
	/// </summary>
	public virtual void SaveGameData(string _fileName, bool _gameLoaded){		
		if (!_gameLoaded)
			return;
		//save playerData
		gameData.playerData = (PlayerData)data.player.Decode();
		
		//save cat data
		gameData.cats = new CatData[WeaponManager.Instance().weapons.Length];
		//save ship data
		gameData.ships = new ShipInfoData[data.ships.Length];
		// These arrays are sized from the live counts, so the saved record mirrors the current
		// number of ships, skills and transactions. Loading therefore has to cope with older files
		// that hold fewer entries.
		gameData.shipSkills = new ShipSkillInfoData[data.shipSkills.Length];
		gameData.curTransaction = ShopManager.Instance().curTransaction;
		// Transactions are copied one by one from the shop's list into a fixed array so they can
		// be serialized.
		gameData.transactions = new TransactionRecord[ShopManager.Instance().transactions.Count];
		//save tutorial state
		gameData.tutorials = new int[data.tutorials.Length];
		int i;
		for (i=0; i<data.tutorials.Length; i++)
			gameData.tutorials[i] = data.tutorials[i];
		
		//save cat data		
		for (i=0; i<wm.weapons.Length; i++)
			gameData.cats[i] = new CatData(wm.weapons[i]);
		
		//save ship data
		for (i=0; i<data.ships.Length; i++)
			gameData.ships[i] = new ShipInfoData(data.ships[i]);
		
		for (i=0; i<data.shipSkills.Length; i++)
			gameData.shipSkills[i] = new ShipSkillInfoData(data.shipSkills[i]);
		
		//save transaction data
		for (i=0; i<ShopManager.Instance().transactions.Count; i++)
			gameData.transactions[i] = (TransactionRecord)ShopManager.Instance().transactions[i];
		
		gameData.updateBonus = data.bonusRecords;
		gameData.curMissionIndex = mm.curMissionIndex;
		//save daily challenge reward data
		gameData.dailyRewardData = new DailyRewardInfo();
		gameData.dailyRewardData.currentRewardLevel = dm.currentRewardLevel;
		gameData.dailyRewardData.mostRecentRewardGivenTime = dm.mostRecentRewardGivenTime;
		gameData.dailyRewardData.previousRewardTime = dm.previousRewardTime;
		
		//save mission info
		gameData.missionState = mm.SaveMissionState();
		gameData.dailyMissionState = dmm.SaveDailyMissionState();
		gameData.dailyMissionRewardState = dmm.SaveDailyMissionRewardState();
		string path= GetDataPath() + "/" + _fileName ;
		//if file exist save as tmp file and rename it after write
		string tempPath= GetDataPath() + "/" + tempSaveDataFilename ;
		
        string s = XmlSaver.SerializeObject(gameData, typeof(GameData));
		// The encrypted text is what reaches disk. The DATAEND marker is appended only on the
		// replace path below.
		string encyptedData = XmlSaver.Encrypt(s);
		
		MessageManager msgMgr = MessageManager.Instance();
		// On a first save there is no file yet, so the data goes straight to the target. An
		// existing file is replaced only through the verified temp copy.
		if (System.IO.File.Exists(path) ){
			// Completion marker. If the temp file read back does not end with it, the write is
			// treated as truncated and the main save is left untouched.
			string tail = "DATAEND";
			string writeOutStr = encyptedData+tail;
			try{
				// A write exception is reported to the player and logged but not rethrown, so the
				// method still goes on to check the temp file.
				XmlSaver.CreateFile(tempPath, writeOutStr) ;	
			}catch (System.Exception e){
				msgMgr.AddMessage(Language.Get("Message","Menu"),Language.Get("SaveData_Error","Menu")) ;
				Debug.LogError( e.ToString()) ;
			}
			
			if (System.IO.File.Exists(tempPath) ) {
				string tempData = XmlSaver.LoadFile(tempPath);
				
				// The original is deleted before the move because File.Move does not overwrite an
				// existing destination.
				if (tempData.EndsWith(tail)){
					System.IO.File.Delete(path);
					System.IO.File.Move(tempPath, path);
				}
				
			}
		}else {
			XmlSaver.CreateFile(path, encyptedData);	
		}//end save to tmp file and rename
	}
	
	/// <summary>
	/// Unity's per-device identifier. LoadGameData uses the same value as the save key and as a new
	/// player's userID.
	/// </summary>
	public virtual string GetDeviceId(){
		return SystemInfo.deviceUniqueIdentifier.ToString();
	}
	
	/// <summary>
	/// Inverse of SaveGameData. Reads _fileName, which is a full path here unlike the bare names
	/// the save methods take, deserializes it and pushes each part into the live managers, then
	/// marks the profile loaded and saves the database.
	/// </summary>
	public virtual void LoadGameDataFromFile(string _fileName){
		MessageManager msgMgr = MessageManager.Instance();
		string dataString = XmlSaver.LoadXML(_fileName);
		
		// A result of "ERROR" is treated as a failed read: only a message is shown, and gameData
		// and gameLoaded stay as they were.
		if (dataString =="ERROR"){
			msgMgr.AddMessage(Language.Get("Message","Menu"),Language.Get("SaveData_Error","Menu")) ;
			return;
		}
		GameData loaded = XmlSaver.DeserializeObject(dataString, typeof(GameData)) as GameData;
		
		//load playerData
		gameData = loaded;
		
		// data.player holds the encoded form. This Encode pairs with the Decode that SaveGameData
		// uses.
		this.data.player = gameData.playerData.Encode();
		
		mm.LoadMissionState( gameData.missionState );
		dmm.LoadDailyMissionState( gameData.dailyMissionState );
		dmm.LoadDailyMissionRewardState( gameData.dailyMissionRewardState );
		int i;
		
		// Loops over the live weapons but copies only indices the file also has, so weapons added
		// after the save keep their defaults. For example, with 12 live weapons and 10 saved,
		// weapons 10 and 11 are untouched.
		for (i=0; i<wm.weapons.Length; i++){
			if (i < gameData.cats.Length){
				wm.weapons[i].newGet = gameData.cats[i].newGet;
				wm.weapons[i].itemState = (ItemState)gameData.cats[i].itemState;
				wm.weapons[i].mood = gameData.cats[i].mood;
				wm.weapons[i].moodPoint = gameData.cats[i].moodPoint;
				wm.weapons[i].SetLevel(gameData.cats[i].level);
				wm.weapons[i].useTimes = gameData.cats[i].useTimes;
			}
		}
		
		//for upgrade old player data only have part of cat and ship skill
		if (data.shipSkills.Length >= gameData.shipSkills.Length){
			for (i=0; i<gameData.shipSkills.Length; i++) {
				data.shipSkills[i].level = gameData.shipSkills[i].level;
				data.shipSkills[i].itemState = gameData.shipSkills[i].itemState;
				data.shipSkills[i].count = gameData.shipSkills[i].count;		
				
			}
		}
		
		// Saves without a tutorials array fall back to the per-index values in PlayerPrefs.
		if (gameData.tutorials != null){
			//load tutorial state
			for (i=0; i<gameData.tutorials.Length; i++)
				this.data.tutorials[i] = gameData.tutorials[i];
		}
		else
			LoadTutorialFromPrefs();
		
		int j;
		// Loops over the saved ships and indexes data.ships with the same index, so the file must
		// not list more ships than the game has.
		for (i=0; i<gameData.ships.Length; i++){
			//load team data
			
			if (gameData.ships[i].team != null){
				// Team slots follow the live team size: saved slots fill from the front and any
				// extra live slots become WeaponType.None. With a live size of 4 and 3 saved
				// slots, slot 3 becomes None.
				for (j=0; j<data.ships[i].team.weapons.Length; j++){
					if (j<gameData.ships[i].team.weapons.Length)
						data.ships[i].team.weapons[j] = gameData.ships[i].team.weapons[j];
					else
						data.ships[i].team.weapons[j] = WeaponType.None;
				}
			}
			
			
			
			data.ships[i].itemState = gameData.ships[i].itemState;
			data.ships[i].SetLevel(gameData.ships[i].level);
			data.ships[i].newGet = gameData.ships[i].newGet;
			data.ships[i].useTimes = gameData.ships[i].useTimes;
		}
		//load transaction data
		if (gameData.curTransaction != null){
			ShopManager.Instance().curTransaction = gameData.curTransaction;
		}
		
		// The list is rebuilt rather than appended to, so transactions from an earlier load are
		// dropped.
		if (gameData.transactions != null){
			ShopManager.Instance().transactions = new System.Collections.Generic.List<TransactionRecord>();
			for (i=0; i<gameData.transactions.Length; i++)
				ShopManager.Instance().transactions.Add(gameData.transactions[i]);
		}
		//load update bonus time mark
		if (gameData.updateBonus != null){
			for (i=0; i<gameData.updateBonus.Length; i++)
				data.bonusRecords[i] = gameData.updateBonus[i];
		}
		
		mm.curMissionIndex = gameData.curMissionIndex;
		
		dm.currentRewardLevel = gameData.dailyRewardData.currentRewardLevel;
		dm.mostRecentRewardGivenTime = gameData.dailyRewardData.mostRecentRewardGivenTime;
		dm.previousRewardTime = gameData.dailyRewardData.previousRewardTime;
		// Set only after every part has been applied, which opens the gameLoaded gate for
		// SaveGameData.
		gameLoaded = true;
		data.Save();
		
	}
	
	/// <summary>
	/// Restores the default profile from the init snapshot written by LoadGameData. If that
	/// snapshot fails CheckDataValid, only an error message is shown.
	/// </summary>
	public virtual void ResetGameData(){
		MessageManager msgMgr = MessageManager.Instance();
		string path = GetDataPath() + "/" + initFileName;
		if (XmlSaver.CheckDataValid( path ))
			LoadGameDataFromFile(path);
		else	
			msgMgr.AddMessage(Language.Get("Message","Menu"),Language.Get("SaveData_Error","Menu")) ;	
	}
	
	/// <summary>
	/// Startup and reload path, where order matters. Transactions are cleared first and the init
	/// snapshot is written while still in default state. Then the main file is tried, then an
	/// old-format file, and finally a new profile is created.
	/// </summary>
	public virtual void LoadGameData(){
		// A fresh record keyed to this device. On the new-profile branch below, its key becomes
		// the player's userID.
		gameData = new GameData();		
		gameData.key = SystemInfo.deviceUniqueIdentifier;
		string path = GetDataPath() + "/" + dataFileName ;
		
		string filePath = GetDataPath()+ "/" + backupFileName ;
		string dataPath = GetDataPath()+ "/" + oldSaveDataFileName ;
		//init ShopManager
		ShopManager.Instance().transactions = new System.Collections.Generic.List<TransactionRecord>();
		
		// Runs only before the first successful load, so the snapshot captures defaults rather
		// than a loaded player. The forced true bypasses SaveGameData's gate.
		if (gameLoaded == false)
			SaveGameData(initFileName, true);
		
		//try load data from file system
		if (XmlSaver.hasFile(path) && XmlSaver.CheckDataValid( path ))	{
			LoadGameDataFromFile( path );
		}
		else if (gameData!=null){			
			// first time to upgrade
			int firstTimeToUpdate = PlayerPrefs.GetInt("Saved",0);
			if (firstTimeToUpdate == 1){
				Account.DeleteAccountData();
				Account.Instance().needBlockUI = true;
			}
			else{
				PlayerPrefs.SetInt("Saved", 1);
				PlayerPrefs.Save();
			}
			
			// Migration: the old-format file is loaded, then written out under dataFileName so the
			// next launch takes the main branch.
			if (XmlSaver.hasFile(dataPath) && XmlSaver.CheckDataValid( dataPath )) {
				//upgrade old version
				LoadGameDataFromFile(dataPath);
				SaveGameData(dataFileName, gameLoaded);
			} else {//create new
					// New profile: the device key becomes the userID before encoding. gameLoaded
					// is then set by hand so SaveGameData will write.
					data.player.userID = gameData.key;
					data.player = data.player.Encode();
					gameLoaded = true;
					SaveGameData(dataFileName, gameLoaded);
					Account.Instance().needBlockUI = true;
			}
				
		}	
	}
	
	/// <summary>
	/// Root for every file path built in this class.
	/// </summary>
	public virtual string GetDataPath(){
		return Application.persistentDataPath;
	}
	
	
	/// <summary>
	/// Volumes live in PlayerPrefs, not in the save file. LoadOption reads them back with 0.3 as
	/// the default for any missing key.
	/// </summary>
	public virtual void SaveOption(){
		PlayerPrefs.SetFloat("SFXVol", AudioManager.Instance().fxVol);
		PlayerPrefs.SetFloat("MenuVol", AudioManager.Instance().menuVol);
		PlayerPrefs.SetFloat("VoiceVol", AudioManager.Instance().voiceVol);
		PlayerPrefs.SetFloat("BgmVol", AudioManager.Instance().bgmVol);
	}
	
	public virtual void LoadOption(){
		AudioManager.Instance().fxVol = PlayerPrefs.GetFloat("SFXVol",0.3f);
		AudioManager.Instance().menuVol = PlayerPrefs.GetFloat("MenuVol",0.3f);
		AudioManager.Instance().voiceVol = PlayerPrefs.GetFloat("VoiceVol",0.3f);
		AudioManager.Instance().bgmVol = PlayerPrefs.GetFloat("BgmVol",0.3f);
	}
	
	public virtual void SaveDataDirectly(){
		SaveGameDataDirectly(dataFileName);
	}
	
	/// <summary>
	/// Normal save: the profile file first, then analytics events if an analytics object exists,
	/// then enemy seen-status in PlayerPrefs.
	/// </summary>
	public virtual void SaveData(){
		SaveGameData(dataFileName, gameLoaded);
		// save analytics datas
		if (DataAnalytics.Instance() != null)
			DataAnalytics.Instance().SaveEvents();
		SaveEnemyStatus();
		
	}
	
	/// <summary>
	/// Saves locally, then uploads the written file only after the account's first sync is done.
	/// Before that, or if the file cannot be read, only the local save happens.
	/// </summary>
	public virtual void SaveDataWithCloud(){
		SaveData();
		if(!Account.Instance().isSyncDone) return;
		
		string path = GetDataPath()+ "/" + dataFileName ;
		if (XmlSaver.hasFile(path)) {
			string localDataStr;
			try {
				localDataStr = XmlSaver.LoadXML(path);
			}catch(System.Exception e){
				Debug.Log("failed to load dataFil! e: " + e);
				return;
			}
			Account.Instance().SendSaveDataToServer(localDataStr,false,null,null);
		}
		
	}	
	
	/// <summary>
	/// Strips the "iPhone OS " prefix and parses just the first character, so "iPhone OS 7.1" gives
	/// 7.
	/// </summary>
	public virtual float iOSVersion() {
		float iOSVersion = -1f;
	    string iOSVerStr = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
	    float.TryParse(iOSVerStr.Substring(0,1), out iOSVersion);
	   	return iOSVersion;
	}  
	
	/// <summary>
	/// A missing file is ignored.
	/// </summary>
	public virtual void DeleteFile(string _fileName){
		string path= GetDataPath() + "/" + _fileName ;
		if (System.IO.File.Exists(path)){
			System.IO.File.Delete(path);
		}
	}
	
	/// <summary>
	/// Calls a static Java method through Unity's Android bridge. LoadData calls it after the
	/// online startup steps.
	/// </summary>
	public virtual void RegisterInstallation(){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityAvosHelper");
			jc.CallStatic("InitInstallation");
	}
	
	/// <summary>
	/// Returns 0 when no discount list has been fetched, restored or generated.
	/// </summary>
	public virtual int getDiscountCount(){
		if(discountArrayList != null ){
			return discountArrayList.Count;
		}else{
			return 0;
		}
	}
    
	/// <summary>
	/// Walks entry[index]["record"]["endTime"]["iso"] and parses it as a DateTime. Returns null if
	/// any level is missing or of the wrong type, and returns the DateTime boxed, so callers must
	/// cast.
	/// </summary>
	public virtual object getDiscountEndTimeByIndex(int index){
		if(discountArrayList == null) return null;
		if(discountArrayList.Count == 0) return null;
		if(index > discountArrayList.Count - 1) return null;
		
		System.Collections.Hashtable disc = discountArrayList[index] as System.Collections.Hashtable;
		if(disc == null) return null;
		
		System.Collections.Hashtable record = disc["record"] as System.Collections.Hashtable;
		if(record == null) return null;
		
		
		System.Collections.Hashtable endTime = record["endTime"] as System.Collections.Hashtable;
		if(endTime == null)	return null;
		
		string en = endTime["iso"] as string;
		System.DateTime end = System.DateTime.Parse(en);
		
		return end;
	}
	
	/// <summary>
	/// Returns the entry's "discount" table, or null if the list, the entry or the table is
	/// missing.
	/// </summary>
	public virtual System.Collections.Hashtable getDiscountInfoByIndex(int index){
		if(discountArrayList == null) return null;
		if(index > discountArrayList.Count - 1) return null;
		
		System.Collections.Hashtable disc = discountArrayList[index] as System.Collections.Hashtable;
		if(disc == null) return null;
		
		
		System.Collections.Hashtable discountP = disc["discount"] as System.Collections.Hashtable;
		return discountP;
	}
    
	public virtual void setDiscountCheckDoneCalback(Boo.Lang.ICallable callback){
		discountCheckDoneCalback = callback;
	}
	
	/// <summary>
	/// Clears only the in-memory list. gameData.discountInfo is kept, so CheckSavedDiscount can
	/// restore it.
	/// </summary>
	public virtual void finishDiscount(){
		discountArrayList = null ;
	}
	
	/// <summary>
	/// Coroutine that runs the CheckDiscount cloud function for this player's object id and polls
	/// once per frame until it completes. On success the JSON result string is decoded into
	/// discountArrayList and passed to callback, and it may be null. On error, callback gets a
	/// single null argument.
	/// </summary>
	public virtual IEnumerator checkDiscount(Boo.Lang.ICallable callback){
	    
        string playerObjId = gameData.playerObjId;    
           
        ParseClass PClass = new ParseClass("/functions/CheckDiscount");
        ParseInstance pi = null;
        
        pi = PClass.RunCloudCode(new System.Collections.Hashtable(){
                {"playerObjId", playerObjId}
        }, null);
        
        while (!pi.isDone)  yield return null;
        
        
        if(pi.error == null){
            string result = pi.json["result"] as string;
            if(result != null){
                // A result that is not an array leaves discountArrayList null through the as cast.
                System.Collections.ArrayList array = UniParseJSON.JSONHelper.JsonDecode(result) as System.Collections.ArrayList;
                
                discountArrayList = array;
                    
                if(getDiscountCount() > 0){
                    System.DateTime endTime = (System.DateTime)getDiscountEndTimeByIndex(0);
                    System.Collections.Hashtable discount = getDiscountInfoByIndex(0);
                }
            }
            
            if(callback != null) callback.Call(new object[]{result});
            
        }else{
            if(callback != null) callback.Call(new object[1]);
        }    
	}
    
    /// <summary>
    /// Builds the local-versus-remote save dialog. The first dialog shows both saves' level, coins
    /// and fish; each branch then asks for two confirmations before resolving. Declining any
    /// confirmation restarts the whole dialog by calling this method again with the same strings.
    /// </summary>
    public virtual void onSaveDateConflict(object localDataStr, object remoteDataStr){
        GameData remote_gameData = XmlSaver.DeserializeObject(remoteDataStr as string, typeof(GameData)) as GameData;
        GameData local_gameData = XmlSaver.DeserializeObject(localDataStr as string, typeof(GameData)) as GameData;
        
        // Stored levels are shown plus one, so a stored level 4 appears as 5.
        string msg = string.Format(Language.Get("SaveConflictMsg1", "Menu"), local_gameData.playerData.level+1, local_gameData.playerData.coins, local_gameData.playerData.fish, remote_gameData.playerData.level+1, remote_gameData.playerData.coins, remote_gameData.playerData.fish);
        
        string title = Language.Get("SaveConflictTitle", "Menu");
        
        // Local branch: Msg2 and then Msg3. Only the final yes keeps the local data and refreshes
        // the ads state.
        MessageManager.Instance().AddYNMessage(title, msg, 
        ToCallable(delegate(){		
            msg = Language.Get("SaveConflictMsg2", "Menu");
            MessageManager.Instance().AddYNMessage(title, msg, 
            ToCallable(delegate(){            
                msg = Language.Get("SaveConflictMsg3", "Menu");
                MessageManager.Instance().AddYNMessage(title, msg, 
                ToCallable(delegate(){
                    //save local
                    Account.Instance().ResolvWithLocalSaveData();                
                    ShopManager.Instance().UpdateAdsOn();
                    
                }),
                
                ToCallable(delegate(){        
                    onSaveDateConflict(localDataStr, remoteDataStr);        
                }));
                
                
                // Captions are set right after each dialog is queued. The first dialog gets its
                // local/remote captions at the end of this method.
                MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
                
                
            }),
            ToCallable(delegate(){
                onSaveDateConflict(localDataStr, remoteDataStr);      
            }));	
            MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
            
        }),
        ToCallable(delegate(){	//remote
            msg = Language.Get("SaveConflictMsg4", "Menu");
            MessageManager.Instance().AddYNMessage(title, msg, 
            ToCallable(delegate(){
                msg = Language.Get("SaveConflictMsg3", "Menu");			
                MessageManager.Instance().AddYNMessage(title, msg, 
                ToCallable(delegate(){
                    //load remote
                    Account.Instance().ResolvWithRemoteSaveData();
                    ShopManager.Instance().UpdateAdsOn();
                }),
                
                ToCallable(delegate(){      
                    onSaveDateConflict(localDataStr, remoteDataStr);
                }));
                
                
                MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
            }),
            ToCallable(delegate(){
                onSaveDateConflict(localDataStr, remoteDataStr);
            }));
            MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
            
            
        }));
        
        string local_text = Language.Get("SaveConflictLocalButton", "Menu");
        string remote_text = Language.Get("SaveConflictRemoteButton", "Menu");
        // The first dialog's buttons read as local and remote instead of yes and no.
        MessageManager.Instance().SetYNDisplay(local_text, remote_text);
    }
    
    /// <summary>
    /// Runs after an account overwrite. The received save replaces gameData and is written as plain
    /// XML. LoadGameData then reads it back through the normal path, including migration, before
    /// the success message is shown.
    /// </summary>
    public virtual void onBindAccountOverwriteDone(object DataStr){
        GameData gameData = XmlSaver.DeserializeObject(DataStr as string, typeof(GameData)) as GameData;
        this.gameData = gameData;
        
        SaveDataDirectly();//save to local
        LoadGameData();//load to handle upgrade old data
        
        string msg = Language.Get("AccountConflictBindSuccess", "Menu");
        string title = Language.Get("AccountConflictTitle", "Menu");
        MessageManager.Instance().AddMessage(title, msg);	
    }
    
    /// <summary>
    /// Runs after binding to a new account with fresh data. The device and player ids are kept,
    /// while the save file and all PlayerPrefs are wiped. Defaults come back from the init
    /// snapshot, and the kept ids are written into the new record before saving.
    /// </summary>
    public virtual void onBindAccountNewDataDone(){
        ProfileManager pm = ProfileManager.Instance();
        Database data = Database.Instance();
        //save deviceId & playerObjId	
        string deviceId = pm.GetGameData().deviceId;
        string playerObjId = pm.GetGameData().playerObjId;
        
        pm.DeleteFile(pm.dataFileName);
        
        // Clears every key, including volumes and enemy status, so LoadOption below brings back
        // the default volumes.
        PlayerPrefs.DeleteAll();
        pm.ResetGameData();
        
        if(DataAnalytics.Instance() != null){
            DataAnalytics.Instance().AddEvent(new Hashtable(){{"Event", "ResetData"}});
            DataAnalytics.Instance().LogStatus();
        }
        
        pm.LoadOption();
        
        pm.GetGameData().deviceId = deviceId;
        pm.GetGameData().playerObjId = playerObjId;
        data.Save();
        data.UpdateCatsMood();
        
        string msg = Language.Get("AccountConflictBindSuccess", "Menu");
        string title = Language.Get("AccountConflictTitle", "Menu");
        MessageManager.Instance().AddMessage(title, msg);	
    }
    
    /// <summary>
    /// Dialog chain for binding an account that already has a save. The first dialog shows the
    /// remote save's stats, and accepting leads to two confirmations naming the local stats. The
    /// last yes starts Account.BindAccount, declining a confirmation restarts the chain, and
    /// cancelling the first dialog does nothing.
    /// </summary>
    public virtual void onBindAccountOverwrite(string account, string accountColumn, string remoteDataStr, string localDataStr){
        
        
        string accountType = null;
        // accountColumn picks the label shown in the message; any other value leaves it null.
        if(accountColumn == "account1"){
            accountType = "Game Center";        
        }else if(accountColumn == "account2"){
            accountType = "Facebook";        
        }
        GameData remote_gameData = XmlSaver.DeserializeObject(remoteDataStr, typeof(GameData)) as GameData;
        GameData local_gameData = XmlSaver.DeserializeObject(localDataStr, typeof(GameData)) as GameData;
        
        string msg1 = Language.Get("AccountConflictContent1.1", "Menu");
        msg1 = string.Format(msg1, accountType, remote_gameData.playerData.level+1, remote_gameData.playerData.coins, remote_gameData.playerData.fish);
        
        
        string title = Language.Get("AccountConflictTitle", "Menu");
        
        string overwrite = Language.Get("AccountConflictButtonLoad", "Menu");
        string cancel = Language.Get("AccountConflictButtonStay", "Menu");
        
        
        MessageManager.Instance().AddYNMessage(title, msg1, ToCallable(delegate{
            
            string msg2 = Language.Get("AccountConflictContent1.2", "Menu");
            msg2 = string.Format(msg2, local_gameData.playerData.level+1, local_gameData.playerData.coins, local_gameData.playerData.fish);
            
            string msg3 = Language.Get("AccountConflictContent1.3", "Menu");
            msg3 = string.Format(msg3, local_gameData.playerData.level+1, local_gameData.playerData.coins, local_gameData.playerData.fish);			
            
            MessageManager.Instance().AddYNMessage(title, msg2, ToCallable(delegate{
                MessageManager.Instance().AddYNMessage(title, msg3, ToCallable(delegate{
                    StartCoroutine(Account.Instance().BindAccount(account, accountColumn)); //bind ori acc with new device 
                }),ToCallable(delegate{
                    onBindAccountOverwrite(account, accountColumn, remoteDataStr, localDataStr);
                }));
                
                MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
            }),ToCallable(delegate{
                onBindAccountOverwrite(account, accountColumn, remoteDataStr, localDataStr);
            }));
            
            MessageManager.Instance().SetYNDisplay(overwrite, cancel);
            
        }),ToCallable(delegate{ 
            
        }));
        
        MessageManager.Instance().SetYNDisplay(overwrite, cancel);
        
    }
    
    /// <summary>
    /// Same three-step chain as onBindAccountOverwrite, for an account with no save. The first
    /// dialog offers to create one, the next two restate the local stats, and the final yes starts
    /// Account.BindAccount.
    /// </summary>
    public virtual void onBindAccountNewData(string account, string accountColumn, string localDataStr){
        GameData local_gameData = XmlSaver.DeserializeObject(localDataStr, typeof(GameData)) as GameData;
        string accountType = null;
        if(accountColumn == "account1"){
            accountType = "Game Center";        
        }else if(accountColumn == "account2"){
            accountType = "Facebook";        
        }
        string title = Language.Get("AccountConflictTitle", "Menu");
        
        string overwrite = Language.Get("AccountConflictButtonCreate", "Menu");
        string cancel = Language.Get("AccountConflictButtonStay", "Menu");
        
        string msg1 = Language.Get("AccountConflictContent2.1", "Menu");
        msg1 = string.Format(msg1, accountType);
        
        
        MessageManager.Instance().AddYNMessage(title, msg1, ToCallable(delegate{
            
            string msg2 = Language.Get("AccountConflictContent2.2", "Menu");
            msg2 = string.Format(msg2, local_gameData.playerData.level+1, local_gameData.playerData.coins, local_gameData.playerData.fish);
            
            string msg3 = Language.Get("AccountConflictContent2.3", "Menu");
            msg3 = string.Format(msg3, local_gameData.playerData.level+1, local_gameData.playerData.coins, local_gameData.playerData.fish);			
            
            MessageManager.Instance().AddYNMessage(title, msg2, ToCallable(delegate{
                MessageManager.Instance().AddYNMessage(title, msg3, ToCallable(delegate{
                    StartCoroutine(Account.Instance().BindAccount(account, accountColumn)); //bind ori acc with new device 
                }),ToCallable(delegate{
                    onBindAccountNewData(account, accountColumn, localDataStr);
                }));
                
                MessageManager.Instance().SetYNDisplay(Language.Get("YES", "Menu"), Language.Get("NO", "Menu"));
            }),ToCallable(delegate{
                onBindAccountNewData(account, accountColumn, localDataStr);
            }));
            
            MessageManager.Instance().SetYNDisplay(overwrite, cancel);
            
        }),ToCallable(delegate{
        }));
        
        MessageManager.Instance().SetYNDisplay(overwrite, cancel);
        
    }
    
    /// <summary>
    /// Startup coroutine. Local data loads first, and the cloud steps wait for gameLoaded and for
    /// the account's isSyncDone flag, polling each frame.
    /// </summary>
    public virtual IEnumerator LoadData(){
        LoadEnemyStatus();
		//load data analytics
		if (DataAnalytics.Instance() != null)
			DataAnalytics.Instance().LoadEvents();
		LoadGameData();		
		
	
	   if(Application.internetReachability != NetworkReachability.NotReachable){
            //load save data from cloud:
            if(REMOTE_SAVE_DATA_ENABLE){        
                
                while(!gameLoaded) yield return null;
                Account account = Account.Instance();

                // Account callbacks are hooked before the sync starts, so a conflict or UI block
                // during InitPlayerAndDevice reaches this class.
                account.onConflict = UniCallback_Action_object_object.Adapt(this.onSaveDateConflict);
                
                account.onConflictResolved = (System.Action<string>)this.onConflictResolved;
                
                account.onBlockUI = (System.Action)this.onBlockUI;
                account.onDeBlockUI = (System.Action)this.onDeBlockUI;
                string path = GetDataPath()+ "/" + dataFileName ;
                if (XmlSaver.hasFile(path)) {
                    string localDataStr = XmlSaver.LoadXML(path);	
                    
                    StartCoroutine(account.InitPlayerAndDevice(localDataStr));
                    
                    while(!account.isSyncDone) yield return null;
                    synDone = true;
                }
            }//end load save data from cloud
            
            //load discount info
            if(REMOTE_DISCOUNT_ENABLE){
                while(!Account.Instance().isSyncDone) yield return null;
                
                // Started only after the account sync reports done, even when cloud save is off.
                // The callback set through setDiscountCheckDoneCalback receives the result.
                StartCoroutine(checkDiscount(discountCheckDoneCalback));
            }
            
            RegisterInstallation();//register for push custom data
        }else{
            // Offline, there is nothing to sync, so synDone is set immediately.
            synDone = true;
        }//end if internet is reachable 
	}//end LoadData
	
	/// <summary>
	/// Sends the local save to the account's bind check along with the chosen account and column.
	/// </summary>
	public virtual void CheckBindAccount(string account, string accountColumn){
        string path = GetDataPath()+ "/" + dataFileName ;
		string localDataStr = XmlSaver.LoadXML(path);
		StartCoroutine(Account.Instance().CheckBindAccount(account, accountColumn, localDataStr));
	}
	
	/// <summary>
	/// PlayerPrefs keys are "Tutorials" plus the index, such as "Tutorials2"; a missing key gives
	/// 1.
	/// </summary>
	public virtual void LoadTutorialFromPrefs(){
		//Tutorials
		string key = "Tutorials";
		int i;
		for (i=0; i<data.tutorials.Length; i++)
			data.tutorials[i] = PlayerPrefs.GetInt(key+i,1);
	}
	
	public virtual void DeleteAllLevelData(){
		int i;
		for (i=0; i<em.levels.Length; i++)
			DeleteLevelData(i);
	}
	
	/// <summary>
	/// Removes one stage's level file; a missing file is ignored.
	/// </summary>
	public virtual void DeleteLevelData(int _stage){
		string path = GetDataPath()+ "/" + levelFileName+_stage ;
		
		if (XmlSaver.hasFile(path)){
			System.IO.File.Delete(path);	
		}	
	}
	
	/// <summary>
	/// A saved level replaces the built-in one only when its version is at least as high, so a
	/// newer built-in level wins over an older saved copy.
	/// </summary>
	public virtual void LoadLevelData(int _stage){
		string path = GetDataPath()+ "/" + levelFileName+_stage ;
		
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			Level curLevel = XmlSaver.DeserializeObject(dataString, typeof(Level)) as Level;
			if (curLevel.version >= em.levels[_stage].version)
				em.levels[_stage] = curLevel;
		}	
	}
	
	public virtual void SaveLevelData(int _stage){
		string path = GetDataPath()+ "/" + levelFileName+_stage ;
		
		//save settings
		Level curLevel = em.levels[_stage];
		string s = XmlSaver.SerializeObject(curLevel, typeof(Level));
		
		XmlSaver.CreateXML(path, s);
	}
	
	public virtual void SaveAllLevelData(){
		int i;
		for (i=0; i<em.levels.Length; i++)
			SaveLevelData(i);
	}
	
	public virtual void LoadAllLevelData(){
		int i;
		for (i=0; i<em.levels.Length; i++)
			LoadLevelData(i);
	}
	//=================
	//init config data
	//==================
	public virtual void LoadShipConfigData(){		
		// Every config loader follows one pattern: a file on disk replaces the built-in config in
		// ch only when its version is strictly higher. The chosen config is then pushed into the
		// runtime objects.
		Database db = FindObjectOfType(typeof(Database)) as Database;
		string path = GetDataPath()+ "/" + shipFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			ShipConfig data = XmlSaver.DeserializeObject(dataString, typeof(ShipConfig)) as ShipConfig;
			if (data.version > ch.shipConfig.version)
				ch.shipConfig = data;
		}
		
		int i;
		for (i=0; i<ch.shipConfig.configData.Length; i++){
			// Ship entries are matched by id; ids with no matching ship are skipped.
			ShipData target = db.GetShipByID(ch.shipConfig.configData[i].id);
			if (target != null)
				target.LoadConfig(ch.shipConfig.configData[i]);
				
		}
	}
	
	public virtual void SaveShipConfigData(){
		string path = GetDataPath()+ "/" + shipFileName;
		string s = XmlSaver.SerializeObject(ch.shipConfig, typeof(ShipConfig));
		
		XmlSaver.CreateXML(path, s);	
	}
	
	public virtual void LoadCatConfigData(){
		string path = GetDataPath()+ "/" + catFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			CatConfig data = XmlSaver.DeserializeObject(dataString, typeof(CatConfig)) as CatConfig;
			if (data.version > ch.catConfig.version)
				ch.catConfig = data;
		}
		
		int i;
		// Each cat is found by casting the config's type to an index into wm.weapons, so the
		// weapons array must be ordered by that enum's values.
		for (i=0; i<ch.catConfig.configData.Length; i++)
			wm.weapons[(int)ch.catConfig.configData[i].type].LoadConfig(ch.catConfig.configData[i]);
	}
	
	public virtual void SaveCatConfigData(){	
		//save new cat settings
		string path = GetDataPath()+ "/" + catFileName;
		string s = XmlSaver.SerializeObject(ch.catConfig, typeof(CatConfig));
		
		XmlSaver.CreateXML(path, s);
	}
	
	public virtual void SaveMissionData(){	
		//save new mission settings
		string path = GetDataPath()+ "/" + missionFileName;
		string s = XmlSaver.SerializeObject(ch.missionConfig, typeof(MissionConfig));
		
		XmlSaver.CreateXML(path, s);
	}
	
	public virtual void LoadMissionData(){
		string path = GetDataPath()+ "/" + missionFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			MissionConfig data = XmlSaver.DeserializeObject(dataString, typeof(MissionConfig)) as MissionConfig;
			if (data.version > ch.missionConfig.version)
				ch.missionConfig = data;
		}
		
		mm.missionList = ch.missionConfig.configData;
		
	}
	
	/// <summary>
	/// Writes two files: daily missions and daily mission rewards.
	/// </summary>
	public virtual void SaveDailyMissionData(){	
		//new daily mission settings
		string path = GetDataPath()+ "/" + dailyMissionFileName;
		string s = XmlSaver.SerializeObject(ch.dailyMissionConfig, typeof(DailyMissionConfig));
		
		XmlSaver.CreateXML(path, s);
		
		path = GetDataPath()+ "/" + dailyMissionRewardFileName;
		s = XmlSaver.SerializeObject(ch.dailyMissionRewardConfig, typeof(DailyMissionRewardConfig));
		XmlSaver.CreateXML(path, s);
	}
	
	/// <summary>
	/// The two daily files load independently, and each replaces its built-in config based on its
	/// own version.
	/// </summary>
	public virtual void LoadDailyMissionData(){
		string path = GetDataPath()+ "/" + dailyMissionFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			DailyMissionConfig data = XmlSaver.DeserializeObject(dataString, typeof(DailyMissionConfig)) as DailyMissionConfig;
			if (data.version > ch.dailyMissionConfig.version)
				ch.dailyMissionConfig = data;
		}
		
		dmm.missionList = ch.dailyMissionConfig.configData;
		//for daily reward
		path = GetDataPath()+ "/" + dailyMissionRewardFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			DailyMissionRewardConfig data = XmlSaver.DeserializeObject(dataString, typeof(DailyMissionRewardConfig)) as DailyMissionRewardConfig;
			if (data.version > ch.dailyMissionRewardConfig.version){
				ch.dailyMissionRewardConfig = data;
				Debug.Log("Daily Mission Reward config Loaded");
			}
		}
		
		dmm.dailyMissionRewardConfig = ch.dailyMissionRewardConfig;
	}
	
	public virtual void SaveShopConfigData(){
		string path = GetDataPath()+ "/" + shopFileName;
		string s = XmlSaver.SerializeObject(ch.shopConfig, typeof(ShopConfig));
		
		XmlSaver.CreateXML(path, s);		
	}
	
	public virtual void LoadShopConfigData(){
		ShopManager shopMgr = ShopManager.Instance();
		
		string path = GetDataPath()+ "/" + shopFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			ShopConfig data = XmlSaver.DeserializeObject(dataString, typeof(ShopConfig)) as ShopConfig;
			if (data.version > ch.shopConfig.version)
				ch.shopConfig = data;
		}
		
		int i;
		for (i=0; i<shopMgr.shopPacks.Length; i++){
			shopMgr.shopPacks[i].LoadConfig();
		}
	}
	
	public virtual void SaveEnemyConfigData(){		
		string path = GetDataPath()+ "/" + enemyFileName;
		string s = XmlSaver.SerializeObject(ch.enemyConfig, typeof(EnemyConfig));
		
		XmlSaver.CreateXML(path, s);
	}
	
	public virtual void LoadEnemyConfigData(){
		string path = GetDataPath()+ "/" + enemyFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			EnemyConfig data = XmlSaver.DeserializeObject(dataString, typeof(EnemyConfig)) as EnemyConfig;
			if (data.version > ch.enemyConfig.version)
				ch.enemyConfig = data;
		}
	}
		
	public virtual void SaveItemConfigData(){		
		string path = GetDataPath()+ "/" + itemFileName;
		string s = XmlSaver.SerializeObject(ch.itemConfig, typeof(ItemConfig));
		
		XmlSaver.CreateXML(path, s);
	}
	
	public virtual void LoadItemConfigData(){
		string path = GetDataPath()+ "/" + itemFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			ItemConfig data = XmlSaver.DeserializeObject(dataString, typeof(ItemConfig)) as ItemConfig;
			if (data.version > ch.itemConfig.version)
				ch.itemConfig = data;
		}
		
		int i;
		// data here is the Database field again; the loaded ItemConfig local exists only inside
		// the if above. Each item info takes the config entry with the same id. With duplicate ids
		// the last entry wins, and infos with no match keep their current item.
		for (i=0; i<data.itemInfos.Length; i++){
			string itemID = data.itemInfos[i].id;
			int j;
			for (j=0; j<ch.itemConfig.configData.Length; j++)
				if (itemID == ch.itemConfig.configData[j].itemID)
					data.itemInfos[i].item = ch.itemConfig.configData[j];
		}
	}
	
	public virtual void SaveRewardConfigData(){
		string path = GetDataPath()+ "/" + rewardFileName;
		string s = XmlSaver.SerializeObject(ch.rewardConfig, typeof(RewardConfig));
		
		XmlSaver.CreateXML(path, s);	
	}
	
	public virtual void LoadRewardConfigData(){
		string path = GetDataPath()+ "/" + rewardFileName;
		if (XmlSaver.hasFile(path) ) {
			string dataString = XmlSaver.LoadXML(path);
			RewardConfig data = XmlSaver.DeserializeObject(dataString, typeof(RewardConfig)) as RewardConfig;
			if (data.version > ch.rewardConfig.version)
				ch.rewardConfig = data;
		}
		drm.rewards = ch.rewardConfig.configData;
	}
		
	/// <summary>
	/// Stores each enemy's seen status in PlayerPrefs under its enum name plus "_status", so a type
	/// named X uses the key "X_status".
	/// </summary>
	public virtual void SaveEnemyStatus(){
		foreach (System.Collections.Generic.KeyValuePair<EnemyType, EnemyStatus> es in em.enemyStatusDict){
			EnemyStatus status = es.Value;
			//save enemy status (is seen or not)
			PlayerPrefs.SetInt(es.Key+"_status", status.status);
			
		}
	}
	
	/// <summary>
	/// Rebuilds the dictionary from every EnemyType value, with a default status of 0. The
	/// ContainsKey check matters because Enum.GetValues returns a value once per member name, so
	/// aliased members would otherwise make Add throw.
	/// </summary>
	public virtual void LoadEnemyStatus(){
		em.enemyStatusDict = new System.Collections.Generic.Dictionary<EnemyType, EnemyStatus>();
		foreach (int _num in System.Enum.GetValues(typeof(EnemyType))) {
			if (_num != 100 || _num != 101 || _num != 999){
				EnemyStatus es = new EnemyStatus();
				es.status = PlayerPrefs.GetInt(((EnemyType)_num).ToString()+"_status",0);			
				if (!em.enemyStatusDict.ContainsKey((EnemyType)_num))
					em.enemyStatusDict.Add((EnemyType)_num, es);
			}
		}
	}
	
    /// <summary>
    /// Restores a discount stored in gameData.discountInfo by GenerateSpecialDiscount and notifies
    /// the callback. It then drops the discount and saves if its end time has already passed.
    /// </summary>
    public virtual void CheckSavedDiscount(){
        string result = gameData.discountInfo;
        if(result != null){
            System.Collections.ArrayList array = UniParseJSON.JSONHelper.JsonDecode(result) as System.Collections.ArrayList;
            discountArrayList = array;
            
            if(discountCheckDoneCalback != null) discountCheckDoneCalback.Call(new object[0]);
        }
        
        if(getDiscountCount() > 0){
            System.DateTime endTime = (System.DateTime)getDiscountEndTimeByIndex(0);
            System.DateTime now = System.DateTime.Now;
            // Expiry compares local time with the parsed end time. Once that time has passed, both
            // the list and the stored JSON are cleared, so the discount is not restored again.
            if(now >= endTime){
                discountArrayList = null;
                gameData.discountInfo = null;
                Database.Instance().Save();
            }
        }
    }
    
    /// <summary>
    /// Creates a local two-hour discount when none is active. The template's doubled braces are
    /// string.Format escapes, and {0} and {1} receive the start and end times.
    /// getDiscountEndTimeByIndex later reads those times back with DateTime.Parse.
    /// </summary>
    public virtual void GenerateSpecialDiscount(){
        if(getDiscountCount() > 0) return;
        System.DateTime start = System.DateTime.Now;
        System.DateTime end = start.AddHours(2);
        
       string temp = "[{{\"record\":{{\"player\":{{\"__type\":\"Pointer\",\"className\":\"PlayerData\",\"objectId\":\"KCHd89u09Y\"}},\"discount\":{{\"__type\":\"Pointer\",\"className\":\"Discount\",\"objectId\":\"T2miLnzdCb\"}},\"startTime\":{{\"__type\":\"Date\",\"iso\":\"{0}\"}},\"expired\":false,\"endTime\":{{\"__type\":\"Date\",\"iso\":\"{1}\"}},\"objectId\":\"Z82aEK4QkF\",\"createdAt\":\"2014-03-06T06:10:47.921Z\",\"updatedAt\":\"2014-03-06T06:10:47.921Z\"}},\"discount\":{{\"amount\":1,\"discount\":0.5,\"discountType\":\"campaign\",\"during\":7200,\"expired\":false,\"oldPrice\":40,\"newPrice\":18,\"productCategory\":\"specialPackage\",\"startTime\":{{\"__type\":\"Date\",\"iso\":\"2014-03-06T06:10:00.000Z\"}},\"targets\":[],\"objectId\":\"T2miLnzdCb\",\"createdAt\":\"2014-03-05T11:48:28.700Z\",\"updatedAt\":\"2014-03-06T06:10:17.184Z\"}}}}]";
       temp = string.Format(temp, start, end);
       // Kept in the save so CheckSavedDiscount can restore and expire it after a restart.
       gameData.discountInfo = temp;
       
       string result = temp;
        if(result != null){
            System.Collections.ArrayList array = UniParseJSON.JSONHelper.JsonDecode(result) as System.Collections.ArrayList;
            discountArrayList = array;
        }
        
        Database.Instance().Save();
        if(discountCheckDoneCalback != null) discountCheckDoneCalback.Call(new object[0]);
        
        
    }
    
    /// <summary>
    /// Completion handler for LaunchSyncTask. The conflict dialog opens only when the task reports
    /// a conflict, the in-game menu is not active and the task succeeded. It compares the current
    /// local file with the task's candidate remote content.
    /// </summary>
    void onTaskSyncDone(SyncTask task, bool isSuccess){
        if(task.hasConflict){
            if(!MenuSystem.Instance().inGameMenu.activeInHierarchy){
                if(isSuccess){
                    string path = GetDataPath()+ "/" + dataFileName ;
                    if (XmlSaver.hasFile(path)) {
                        string localDataStr = XmlSaver.LoadXML(path);	
                        
                        onSaveDateConflict(localDataStr, task.candidateRemoteContent);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Queues a manual sync of the current save file; nothing is queued if the file is missing.
    /// </summary>
    public virtual void LaunchSyncTask(){
        string path = GetDataPath()+ "/" + dataFileName ;
        if (XmlSaver.hasFile(path)) {
            string localDataStr = XmlSaver.LoadXML(path);
            
            Account.Instance().AddManulSyncTask(localDataStr,onTaskSyncDone);
            
        }
        
    }
	public virtual void Main () {
		
	}
    
    /// <summary>
    /// Same steps as the final local yes in onSaveDateConflict.
    /// </summary>
    void ResolveWithLocalSaveData(){
        Account.Instance().ResolvWithLocalSaveData();
        ShopManager.Instance().UpdateAdsOn();
    }
    
    void ResolveWithRemoteSavaData(){
        Account.Instance().ResolvWithRemoteSaveData();
        ShopManager.Instance().UpdateAdsOn();
    }
    
    void PrintMergeState(){
    }
    
    void ResolveWithNewData(){
    }
    
    //resovled conflict with [remote or local] player data
    void onConflictResolved(string DataStr){
        // Account calls this once a save conflict is settled. The chosen save replaces gameData
        // and is written to disk, then LoadGameData reloads it before the result message and a
        // MergeData analytics event.
        GameData gameData = XmlSaver.DeserializeObject(DataStr, typeof(GameData)) as GameData;
        this.gameData = gameData;
        
        SaveDataDirectly();//save to local
        LoadGameData();//load to handle upgrade old data
		        
        MessageManager.Instance().AddMessage(Language.Get("SaveConflictResultTitle", "Menu"),Language.Get("SaveConflictMsgResult", "Menu")) ;	
        
        if(DataAnalytics.Instance() != null){
            DataAnalytics.Instance().AddEvent(new Hashtable(){{"Event", "MergeData"}});
            DataAnalytics.Instance().LogStatus();
        }
        
    }
    
    
    /// <summary>
    /// Hooked to Account.onBlockUI in LoadData; shows the waiting panel while the account blocks
    /// input.
    /// </summary>
    void onBlockUI(){    
        MenuSystem.Instance().waitingPanel.ShowMenu();
    }
    
    void onDeBlockUI(){    
        MenuSystem.Instance().waitingPanel.HideMenu();
    }

}
