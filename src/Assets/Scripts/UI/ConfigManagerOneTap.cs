/*
 * Provides an in-game editor, drawn with Unity's immediate-mode GUI, for making redeem codes that
 * grant fish, coins and cookies. The codes are kept in a local list and pushed to a remote
 * "/classes/Redeem" collection. The status field decides what OnGUI draws: an idle editor (local
 * or online view) or a progress screen while a coroutine runs. UploadAll first downloads the
 * current remote records into onlineCode, then creates only the local records whose code is not
 * already online. While the component is enabled, HandleLog adds Unity log messages to the top of
 * logText, which the text area shows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ConfigManagerOneTap : MonoBehaviour
{
	public string fishToEdit = "0";
	public string coinsToEdit = "0";
	public string cookiesToEdit = "0";
	public float trackSpacing = 10;
	public float lineSpacing = 30;
	public float labelSize = 100;
	public float textSize = 100;
	public float buttonSize = 80;
	public Vector2 scrollPosition = Vector2.zero;
	public Vector2 scrollSize;
	public Vector2 scrollSize2;
	/// <summary>
	/// Screen state: 0 idle (editor drawn), 1 uploading, 2 downloading; the coroutines set it and
	/// OnGUI reads it to pick what to draw.
	/// </summary>
	public int status = 0;
	/// <summary>
	/// 0 shows the local redeemRecords with the add controls, 1 shows the downloaded onlineCode
	/// list.
	/// </summary>
	public int view = 0;
	public string logText;
	
	public List<RedeemRecord>			onlineCode;
	public List<RedeemRecord> 			redeemRecords;
	/// <summary>
	/// GenerateStringID picks one of these twenty letters at random to replace every GUID hyphen.
	/// </summary>
	private string[] ch = {"a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t"};
	public int progress;
	
	public Vector2 logSize;
	
	void Start()
	{
	}
	
	/// <summary>
	/// Sets status 2 around the download so OnGUI shows the "Downloading..." screen until it
	/// completes.
	/// </summary>
	public IEnumerator DownloadAll()
	{
		status = 2;
		yield return StartCoroutine(DownloadAllRedeem());
		status = 0;
	}
	
	public IEnumerator DownloadAllRedeem()
	{
		// A fresh list is made on each call, so records from an earlier download are dropped even
		// if this one throws partway.
		onlineCode = new List<RedeemRecord>();
		ParseClass pClass = new ParseClass("/classes/Redeem");
		ParseInstanceCollection collection = null;
		collection = pClass.List(null);
		
		//Wait for collection to be loaded
		while(!collection.isDone)
			yield return null;
		// An exception while reading fields is logged as a warning, and the records read before it
		// stay in onlineCode.
		try
		{
			for(int i = 0; i < collection.items.Length; ++i)
			{
				ParseInstance item = collection.items[i];
				int fish = item.Get<int>("n_number");
				int coins = item.Get<int>("n_coins");
				int cookies = item.Get<int>("n_cookies");
				bool redeem = item.Get<bool>("b_used");
				string code = item.Get<string>("s_code");
				
				RedeemRecord rr = new RedeemRecord();
				rr.fish = fish;
				rr.coins = coins;
				rr.cookies = cookies;
				rr.redeem = redeem;
				rr.code = code;
				
				onlineCode.Add(rr);
			}
		}
		catch(Exception e)
		{
			Debug.LogWarning(e);
		}
	}
	
	public IEnumerator UploadAll()
	{
        status = 1;
		Debug.Log("Uploading...");
		
		// Refreshing the online list first lets the duplicate check below compare against the
		// current remote codes.
		yield return StartCoroutine(DownloadAllRedeem());
		
		for(int i = 0; i < redeemRecords.Count; ++i)
		{
			progress = i;
			RedeemRecord ci = redeemRecords[i];
			bool exists = false;
			// The loop scans all online records with no early exit; a match only sets exists, so
			// that local record is skipped and logged.
			for(int j = 0; j < onlineCode.Count; ++j)
			{
				if(ci.code == onlineCode[j].code)
				{
					Debug.Log(string.Format("code {0} already exists", ci.code));
					exists = true;
				}
			}
			if(!exists)
			{
				ParseClass pClass = new ParseClass("/classes/Redeem");
	        	ParseInstance item = pClass.New();
	        	item.Set("n_number", ci.fish);
	        	item.Set("n_coins", ci.coins);
	        	item.Set("n_cookies", ci.cookies);
	        	item.Set("b_used", false);
				item.Set ("s_code", ci.code);
	 			// Each create is awaited before the next record starts, so uploads run one at a
	 			// time and progress stays in step.
	 			item.Create(null);
	        	while(!item.isDone)
	 				yield return null;
				
				Debug.Log(string.Format("code {0} uploaded", ci.code));
			}
		}
		
		Debug.Log("Uploading done.");
		
        status = 0;
	}
	
	/// <summary>
	/// Example: GUID "1b4e28ba-2fa1-..." with letter "k" becomes "1b4e28bak2fa1k...", and the first
	/// ten characters "1b4e28bak2" are returned.
	/// </summary>
	public string GenerateStringID()
	{
		string s = System.Guid.NewGuid().ToString();
		string p = ch[UnityEngine.Random.Range(0, ch.Length)];
		s = s.Replace("-", p);
		return s.Substring(0,10);
	}
	
	public void OnGUI()
	{
		float startY = 0;
		if(status == 0)
		{
			if(view == 0)
			{
				GUI.Label(new Rect(10, 10, labelSize, 20), "fish");
				// Each input field accepts at most 10 characters; x positions add labelSize and
				// trackSpacing so label, field and buttons sit side by side.
				fishToEdit = GUI.TextField(new Rect(10 + labelSize + trackSpacing, 10, textSize, 20), fishToEdit, 10);
				GUI.Label(new Rect(10, 10 + lineSpacing, labelSize, 20), "coins");
				coinsToEdit = GUI.TextField(new Rect(10 + labelSize + trackSpacing, 10 + lineSpacing, textSize, 20), coinsToEdit, 10);
		        GUI.Label(new Rect(10, 10 + lineSpacing*2, labelSize, 20), "cookies");
				cookiesToEdit = GUI.TextField(new Rect(10 + labelSize + trackSpacing, 10 + lineSpacing*2, textSize, 20), cookiesToEdit, 10);
				if(GUI.Button(new Rect(10 + labelSize + trackSpacing + textSize + trackSpacing, 10, buttonSize, buttonSize), "Add"))
				{
					RedeemRecord rr = new RedeemRecord();
					// If the text does not parse, the field ends up 0, because TryParse writes 0
					// on failure.
					int.TryParse(fishToEdit, out rr.fish);
					int.TryParse(coinsToEdit, out rr.coins);
					int.TryParse(cookiesToEdit, out rr.cookies);
					rr.code = GenerateStringID();
					rr.redeem = false;
					if(rr.fish != null &&
						rr.coins != null &&
						rr.cookies != null)
						redeemRecords.Add(rr);
				}
				if(GUI.Button(new Rect(10 + labelSize + trackSpacing + textSize + trackSpacing + buttonSize + trackSpacing, 10, buttonSize, buttonSize), "Upload All"))
					StartCoroutine(UploadAll());
				if(GUI.Button(new Rect(10 + labelSize + trackSpacing + textSize + trackSpacing + buttonSize + trackSpacing + buttonSize + trackSpacing, 10, buttonSize, buttonSize), "Online"))
				{
					// view switches at once, while status 2 keeps the list hidden until the
					// download finishes.
					StartCoroutine(DownloadAll());
					view = 1;
				}
			}
			else if(view == 1)
			{
				if(GUI.Button(new Rect(10 + labelSize + trackSpacing + textSize + trackSpacing + buttonSize + trackSpacing + buttonSize + trackSpacing, 10, buttonSize, buttonSize), "Local"))
					view = 0;
			}
			// The lists start below the three input rows, e.g. with lineSpacing 30 this is 10 + 90
			// = 100.
			float distance = 10 + lineSpacing*3;
			int i;
			startY = distance;
			if(view == 0)
				scrollPosition = GUI.BeginScrollView(new Rect(0, startY, scrollSize.x, scrollSize.y), scrollPosition, new Rect(0, 0, scrollSize2.x, redeemRecords.Count*lineSpacing)); 
			if(view == 1)
				scrollPosition = GUI.BeginScrollView(new Rect(0, startY, scrollSize.x, scrollSize.y), scrollPosition, new Rect(0, 0, scrollSize2.x, onlineCode.Count*lineSpacing));
			if(view == 0)
			{
				for(i = 0; i < redeemRecords.Count; ++i)
				{
					// The code can be edited in place, up to 16 characters, before upload.
					redeemRecords[i].code = GUI.TextField(new Rect(0, lineSpacing*i, textSize, 20), redeemRecords[i].code, 16);
					GUI.Label(new Rect(textSize + trackSpacing, lineSpacing*i, labelSize, 20), string.Format("fish {0}", redeemRecords[i].fish));
					GUI.Label(new Rect(textSize + labelSize*1 + trackSpacing*2, lineSpacing*i, labelSize, 20), string.Format("coins {0}", redeemRecords[i].coins));
					GUI.Label(new Rect(textSize + labelSize*2 + trackSpacing*3, lineSpacing*i, labelSize, 20), string.Format("cookies {0}", redeemRecords[i].cookies));
					if(GUI.Button(new Rect(textSize + labelSize*3 + trackSpacing*4, lineSpacing*i, buttonSize, lineSpacing), "Delete"))
						redeemRecords.Remove(redeemRecords[i]);
				}
			}
			else if(view == 1)
			{
				for(i = 0; i < onlineCode.Count; ++i)
				{
					GUI.Label(new Rect(0, lineSpacing*i, labelSize, 20), onlineCode[i].code);
					GUI.Label(new Rect(labelSize + trackSpacing, lineSpacing*i, labelSize, 20), string.Format("fish {0}", onlineCode[i].fish));
					GUI.Label(new Rect(labelSize*2 + trackSpacing*2, lineSpacing*i, labelSize, 20), string.Format("coins {0}", onlineCode[i].coins));
					GUI.Label(new Rect(labelSize*3 + trackSpacing*3, lineSpacing*i, labelSize, 20), string.Format("cookies {0}", onlineCode[i].cookies));
					GUI.Label(new Rect(labelSize*4 + trackSpacing*4, lineSpacing*i, labelSize, 20), string.Format("redeem {0}", onlineCode[i].redeem));
				}
			}
			GUI.EndScrollView();
			if(view == 0)
				GUI.Label(new Rect(0, distance + scrollSize.y, labelSize, 200), string.Format("Count {0}", redeemRecords.Count));
			else if(view == 1)
				GUI.Label(new Rect(0, distance + scrollSize.y, labelSize, 200), string.Format("Count {0}", onlineCode.Count));
			
			// The count label and the log area sit directly below the scroll view, offset by
			// scrollSize.y.
			logText = GUI.TextArea(new Rect(0, distance + scrollSize.y + lineSpacing, logSize.x, logSize.y), logText, 200000);
		}
		else if(status == 1)
		{
			startY = 10 + lineSpacing*3;
			// Progress is shown as the current zero-based index over the last index.
			GUI.Label(new Rect(10, 10, 200, 20), string.Format("Uploading...{0}/{1}", progress, redeemRecords.Count - 1));
			
			logText = GUI.TextArea(new Rect(0, startY, logSize.x, logSize.y), logText, 200000);
		}
		else if(status == 2)
		{
			startY = 10 + lineSpacing*3;
			GUI.Label(new Rect(10, 10, 200, 20), "Downloading...");
			
			logText = GUI.TextArea(new Rect(0, startY, logSize.x, logSize.y), logText, 200000);
			
		}
	}
	
	public void OnEnable()
	{
		// Sends Unity log messages to HandleLog while enabled; OnDisable removes the callback.
		Application.RegisterLogCallback(HandleLog);
	}

	public void OnDisable()
	{
		Application.RegisterLogCallback(null);
	}

	public void HandleLog(string logString, string stackTrace, LogType type)
	{
		// The newest entry goes first, prefixed with the local time.
		logText = string.Format("{0} {1}\n", DateTime.Now, logString) + logText;
		Debug.Log(logText);
	}
}
