/*
 * Scene-wide store of chests earned during play. AddChestByEnemyBoss rolls one random reward from
 * a ten-entry table chosen by boss type and appends it. OpenChests pays out every stored chest,
 * and ClearChests empties the list; opening does not remove chests.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChestManager : MonoBehaviour {
	[System.NonSerialized]
	private static ChestManager instance;
	private List<Chest> chests;

	public ChestManager() {
		chests = new List<Chest>();
	}

	/// <summary>
	/// Looked up lazily with FindObjectOfType and cached; returns null when no ChestManager is in
	/// the scene.
	/// </summary>
	public static ChestManager Instance() {
		if (instance == null) instance = (ChestManager) FindObjectOfType(typeof(ChestManager)) as ChestManager;
		return instance;
	}

	public virtual bool HasChest() {
		// True when at least one chest is stored.
		int result = (GetLength() == 0 ? 0 : 1);
		return result != 0;
	}

	public virtual int GetLength() {
		return chests.Count;
	}

	public virtual void AddChestByEnemyBoss(EnemyType _enemyType) {
		Chest chest = NewChestByEnemyBoss(_enemyType);
		AddChest(chest);
	}

	public virtual Chest GetChest(int _index) {
		// An index outside 0..Count-1 logs an error and returns null.
		if (_index < chests.Count && _index >= 0) return chests[_index];
		DebugMgr.LogError("chestmanager getchest index out of bound");
		return null;
	}

	public virtual void OpenChests() {
		int i = 0;
		// Chests stay in the list after paying out, so a second call pays them again unless
		// ClearChests runs in between.
		for (i = 0; i < chests.Count; i++) chests[i].OpenChest();
	}

	public virtual void ClearChests() {
		chests.Clear();
	}

	private void AddChest(Chest _chest) {
		chests.Add(_chest);
	}

	private Chest NewChestByEnemyBoss(EnemyType _enemyType) {
		// Random.Range with int arguments excludes the upper bound, giving 0..9: one index for
		// each entry of the ten-entry tables below, each equally likely.
		int rdm = Random.Range(0, 10);
		string[] rdmEnemyBossItems = null;
		string itemName = null;
		Chest newChest = new Chest();
		switch (_enemyType) {
			case EnemyType.EnemyBoss0_NoGun:
				rdmEnemyBossItems = new string[]{
					"ITEM_100", 
					"ITEM_101", 
					"ITEM_201", 
					"ITEM_2", 
					"ITEM_3", 
					"COIN_100", 
					"COIN_500", 
					"COIN_1000", 
					"COIN_5000", 
					"FISH_5"
				};
				break;
			case EnemyType.EnemyBoss01:
				rdmEnemyBossItems = new string[]{
					"ITEM_100", 
					"ITEM_101", 
					"ITEM_200", 
					"ITEM_2", 
					"ITEM_3", 
					"COIN_100", 
					"COIN_500", 
					"COIN_1000", 
					"COIN_5000", 
					"FISH_5"
				};
				break;
			case EnemyType.EnemyBoss02_Weapon:
				rdmEnemyBossItems = new string[]{
					"ITEM_101", 
					"ITEM_203", 
					"ITEM_3", 
					"ITEM_0", 
					"ITEM_303", 
					"ITEM_304", 
					"ITEM_308", 
					"COIN_5000", 
					"FISH_5", 
					"FISH_10"
				};
				break;
			case EnemyType.EnemyBoss03_Beam:
				rdmEnemyBossItems = new string[]{
					"ITEM_101", 
					"ITEM_205", 
					"ITEM_2", 
					"ITEM_0", 
					"ITEM_305", 
					"ITEM_306", 
					"ITEM_307", 
					"COIN_5000", 
					"FISH_5", 
					"FISH_10"
				};
				break;
			case EnemyType.EnemyBoss04_King:
				rdmEnemyBossItems = new string[]{
					"ITEM_102", 
					"ITEM_204", 
					"ITEM_1", 
					"ITEM_0", 
					"ITEM_309", 
					"ITEM_310", 
					"ITEM_311", 
					"COIN_5000", 
					"FISH_5", 
					"FISH_10"
				};
				break;
			case EnemyType.EnemyBoss05_Bomb:
				rdmEnemyBossItems = new string[]{
					"ITEM_100", 
					"ITEM_101", 
					"ITEM_202", 
					"ITEM_2", 
					"ITEM_3", 
					"COIN_100", 
					"COIN_500", 
					"COIN_1000", 
					"COIN_5000", 
					"FISH_5"
				};
				break;
			default:
				rdmEnemyBossItems = new string[]{
					"ITEM_100", 
					"ITEM_101", 
					"ITEM_202", 
					"ITEM_2", 
					"ITEM_3", 
					"COIN_100", 
					"COIN_500", 
					"COIN_1000", 
					"COIN_5000", 
					"FISH_5"
				};
				break;
		}
		itemName = rdmEnemyBossItems[rdm];
		// Names starting COIN_ or FISH_ with a listed amount become currency chests; any other
		// name is stored as an item ID and only checked when opened. For example, a roll of 7 on
		// EnemyBoss02_Weapon picks "COIN_5000", giving a coin chest of 5000.
		switch (itemName) {
			case "COIN_100":
				newChest.SetCoinChest(100);
				break;
			case "COIN_500":
				newChest.SetCoinChest(500);
				break;
			case "COIN_1000":
				newChest.SetCoinChest(1000);
				break;
			case "COIN_5000":
				newChest.SetCoinChest(5000);
				break;
			case "FISH_5":
				newChest.SetFishChest(5);
				break;
			case "FISH_10":
				newChest.SetFishChest(10);
				break;
			default:
				newChest.SetItemChest(itemName);
				break;
		}
		return newChest;
	}
}
