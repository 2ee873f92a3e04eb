// Replaces UniParse (Parse.com REST client: ParseClass, ParseInstance, ParseInstanceCollection) with a local store: rows per class in <persistentDataPath>/parse.json,
// seeded on first use from Resources/ParseSeed.json; cloud functions GetDateTime, GetDailyLevel, CheckDiscount answered here. Each call completes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UniParseJSON;
using UnityEngine;

public class ParseClass
{
	public delegate void DoneCallBack();

	readonly string endpoint;
	Action<Exception> errorCallback;

	public ParseClass(string endpoint)
	{
		this.endpoint = endpoint;
	}

	string Name { get { return endpoint.Substring(endpoint.LastIndexOf('/') + 1); } }

	public void SetErrorCallback(Action<Exception> callback)
	{
		errorCallback = callback;
	}

	public ParseInstance New()
	{
		return new ParseInstance(Name);
	}

	public ParseInstanceCollection List()
	{
		return List(null);
	}

	// where: a JSON object of field values the rows must hold; null for every row.
	public ParseInstanceCollection List(string where)
	{
		return Query(JSONHelper.JsonDecode(where) as Hashtable, null);
	}

	public ParseInstanceCollection ListQuery(string query)
	{
		return List(query);
	}

	public ParseInstanceCollection ListMatchingRecord(string key, object value)
	{
		return ListMatchingRecord(key, value, null);
	}

	public ParseInstanceCollection ListMatchingRecord(string key, object value, DoneCallBack callback)
	{
		Hashtable where = new Hashtable();
		where[key] = value;
		return Query(where, callback);
	}

	ParseInstanceCollection Query(Hashtable where, DoneCallBack callback)
	{
		ParseInstanceCollection result = new ParseInstanceCollection();
		ParseStore.Later(() =>
		{
			try
			{
				List<ParseInstance> found = new List<ParseInstance>();
				// Every query reads the whole parse.json and filters it in memory, with no paging
				// or result limit, unlike the Parse REST API, whose queries return at most 100
				// rows unless a limit is given.
				foreach (Hashtable row in ParseStore.Rows(ParseStore.Load(), Name))
					if (ParseStore.Matches(row, where)) found.Add(new ParseInstance(Name, row));
				result.items = found.ToArray();
			}
			catch (Exception e)
			{
				result.error = e.Message;
				if (errorCallback != null) errorCallback(e);
			}
			result.isDone = true;
			if (callback != null) callback();
		});
		return result;
	}

	public ParseInstance RunCloudCode(Hashtable parms)
	{
		return RunCloudCode(parms, null);
	}

	public ParseInstance RunCloudCode(Hashtable parms, DoneCallBack callback)
	{
		ParseInstance pi = new ParseInstance(Name);
		ParseStore.Later(() =>
		{
			try
			{
				pi.json["result"] = ParseStore.Call(Name, parms ?? new Hashtable());
			}
			catch (Exception e)
			{
				pi.error = e.Message;
				if (errorCallback != null) errorCallback(e);
			}
			pi.isDone = true;
			if (callback != null) callback();
		});
		return pi;
	}
}

public class ParseInstance
{
	public Hashtable json;
	public bool isDone;
	public string error;
	readonly string className;

	internal ParseInstance(string className) : this(className, new Hashtable()) { }

	internal ParseInstance(string className, Hashtable row)
	{
		this.className = className;
		json = new Hashtable(row);
	}

	public T Get<T>(string key)
	{
		object v = json[key];
		if (v == null) return default(T);
		if (v is T t) return t;
		return (T)System.Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
	}

	public void Set(string key, object value)
	{
		json[key] = value;
	}

	public void Create(ParseClass.DoneCallBack callback)
	{
		Save(true, callback);
	}

	public void Update(ParseClass.DoneCallBack callback)
	{
		Save(false, callback);
	}

	void Save(bool create, ParseClass.DoneCallBack callback)
	{
		isDone = false;
		error = null;
		ParseStore.Later(() =>
		{
			try
			{
				Hashtable db = ParseStore.Load();
				ArrayList rows = ParseStore.Rows(db, className);
				string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
				int at = -1;
				for (int i = 0; i < rows.Count && !create && json["objectId"] != null; i++)
					if (Equals(((Hashtable)rows[i])["objectId"], json["objectId"])) at = i;
				if (!create && at < 0) throw new InvalidOperationException("object not found for update");
				if (create)
				{
					json["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
					json["createdAt"] = now;
				}
				json["updatedAt"] = now;
				Hashtable row = (Hashtable)JSONHelper.JsonDecode(JSONHelper.JsonEncode(json));
				if (create) rows.Add(row); else rows[at] = row;
				ParseStore.Save(db);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
			if (callback != null) callback();
		});
	}
}

public class ParseInstanceCollection
{
	public ParseInstance[] items;
	public bool isDone;
	public string error;
}

static class ParseStore
{
	static readonly List<Action> pending = new List<Action>();

	static ParseStore()
	{
		Engine.BusyChecks.Add(() => pending.Count > 0);
	}

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "parse.json"); } }

	internal static void Later(Action action)
	{
		pending.Add(action);
		Engine.OnFrame -= Pump;
		Engine.OnFrame += Pump;
	}

	static void Pump()
	{
		Engine.OnFrame -= Pump;
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action a in now)
		{
			try { a(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}
	}

	internal static Hashtable Load()
	{
		if (File.Exists(FilePath)) return JSONHelper.JsonDecode(File.ReadAllText(FilePath)) as Hashtable ?? new Hashtable();
		TextAsset seed = Resources.Load("ParseSeed", typeof(TextAsset)) as TextAsset;
		Hashtable db = (seed != null ? JSONHelper.JsonDecode(seed.text) as Hashtable : null) ?? new Hashtable();
		Save(db);
		return db;
	}

	internal static void Save(Hashtable db)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		File.WriteAllText(FilePath, JSONHelper.JsonEncode(db));
	}

	internal static ArrayList Rows(Hashtable db, string className)
	{
		ArrayList rows = db[className] as ArrayList;
		if (rows == null) db[className] = rows = new ArrayList();
		return rows;
	}

	static string Text(object v)
	{
		return v is IConvertible c ? c.ToString(CultureInfo.InvariantCulture) : JSONHelper.JsonEncode(v);
	}

	internal static bool Matches(Hashtable row, Hashtable where)
	{
		if (where != null)
			foreach (DictionaryEntry e in where)
				if (Text(row[e.Key]) != Text(e.Value)) return false;
		return true;
	}

	static string Iso(DateTime utc)
	{
		return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
	}

	static Hashtable Date(DateTime utc)
	{
		Hashtable h = new Hashtable();
		h["__type"] = "Date";
		h["iso"] = Iso(utc);
		return h;
	}

	// The cloud functions the game calls.
	internal static object Call(string function, Hashtable parms)
	{
		switch (function)
		{
			case "GetDateTime":
				return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture);
			case "GetDailyLevel":
			{
				// DailyLevel rows {Day, Reward, LevelData}: one a day in turn.
				ArrayList rows = Rows(Load(), "DailyLevel");
				if (rows.Count == 0) throw new InvalidOperationException("no DailyLevel rows");
				int today = (DateTime.Now.Date - new DateTime(2000, 1, 1)).Days;
				Hashtable row = (Hashtable)rows[today % rows.Count];
				Hashtable result = new Hashtable();
				result["Day"] = row["Day"] ?? today % rows.Count + 1;
				result["Reward"] = row["Reward"] ?? "";
				result["LevelData"] = row["LevelData"];
				return result;
			}
			case "CheckDiscount":
			{
				// Discount rows {startTime (ISO), during (seconds), targets (player ids, empty for all), amount, discount, oldPrice, newPrice, productCategory}: those running now.
				ArrayList list = new ArrayList();
				DateTime now = DateTime.UtcNow;
				foreach (Hashtable row in Rows(Load(), "Discount"))
				{
					object st = row["startTime"] is Hashtable sh ? sh["iso"] : row["startTime"];
					DateTime start = DateTimeOffset.Parse((string)st, CultureInfo.InvariantCulture).UtcDateTime;
					DateTime end = start.AddSeconds(System.Convert.ToDouble(row["during"], CultureInfo.InvariantCulture));
					ArrayList targets = row["targets"] as ArrayList;
					if (now < start || now >= end || (targets != null && targets.Count > 0 && !targets.Contains(parms["playerObjId"]))) continue;
					Hashtable record = new Hashtable();
					record["startTime"] = Date(start);
					record["endTime"] = Date(end);
					record["expired"] = false;
					Hashtable entry = new Hashtable();
					entry["record"] = record;
					entry["discount"] = row;
					list.Add(entry);
				}
				return JSONHelper.JsonEncode(list);
			}
			default:
				throw new InvalidOperationException("cloud function not found: " + function);
		}
	}
}
