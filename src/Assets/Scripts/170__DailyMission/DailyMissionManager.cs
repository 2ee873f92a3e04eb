/*
 * Keeps daily mission and reward state as cleared flags in two hashtables on a DailyMissionManager
 * found in the scene, and loads and saves those tables as JSON strings. Mission details and reward
 * entries look up their own state by mid: 1 means cleared, and any other value or a missing key
 * means not cleared. Game events call the DailyMissionCheck methods, and each one is tied to a
 * fixed slot in missionList. They count progress, set the flag when the goal is reached and save
 * through Database. A reward entry picks one of its JSON strings at random and grants fish or a
 * random item.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DReward
{
	public string mid;				
	public int ap;
	public string[] reward;
			
	/// <summary>
	/// An empty mid always reads as not cleared. Otherwise the value under mid must equal 1,
	/// compared with the Boo runtime equality helper because the table holds boxed objects.
	/// </summary>
	public virtual bool IsClear()
	{
		return mid == string.Empty ? false : DailyMissionManager.Instance().missionRewardStateHash.ContainsKey(mid) ? Boo.Lang.Runtime.RuntimeServices.EqualityOperator( DailyMissionManager.Instance().missionRewardStateHash[mid], 1 ) ? true : false : false;
	}
		
	/// <summary>
	/// Only the shared reward table changes; this object has no flag of its own.
	/// </summary>
	public virtual void SetClear( bool _clear )
	{
		if( _clear == true )
		{
			DailyMissionManager.Instance().missionRewardStateHash[mid] = 1;
			Debug.Log( string.Format( "clear mission {0}" , mid ) );
		}
		else
			DailyMissionManager.Instance().missionRewardStateHash[mid] = 0;
	}
	
	/// <summary>
	/// Picks one reward string uniformly and decodes it as a JSON object. The first key it has, in
	/// the order fish, food, normal, fossil, blueprint, decides the grant, and that key's value
	/// gives the amount. For example, with three entries the index is 0, 1 or 2, and an entry with
	/// fish set to 50 adds 50 fish and returns num 50. An empty array, or an entry with none of
	/// these keys, returns num 0. The database is saved in every case.
	/// </summary>
	public virtual DailyMissionRewardItem GetReward() 
	{
		int rewardIndex;
		System.Collections.Hashtable data = null;
		DailyMissionRewardItem item = new DailyMissionRewardItem();
		// Only the fish branch keeps this default item; every other branch replaces it.
		item.item.name = "鱼币";
		
		if( reward.Length > 0 )
		{
			rewardIndex = Random.Range( 0, reward.Length );
			data = (System.Collections.Hashtable)UniParseJSON.JSONHelper.JsonDecode( reward[rewardIndex] );
			
			if( data.ContainsKey("fish") == true )				
			{
				// The value is cast straight to int, so the decoder has to produce a boxed int
				// here.
				Database.Instance().AddFish( ((int)data["fish"]) );
				item.num = ((int)data["fish"]);
			}
			else
			if( data.ContainsKey("food") == true )				
			{
				// Item branches pick a random item of the matching type; only the count comes from
				// the JSON.
				item.item = ItemManager.Instance().GetRadomItem( ItemType.Food, true );
				item.num = ((int)data["food"]);
			}
			else
			if( data.ContainsKey("normal") == true )				
			{
				item.item = ItemManager.Instance().GetRadomItem( ItemType.None, true );
				item.num = ((int)data["normal"]);
			}
			else
			if( data.ContainsKey("fossil") == true )				
			{
				item.item = ItemManager.Instance().GetRadomItem( ItemType.Fossil, true );
				item.num = ((int)data["fossil"]);
			}
			else
			if( data.ContainsKey("blueprint") == true )				
			{
				item.item = ItemManager.Instance().GetRadomItem( ItemType.Blueprint, true );
				item.num = ((int)data["blueprint"]);
			}
		}
	
		Database.Instance().Save();
		
		return item;
	}
}

[System.Serializable]
public class DailyMissionRewardConfig
{
	public int version;
	
	public DReward[] configData;
}

[System.Serializable]
public class DailyMissionConfig
{
	public int version;
	
	public DailyMissionDetail[] configData;
}

[System.Serializable]
public class DailyMissionDetail
{
	public string mid;
	public int goal;
	public int activePoint;
	public string description;
	/// <summary>
	/// Updated only by SetClear; IsClear reads the manager's table, not this field.
	/// </summary>
	public bool clear;
	public int times;
	
	public DailyMissionDetail(){}
	
	public DailyMissionDetail( DailyMissionDetail _detail )
	{
		mid = _detail.mid;
		goal = _detail.goal;
		activePoint = _detail.activePoint;
		description = _detail.description;
		clear = _detail.clear;
		times = _detail.times;
	}
	
	public virtual bool IsClear()
	{
		return mid == string.Empty ? false : DailyMissionManager.Instance().missionStateHash.ContainsKey(mid) ? Boo.Lang.Runtime.RuntimeServices.EqualityOperator( DailyMissionManager.Instance().missionStateHash[mid], 1 ) ? true : false : false;
	}
	
	/// <summary>
	/// Unlike the reward version, this also updates the local clear field.
	/// </summary>
	public virtual void SetClear( bool _clear )
	{
		if( _clear == true )
		{
			DailyMissionManager.Instance().missionStateHash[mid] = 1;
			Debug.Log( string.Format( "clear mission {0}" , mid ) );
		}
		else
			DailyMissionManager.Instance().missionStateHash[mid] = 0;
		clear = _clear;
	}
}

[System.Serializable]
public class DailyMissionRewardItem
{
	public Item item;
	public int num;
	
	public DailyMissionRewardItem() 
	{
		item = new Item();
		num = 0;
	}
}

public class DailyMissionManager : MonoBehaviour 
{
    static DailyMissionManager instance;
	public ObjectiveCompleteNotification objectiveNotice;
    public Hashtable missionStateHash;
	public Hashtable missionRewardStateHash;
	/// <summary>
	/// Each DailyMissionCheck method addresses a fixed index from 0 to 7, so the list needs at
	/// least eight entries in that order.
	/// </summary>
	public DailyMissionDetail[] missionList;
	public DailyMissionRewardConfig dailyMissionRewardConfig;

    public static DailyMissionManager Instance()
    {
        if(instance == null)
            instance = FindObjectOfType(typeof(DailyMissionManager)) as DailyMissionManager;

        return instance;
    }
    

    /// <summary>
    /// If decoding or the cast throws, the warning is logged and the previous table is kept. The
    /// finally block only replaces a null table with an empty one.
    /// </summary>
    public virtual  void LoadDailyMissionState( string _missionStr )
    {
		try
		{
			missionStateHash = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(_missionStr);
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.ToString());
		}
		finally
		{
			if( missionStateHash == null )
				missionStateHash = new Hashtable();
		}
    }
	
	public virtual  void ResetDailyMissionStateHash()
	{
		missionStateHash = new Hashtable();
	}
	
	/// <summary>
	/// Creates an empty table first, so the encoder always receives one.
	/// </summary>
	public virtual  string SaveDailyMissionState()
	{
        if( missionStateHash == null )
            missionStateHash = new Hashtable();
		return UniParseJSON.JSONHelper.JsonEncode( missionStateHash );
	}
	
    public virtual  void ResetDailyMissionRewardStateHash()
    {
        missionRewardStateHash = new Hashtable();
    }

    public virtual  string SaveDailyMissionRewardState()
    {
        if( missionRewardStateHash == null )
            missionRewardStateHash = new Hashtable();
        return UniParseJSON.JSONHelper.JsonEncode( missionRewardStateHash );
    }

    public virtual  void LoadDailyMissionRewardState( string _missionStr )
    {
		try
        {
            missionRewardStateHash = (Hashtable)UniParseJSON.JSONHelper.JsonDecode(_missionStr);
        }
        catch(System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
        finally
        {
            if( missionRewardStateHash == null )
                missionRewardStateHash = new Hashtable();
        }
    }

	public virtual  void OnGameStart()
	{
		objectiveNotice.ingame = true;
	}

	/// <summary>
	/// Writes an explicit 0 for every mission not yet cleared, leaves cleared ones at 1, then stops
	/// in-game notifications.
	/// </summary>
	public virtual  void onGameEnd()
	{
		int i;
		for( i=0; i<missionList.Length; i++ )
		{
			if( missionList[i].IsClear() == false )
			{
				Debug.Log( string.Format( "mission {0} failed" , missionList[i].mid ) );
			
				missionList[i].SetClear( false );
			}
		}
		objectiveNotice.ingame = false;
	}

	/// <summary>
	/// Indices 0 and 5 clear on their first call. The other checks increment times and clear when
	/// times equals goal; for example, goal 3 clears on the third call, and then IsClear stops
	/// further counting.
	/// </summary>
	public virtual  void DailyMissionCheck_FinishOnceEndlessLevel()
	{
		if( missionList[0].IsClear() == false )
		{
			missionList[0].SetClear( true );
			SaveDailyMissionFinished();
		}
	}
	
	public virtual  void DailyMissionCheck_FeedCat()
	{
		if( missionList[1].IsClear() == false )
		{
			missionList[1].times++;
			if(  missionList[1].times == missionList[1].goal )
			{
				missionList[1].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}
	
	public virtual  void DailyMissionCheck_UpgradeCat()
	{
		if( missionList[2].IsClear() == false )
		{
			missionList[2].times++;
			if(  missionList[2].times == missionList[2].goal )
			{
				missionList[2].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}
	
	public virtual  void DailyMissionCheck_UpgradeShip()
	{
		if( missionList[3].IsClear() == false )
		{
			missionList[3].times++;
			if(  missionList[3].times == missionList[3].goal )
			{
				missionList[3].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}
	
	public virtual  void DailyMissionCheck_UseItem()
	{
		if( missionList[4].IsClear() == false )
		{
			missionList[4].times++;
			if(  missionList[4].times == missionList[4].goal )
			{
				missionList[4].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}
	
	public virtual  void DailyMissionCheck_FinishAnyStageMission()
	{
		if( missionList[5].IsClear() == false )
		{
			Debug.Log("DailyMissionCheck_FinishAnyStageMission");
			missionList[5].SetClear( true );
			SaveDailyMissionFinished();
		}
	}

	
	public virtual  void DailyMissionCheck_GetCat()
	{
		if( missionList[6].IsClear() == false )
		{
			missionList[6].times++;
			if(  missionList[6].times == missionList[6].goal )
			{
				missionList[6].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}

	
	public virtual  void DailyMissionCheck_Reborn()
	{
		if( missionList[7].IsClear() == false )
		{
			missionList[7].times++;
			if(  missionList[7].times == missionList[7].goal )
			{
				missionList[7].SetClear( true );
				SaveDailyMissionFinished();
			}
		}
	}

	public virtual  void SaveDailyMissionFinished()
	{
        Database.Instance().Save();
	}
	
	/// <summary>
	/// Sums activePoint over the cleared missions. For example, cleared missions worth 10 and 20
	/// give 30, and none cleared gives 0.
	/// </summary>
	public virtual  int GetActionPoint()
	{
		int point = 0;
		for (int i=0; i<missionList.Length; i++)
		{
			if( missionList[i].IsClear() == true )
				point += missionList[i].activePoint;
		}
		return point ;
	}

	// Use this for initialization
	public virtual  void Start () 
	{
	}
	
	// Update is called once per frame
	public virtual  void Update () 
	{
	}

	public virtual  void Main (){}
}
