// Stand-in for the studio's account / cloud-save service with Facebook sign-in (Account): nobody is signed in and there is no
// server; the "cloud" copy is kept in memory and answers with the local data, so no conflict arises. The service's sign-in sync, like a
// server's round-trip, is done a frame after the game (a new engine run: its host object) first asks.
using System;
using System.Collections;
using UnityEngine;

public class Account
{
	static Account instance;
	public static Account Instance() { return instance ?? (instance = new Account()); }

	GameObject host;
	int askedAt;
	public bool isSyncDone { get { if (!host) { host = new GameObject("Account"); UnityEngine.Object.DontDestroyOnLoad(host); askedAt = Time.frameCount; } return Time.frameCount > askedAt; } }
	public bool needBlockUI;
	public Action onBlockUI;
	public Action onDeBlockUI;
	public Action<object, object> onConflict;
	public Action<string> onConflictResolved;
	public string remoteContent;

	public bool IsFBLogin() { return false; }
	public string GetFBId() { return ""; }

	public IEnumerator InitPlayerAndDevice(string localData)
	{
		remoteContent = localData;
		Debug.Log("[Account] InitPlayerAndDevice: local data kept, no server");
		yield break;
	}

	public IEnumerator BindAccount(string account, string accountColumn)
	{
		Debug.Log("[Account] BindAccount " + accountColumn + " " + account + ": not signed in");
		yield break;
	}

	public IEnumerator CheckBindAccount(string account, string accountColumn, string localData)
	{
		Debug.Log("[Account] CheckBindAccount " + accountColumn + " " + account + ": not signed in");
		yield break;
	}

	public void AddManulSyncTask(string localData, Action<SyncTask, bool> done)
	{
		remoteContent = localData;
		done(new SyncTask { candidateRemoteContent = localData, hasConflict = false }, true);
	}

	public void SendSaveDataToServer(string data, bool force, Action onSuccess, Action onFail)
	{
		remoteContent = data;
		if (onSuccess != null) onSuccess();
	}

	public void ResolvWithLocalSaveData()
	{
		Debug.Log("[Account] ResolvWithLocalSaveData");
	}

	public void ResolvWithRemoteSaveData()
	{
		if (remoteContent != null && onConflictResolved != null) onConflictResolved(remoteContent);
	}

	public static void DeleteAccountData()
	{
		Instance().remoteContent = null;
		Debug.Log("[Account] DeleteAccountData");
	}
}
