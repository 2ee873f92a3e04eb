/*
 * Records gameplay events as JSON strings in an in-memory list, saves and loads that list as a
 * local file, and uploads it to a Parse PlayerEvent record keyed by device ID. AddEvent and
 * LogStatus do nothing while eventList is null, so LoadEvents, which creates the list, must run
 * before them. Start launches UploadEvents at most once per stored day-of-month value, and each
 * upload sends the whole list as one JSON string.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using UniParseJSON;
using System.Collections.Generic;

[System.Serializable]
public class DataAnalytics : MonoBehaviour { 
	public ArrayList eventList;
	[System.NonSerialized]
	private static DataAnalytics instance;
	public string eventFileName;
	
	public DataAnalytics()
	{
		eventFileName = "actions.dat";
	}
	
	/// <summary>
	/// Finds the scene's DataAnalytics once and caches it; returns null if the scene has none.
	/// </summary>
	public static DataAnalytics Instance() {
		if (instance == null) instance = FindObjectOfType(typeof(DataAnalytics)) as DataAnalytics;
		return instance;
	}
	
	/// <summary>
	/// Decodes the newest stored string back into a Hashtable; returns null only for a null list,
	/// while an empty list fails on index -1.
	/// </summary>
	public virtual Hashtable GetLastEvent()
	{
		object json;
		if (eventList != null)
		{
			json = eventList[eventList.Count - 1];
			
			string tempstr = json as string; if (tempstr == null) tempstr = System.Convert.ToString(json);
			string actionString = tempstr;
			object decodedEvent = JSONHelper.JsonDecode(actionString);
			
			Hashtable tempHashtable = decodedEvent as Hashtable; if (tempHashtable == null) tempHashtable = (Hashtable)(System.Convert.ChangeType(decodedEvent, typeof(Hashtable)));
			return (Hashtable)(tempHashtable);
		}
		return null;
	}
	
	public virtual string GetLastEventStr()
	{
		object json = eventList[eventList.Count - 1];
		
		string tempstr = json as string; if (tempstr == null) tempstr = System.Convert.ToString(json);
		string actionString = tempstr;
		return actionString;
	}
	
	public virtual void SetLastEventStr(string _eventStr)
	{
		// The replacement should be JSON text so that GetLastEvent can still decode it.
		eventList[eventList.Count - 1] = _eventStr;
	}
	
	public virtual void  AddEvent( Hashtable _hash  ){
		if (eventList != null){
			// Mutates the caller's Hashtable; Hashtable.Add throws if a Time key is already
			// present.
			_hash.Add("Time",DateTime.Now.ToString());
			eventList.Add(JSONHelper.JsonEncode(_hash));
		}
	}
	
	public virtual IEnumerator UploadEvents()
	{
		if (eventList == null)
		{
			yield break;
		}
		if (eventList.Count == 0)
		{
			yield break;
		}
		Debug.Log("Uploading Events");
		// The cloud copy is replaced with the full list on each upload rather than appended to.
		string dataString = JSONHelper.JsonEncode(eventList);
		ParseClass parseClass = default(ParseClass);
		parseClass = new ParseClass("/classes/PlayerEvent");
		ParseInstanceCollection pc = default(ParseInstanceCollection);
		pc = parseClass.ListMatchingRecord("DeviceID", ProfileManager.Instance().GetDeviceId(), null);
		ParseInstance pi = default(ParseInstance);
		// Polls once per frame until the Parse query completes.
		while (!pc.isDone)
		{
			yield return null;
		}
		try
		{
			if (pc.error != null)
			{
				Debug.LogWarning(pc.error);
				yield break;
			}
			// The first record found for this device is updated; otherwise a new one is created.
			// The callbacks only log.
			if (pc.items.Length > 0)
			{
				Debug.Log("Get Player Event From Cloud");
				pi = pc.items[0];
				pi.Set("EventData", dataString);
				pi.Update(delegate
				{
					Debug.Log("Update Player Event On Cloud");
				});
			}
			else
			{
				Debug.Log("Create Player Event On Cloud");
				pi = parseClass.New();
				pi.Set("DeviceID", ProfileManager.Instance().GetDeviceId());
				pi.Set("EventData", dataString);
				pi.Create(delegate
				{
					Debug.Log("Create Player Event On Cloud Sucessfully");
				});
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex);
		}
	}
	
	public virtual void  SaveEvents()
		{
			string path = ProfileManager.Instance().GetDataPath() + "/" + eventFileName;
			string actionString = JSONHelper.JsonEncode(eventList);
			
			try {
				XmlSaver.CreateXML(path, actionString);
			}
			catch (Exception ex) {
				Exception e = ex;
				throw e;
			}
		}
	
	public virtual void  LoadEvents()
		{
			string path = ProfileManager.Instance().GetDataPath() + "/" + eventFileName;
			
			if (XmlSaver.hasFile(path)) {
				string actionString = XmlSaver.LoadXML(path);
				object decodedEvents = JSONHelper.JsonDecode(actionString);
				
				ArrayList tempArrayList = decodedEvents as ArrayList; if (tempArrayList == null) tempArrayList = (ArrayList)(System.Convert.ChangeType(decodedEvents, typeof(ArrayList)));
				eventList = (ArrayList)(tempArrayList);
			}
			if (eventList == null)
			{
				eventList = new ArrayList();
			}
			// An empty log starts with a PlayerStatus snapshot of the player's current state.
			if (eventList != null && eventList.Count == 0)
			{
				LogStatus();
			}
		}
	
	public virtual void  LogStatus()
	{
		if (eventList != null){
			// The snapshot is encoded to JSON here and then again as part of statusHash, so it
			// ends up nested as a string.
			string playerData = JSONHelper.JsonEncode(GetGameDataLook());
			Hashtable statusHash = new Hashtable();
			statusHash.Add("Status","PlayerStatus");
			statusHash.Add("PlayerData",playerData);
			statusHash.Add("Time",DateTime.Now.ToString());
			eventList.Add(JSONHelper.JsonEncode(statusHash));
		}
	}
	
	/// <summary>
	/// Builds a flat snapshot: level, currencies, play count, current ship, tutorial flags, and one
	/// "name level" key per bought weapon or ship, mapped to its use count.
	/// </summary>
	public virtual Hashtable GetGameDataLook()
	{
		int i;
		i = default(int);
		Database database = Database.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		ShopManager shopManager = ShopManager.Instance();
		Hashtable ht = new Hashtable();
		ht.Add("PlayerLevel", database.GetPlayerLevel());
		ht.Add("Coins", database.player.GetCoins());
		ht.Add("Fish", database.player.GetFish());
		ht.Add("PlayTimes", database.player.playTimes);
		ShipData ship = database.GetShipByID(database.player.curShip);
		ht.Add("Current Ship", ship.name + " " + ship.GetLevel());
		string tutorialStr = null;
		// tutorialStr starts null and stays null when there are no tutorial entries; otherwise
		// each index is cast to TutorialStage and appended as "name=value ".
		i = 0; while (i < database.tutorials.Length)
		{
			TutorialStage tutorial = (TutorialStage)i;
			tutorialStr += string.Format("{0}={1} ", tutorial.ToString(), database.tutorials[i]);
			i++;
		}
		ht.Add("Tutorials", tutorialStr);
		
		i = 0; while(i < weaponManager.weapons.Length){if (weaponManager.weapons[i].itemState == ItemState.Bought){ht.Add(weaponManager.weapons[i].name + " " + weaponManager.weapons[i].GetLevel(), weaponManager.weapons[i].useTimes);}
		i += 1;
		}
		i = 0; while(i < database.ships.Length){if (database.ships[i].itemState == ItemState.Bought){ht.Add(database.ships[i].name + " " + database.ships[i].GetLevel(), database.ships[i].useTimes);}
		i += 1;
		}
		return ht;
	}
	public virtual void Start(){
		// The -1 default makes the first run upload; only the day of the month is compared.
		int day = PlayerPrefs.GetInt("EventUploadDay",-1);
		int today = System.DateTime.Now.Day;
		if(day != today){
			day = today;
			StartCoroutine(Instance().UploadEvents());
			// The day is stored as soon as the coroutine starts, not after the upload finishes.
			PlayerPrefs.SetInt("EventUploadDay",today);
		}
	}
}
