/*
 * An in-game editor for reward codes. The user types fish, coins and cookies amounts and adds
 * records with a generated code to a local list. The records can be uploaded to the remote
 * "Redeem" class through ParseClass, or the remote list can be downloaded and viewed. The status
 * field drives OnGUI: 0 shows the editor, 1 and 2 show upload and download screens, and each
 * coroutine sets it back to 0 when it finishes. UploadAll first runs DownloadAllRedeem so that
 * onlineCode holds the remote codes it checks for duplicates.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One reward code with its amounts; cookies corresponds to the remote "Stamina" field and redeem
/// to the remote "Redeem" flag.
/// </summary>
[System.Serializable]
public class RedeemRecord{
	public int fish;
	public int coins;
	public int cookies;
	public string code;
	public bool redeem;
}

[System.Serializable]
public class ConfigManager : MonoBehaviour {
	/// <summary>
	/// Text buffers for the three amount fields; Add parses them with int.TryParse, so non-numeric
	/// text yields 0.
	/// </summary>
	public string fishToEdit = "0";
	public string coinsToEdit = "0";
	public string cookiesToEdit = "0";
	/// <summary>
	/// Layout values in GUI pixels: trackSpacing is the horizontal gap between controls,
	/// lineSpacing the row height, and the size fields are control widths.
	/// </summary>
	public float trackSpacing = 10;
	public float lineSpacing = 30;
	public float labelSize = 100;
	public float textSize = 100;
	public float buttonSize = 80;
	public Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// scrollSize is the visible scroll area; only scrollSize2.x is used, as content width, while
	/// content height is row count times lineSpacing.
	/// </summary>
	public Vector2 scrollSize;
	public Vector2 scrollSize2;
	/// <summary>
	/// 0 idle (editor shown), 1 uploading, 2 downloading; set by the coroutines and read by OnGUI.
	/// </summary>
	public int status = 0;
	/// <summary>
	/// 0 lists local redeemRecords, 1 lists downloaded onlineCode.
	/// </summary>
	public int view = 0;
	public string logText;

	public List<RedeemRecord> onlineCode;
	public List<RedeemRecord> redeemRecords;
	public void Start(){
	}
	/// <summary>
	/// Wraps the download so OnGUI shows the downloading screen until the list is fetched.
	/// </summary>
	public IEnumerator DownloadAll(){
		status = 2;
		yield return StartCoroutine(DownloadAllRedeem());
		status = 0;
	}
	/// <summary>
	/// Letter pool from which GenerateStringID picks one letter to replace the dashes of a GUID.
	/// </summary>
	private string[] ch = new string[]{
		"a",
		"b",
		"c",	
		"d",	
		"e",	
		"f",	
		"g",	
		"h",	
		"i",
		"j",
		"k",
		"l",
		"m",
		"n",
		"o",
		"p",
		"q",
		"r",
		"s",
		"t"
		
	};
	
	/// <summary>
	/// Replaces onlineCode, polls once per frame until the remote query finishes, then copies each
	/// row into a new RedeemRecord. An exception during conversion is logged as a warning, and the
	/// records added before it stay in onlineCode.
	/// </summary>
	public IEnumerator DownloadAllRedeem(){
		onlineCode = new List<RedeemRecord>();
		// get online data
		ParseClass pc = new ParseClass("/classes/Redeem");
		ParseInstanceCollection pic = null;
		pic =pc.List(null);
		
		// wait until the data is ready
		while(!pic.isDone)
			yield return null;
		
		// turn data to our class
		try {
		for(int i=0;i<pic.items.Length;i++){
			ParseInstance pi = pic.items[i];
			int fish = pi.Get<int>("Fish");
			int coins = pi.Get<int>("Coins");
			// The remote Stamina value is stored as cookies.
			int stamina = pi.Get<int>("Stamina");
			
			int level = pi.Get<int>("Level");
			string msg = pi.Get<string>("Message");
			bool setProgress = pi.Get<bool>("SetProgress");
			bool redeem = pi.Get<bool>("Redeem");
			int missionIndex = pi.Get<int>("MissionIndex");
			string code =  pi.Get<string>("Code");

			RedeemRecord r = new RedeemRecord();
			r.fish = fish;
			r.redeem = redeem;
			r.coins = coins;
			r.cookies = stamina;
			r.code = code;
			onlineCode.Add(r);

		}
		} catch (Exception e)
		{
			Debug.LogWarning(e);
		}
	}
	/// <summary>
	/// Re-downloads first so the duplicate check uses current remote data. It then creates one
	/// remote row per local record whose code is not already online, waiting for each Create to
	/// finish before the next.
	/// </summary>
	public IEnumerator UploadAll(){
		status = 1;
		Debug.Log("Uploading...");
		yield return StartCoroutine(DownloadAllRedeem());
		for(int i=0;i<redeemRecords.Count;i++){
			// Read by OnGUI as a zero-based index; with 3 records the screen shows 0/2, 1/2, then
			// 2/2.
			progress = i;
			RedeemRecord r = redeemRecords[i];
			bool exists = false;
			// check duplicate
			for(int j=0;j<onlineCode.Count;j++)
			if(r.code == onlineCode[j].code){
				Debug.Log(string.Format("code {0} already exists",r.code));
				exists = true;
			}
			if(!exists){
				ParseClass pc = new ParseClass("/classes/Redeem");
				ParseInstance pi = pc.New();
				pi.Set("Fish",r.fish);
				pi.Set("Coins",r.coins);
				pi.Set("Stamina",r.cookies);
				// New rows always start with Level 0, SetProgress false and Redeem false.
				pi.Set("Level",0);
				pi.Set("SetProgress",false);
				pi.Set("Redeem",false);
				pi.Set("Code",r.code);
				pi.Create(null);
				while(!pi.isDone) yield return null;
				Debug.Log(string.Format("code {0} uploaded",r.code));
			}
			
		}
		Debug.Log("Uploading done.");
		status = 0;
	}
	
	
	public int progress = 0;
	/// <summary>
	/// Replaces every dash of a new GUID with one random letter and keeps the first 10 characters.
	/// Only the dash at index 8 falls in that range, so "1a2b3c4d-5e6f-..." with letter "k" becomes
	/// "1a2b3c4dk5".
	/// </summary>
	public string GenerateStringID(){
		string uid = System.Guid.NewGuid().ToString();
		// The int overload of Random.Range excludes the maximum, so the index is 0 to 19.
		string ch_ = ch[UnityEngine.Random.Range(0,ch.Length)];
		uid = uid.Replace("-",ch_);
		return uid.Substring(0,10);
	}
	
	public Vector2 logSize = new Vector2(800,500);
	
	/// <summary>
	/// Redrawn on every GUI event; status picks the screen and view picks which list is shown.
	/// </summary>
	public virtual void OnGUI(){
		if(status == 0){
		if(view == 0){
		GUI.Label(new Rect(10,10,labelSize,20),"fish");
		fishToEdit = GUI.TextField(new Rect(10+labelSize+trackSpacing,10,textSize,20),fishToEdit,10);
		
		GUI.Label(new Rect(10,10+lineSpacing,labelSize,20),"coins");
		coinsToEdit = GUI.TextField(new Rect(10+labelSize+trackSpacing,10+lineSpacing,textSize,20),coinsToEdit,10);
		
		GUI.Label(new Rect(10,10+lineSpacing*2,labelSize,20),"cookies");
		cookiesToEdit = GUI.TextField(new Rect(10+labelSize+trackSpacing,10+lineSpacing*2,textSize,20),cookiesToEdit,10);
		// Add builds a record from the parsed fields with a fresh code. The square buttons sit in
		// one row to the right of the text fields.
		if(GUI.Button(new Rect(10+labelSize+trackSpacing+textSize+trackSpacing,10,buttonSize,buttonSize),"Add")){
			RedeemRecord r = new RedeemRecord();
			int.TryParse(fishToEdit,out r.fish);
			int.TryParse(coinsToEdit,out r.coins);
			int.TryParse(cookiesToEdit,out r.cookies);
			r.code = GenerateStringID();
			r.redeem = false;
			redeemRecords.Add(r);
		}
		if(GUI.Button(new Rect(10+labelSize+trackSpacing+textSize+trackSpacing+buttonSize+trackSpacing,10,buttonSize,buttonSize),"Upload All"))
			StartCoroutine(UploadAll());
			
			// DownloadAll sets status to 2 before its first yield, so the following frames show
			// the downloading screen.
			if(GUI.Button(new Rect(10+labelSize+trackSpacing+textSize+trackSpacing+buttonSize+trackSpacing+buttonSize+trackSpacing,10,buttonSize,buttonSize),"Online")){
				StartCoroutine(DownloadAll());
				view = 1;
			}
		}else
		if(view == 1)
		{
			if(GUI.Button(new Rect(10+labelSize+trackSpacing+textSize+trackSpacing+buttonSize+trackSpacing+buttonSize+trackSpacing,10,buttonSize,buttonSize),"Local"))
				view = 0;
		}
		// The list starts below the three input rows.
		float y = 10+lineSpacing*3;
		if(view == 0){
		scrollPosition = GUI.BeginScrollView(new Rect(0,y,scrollSize.x,scrollSize.y),scrollPosition,new Rect(0,0,scrollSize2.x,redeemRecords.Count*lineSpacing) );
		}else
		if(view == 1){
			scrollPosition = GUI.BeginScrollView(new Rect(0,y,scrollSize.x,scrollSize.y),scrollPosition,new Rect(0,0,scrollSize2.x,onlineCode.Count*lineSpacing) );
		}
		if(view == 0){
        // List local records
		for(int i=0;i<redeemRecords.Count;i++){
			// Local codes can be edited in place, up to 16 characters.
			redeemRecords[i].code = GUI.TextField(new Rect(0,lineSpacing*i,textSize,20),redeemRecords[i].code,16);
			
			GUI.Label(new Rect(textSize+trackSpacing,lineSpacing*i,labelSize,20),string.Format("fish {0}",redeemRecords[i].fish));
			GUI.Label(new Rect(textSize+labelSize*1+trackSpacing*2,lineSpacing*i,labelSize,20),string.Format("coins {0}",redeemRecords[i].coins));
			GUI.Label(new Rect(textSize+labelSize*2+trackSpacing*3,lineSpacing*i,labelSize,20),string.Format("cookies {0}",redeemRecords[i].cookies));
			if(GUI.Button(new Rect(textSize+labelSize*3+trackSpacing*4,lineSpacing*i,buttonSize,lineSpacing),"Delete"))
				redeemRecords.Remove(redeemRecords[i]);
		}}else
		if(view == 1){
			for(int i=0;i<onlineCode.Count;i++){
				GUI.Label(new Rect(0,lineSpacing*i,labelSize,20),onlineCode[i].code);
				GUI.Label(new Rect(labelSize+trackSpacing,lineSpacing*i,labelSize,20),string.Format("fish {0}",onlineCode[i].fish));
				GUI.Label(new Rect(labelSize*2+trackSpacing*2,lineSpacing*i,labelSize,20),string.Format("coins {0}",onlineCode[i].coins));
				GUI.Label(new Rect(labelSize*3+trackSpacing*3,lineSpacing*i,labelSize,20),string.Format("cookies {0}",onlineCode[i].cookies));
				GUI.Label(new Rect(labelSize*4+trackSpacing*4,lineSpacing*i,labelSize,20),string.Format("redeem {0}",onlineCode[i].redeem));
			}
		}
		// Closes the scroll view opened for the current view.
		GUI.EndScrollView();
		
		// count of records
		
		if(view == 0)
			GUI.Label(new Rect(0,y+scrollSize.y,labelSize,200),string.Format("Count {0}",redeemRecords.Count));
		else
		if(view == 1)
			GUI.Label(new Rect(0,y+scrollSize.y,labelSize,200),string.Format("Count {0}",onlineCode.Count));
		// Shared log area below the count label, capped at 200000 characters.
		logText = GUI.TextArea(new Rect(0,y+scrollSize.y+lineSpacing,logSize.x,logSize.y),logText,200000);
		}else
		if(status == 1)
		{
			float y = 10+lineSpacing*3;
			// The denominator is Count-1 to match the zero-based progress index.
			GUI.Label(new Rect(10,10,200,20),string.Format("Uploading...{0}/{1}",progress,redeemRecords.Count-1));
			logText = GUI.TextArea(new Rect(0,y,logSize.x,logSize.y),logText,200000);
		}else
		if(status == 2)
		{
			float y = 10+lineSpacing*3;
			GUI.Label(new Rect(10,10,200,20),"Downloading...");
			logText = GUI.TextArea(new Rect(0,y,logSize.x,logSize.y),logText,200000);		
		}
	}
	
	// custom console to dump the logText
	public void OnEnable(){
		// Routes Unity log messages to HandleLog while the component is enabled; OnDisable
		// unregisters by passing null.
		Application.RegisterLogCallback(HandleLog);
	}
	
	public void OnDisable(){
		Application.RegisterLogCallback(null);
	}
	
	/// <summary>
	/// Prepends a timestamped line, so the newest message appears first.
	/// </summary>
	public virtual void HandleLog(string logString,string stackTrace,LogType type){
		this.logText = string.Format("{0} {1}\n",DateTime.Now,logString)+this.logText;
		Debug.Log(this.logText);
	}
}
