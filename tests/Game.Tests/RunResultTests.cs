// J27-J32 (results, back to base, level-up, screenshot) and the run's score and coin totals:
// a run started as the ready panels start it, ended through the game's own paths, then driven by typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RunResultTests
{
	static string X(string c) { return Player.Execute(c); }

	// A returning player at the base (the tutorials a player plays done, the day's reward panel closed), of the level given.
	static Database Base(int level = 1)
	{
		// A fresh data folder, so each test starts from a new profile.
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-result-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		for (int i = 0; i < (int)TutorialStage.Combat; i++) db.tutorials[i] = 0;
		// The level is written through a decode and encode so the start button reads it.
		if (level > 1) { var p = (PlayerData)db.player.Decode(); p.level = level; db.player = p.Encode(); }
		X("tap gameStartBtn");
		X("key Escape");
		return db;
	}

	// The endless run (level 0) departed from the ready panel, or the story's first level (14) from its map, played for a while.
	static void Play(int level, float seconds)
	{
		foreach (var c in level == 0 ? new[] { "tap readyBtn", "tap playBtn" } : new[] { "tap storyModeBtn", "tap levelPoints0", "tap startGameBtn" }) X(c);
		X("wait " + seconds);
	}

	// The enemies sink the ship (no cat seated), the player declines the continue and closes the mission board: the endless result counts up.
	static string EndlessResult(Action sunk = null)
	{
		// Waits at most 120 s for the continue menu.
		for (int i = 0; i < 120 && !MenuSystem.Instance().countDownMenu.gameObject.activeInHierarchy; i++) X("wait 1");
		// Runs while the continue menu is up, before the result adds its gains.
		sunk?.Invoke();
		X("tap countDownNoBtn");
		X("tap missionPanel/okBtn");
		return X("wait 8") + X("show");
	}

	// The result screen once its count has run, each level-up panel closed on the way.
	static string PastLevelUps()
	{
		string s;
		// Reads the screen, then closes a level-up panel if one shows, at most 5 times. The last
		// screen read is returned.
		for (int i = 0; (s = X("wait 5") + X("show")).Contains("levelUpPanel/backBtn [button]") && i < 5; i++) X("tap levelUpPanel/backBtn");
		return s;
	}

	[Fact]
	public void J27EndlessResultKeepsBestDistanceAndRestartsTheLevel()
	{
		var db = Base();
		Play(0, 5);
		var screen = EndlessResult();
		// The distance is cut to a whole number and shown with thousands separators and " km".
		int d = (int)ScoreManager.Instance().GetDistance();
		Assert.True(d > 0);
		Assert.Contains($"resultMenu/distanceText \"{d:n0} km\"", screen);
		// The best distance is stored per stage index and equals the cut distance.
		Assert.Equal(d, PlayerPrefs.GetFloat("LevelMaxDistance" + db.GetCurStageIndex()));
		screen = PastLevelUps();
		Assert.Contains("resultMenu/homeBtn2 [button]", screen);
		Assert.DoesNotContain("resultMenu/freeBtn", screen);
		Assert.Contains("resultMenu/restartBtn [button]", X("tap catUpgradeBtn") + X("tap catUpgradeMenu/backBtn") + X("wait 2") + X("show"));	// closing a panel over the result taps nothing behind it
		X("tap restartBtn");
		X("wait 6");
		Assert.True(GameManager.Instance().isInGamePlay);
		// Restart loads the first level again.
		Assert.Same(EnemyManager.Instance().levels[0], EnemyManager.Instance().GetCurLevel());
		Assert.True(PlayerController.Instance().ent.alive);
	}

	[Fact]
	public void J30HomeGoesBackToBaseAndKeepsTheRunsGains()
	{
		var db = Base();
		Play(0, 5);
		EndlessResult();
		PastLevelUps();
		int coins = db.player.GetCoins(), level = db.GetPlayerLevel(), exp = db.player.GetLevelExp();
		var screen = X("tap homeBtn2") + X("wait 4") + X("show");
		Assert.DoesNotContain("resultMenu/", screen);
		Assert.False(GameManager.Instance().isInGamePlay);
		Assert.False(PlayerController.Instance().running);
		Assert.False(EnemyManager.Instance().alive);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(MenuSystem.Instance().storyModeMenu.gameObject.activeInHierarchy);
		// A new start on the same folder shows the same coins, level and exp, so going home saved
		// them.
		Engine.Reset();
		Scenes.Start();
		db = Database.Instance();
		Assert.Equal(new[] { coins, level, exp }, new[] { db.player.GetCoins(), db.GetPlayerLevel(), db.player.GetLevelExp() });
	}

	[Fact]
	public void J31LevelUpGivesFishRefillsStaminaAndListsUnlockedShips()
	{
		var db = Base();
		int fish = 0;
		Play(0, 11);
		var screen = EndlessResult(() => fish = db.player.GetFish());	// what the run gave (a boss's chest) before its level-ups
		Assert.Contains("levelUpPanel/textLevel \"LV.2\"", screen);
		screen = X("tap levelUpPanel/backBtn") + X("wait 2") + X("show");
		Assert.Contains("levelUpPanel/textLevel \"LV.3\"", screen);
		Assert.DoesNotContain(Language.Get(db.GetShipByID(100001).name, "Ships"), MenuSystem.Instance().resultMenu.levelUpPanel.textMsg.text);	// a present's ship: no level unlocks it
		for (int i = 0; i < 2; i++) screen = X("tap levelUpPanel/backBtn") + X("wait 2") + X("show");
		Assert.Contains("levelUpPanel/textLevel \"LV.5\"", screen);
		Assert.Contains(Language.Get(db.GetShipByID(100002).name, "Ships"), MenuSystem.Instance().resultMenu.levelUpPanel.textMsg.text);	// the ship of level 5
		// Each level above 1 adds levelupFish. At level 5 that is 4 × levelupFish on top of the
		// snapshot.
		Assert.Equal(fish + (db.GetPlayerLevel() - 1) * db.levelupFish, db.player.GetFish());	// each level-up's fish
		Assert.Equal(StaminaManager.Instance().maxStamina, db.player.GetStamina());
	}

	[Fact]
	public void RunScoreAndCoinsComeFromKillsAndAreSavedOnce()
	{
		var db = Base();
		int start = db.player.GetCoins();
		Play(0, 6);
		var sm = ScoreManager.Instance();
		int coins0 = sm.GetTotalCoins(), score0 = sm.GetScore(), chain0 = sm.chain, kills = 0;
		// Every enemy on the field is killed by hand and counted.
		foreach (Enemy e in UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
			{ kills++; e.Killed(); }
		int coins = sm.GetTotalCoins();
		Assert.True(kills > 0);
		Assert.True(coins > coins0 && sm.GetScore() > score0);
		// The chain grows by one per kill.
		Assert.Equal(chain0 + kills, sm.chain);
		var screen = EndlessResult() + X("tap levelUpPanel/backBtn") + X("wait 6") + X("show");
		Assert.Contains($"resultMenu/textCoins \"{coins:n0}\"", screen);
		Assert.Equal(start + coins, db.player.GetCoins());
		// A second Save adds no coins, so the run's coins are counted once.
		sm.Save();
		Assert.Equal(start + coins, db.player.GetCoins());
	}

	[Fact]
	public void J28StoryResultGivesExpFromScoreAndRewardItemsThenOkGoesToTheStoryMap()
	{
		var db = Base();
		Play(14, 1);
		int exp = db.player.GetLevelExp();
		var items = EnemyManager.Instance().GetCurLevel().rewards.Select(r => db.GetItemData(r.itemID).item).ToArray();
		var had = items.Select(i => ItemManager.Instance().GetItemNumInBag(i)).ToArray();
		var missions = EnemyManager.Instance().GetCurLevel().missionList.Where(m => !m.IsClear()).ToArray();	// a mission cleared now also gives its reward
		SeatCatsUntil(() => MenuSystem.Instance().storyModeResultMenu.gameObject.activeSelf);
		var screen = PastLevelUps();
		int score = ScoreManager.Instance().GetScore(), run = ScoreManager.Instance().GetTotalCoins();
		// For each mission cleared in this level that names the item's id in its reward, counts
		// the reward's "num" or, without it, 1.
		Func<string, int> fromMissions = id => missions.Where(m => m.IsClearInLevel() && m.reward.Contains("\"" + id + "\"")).Sum(m => m.reward.Contains("\"num\"") ? Convert.ToInt32(((System.Collections.Hashtable)UniParseJSON.JSONHelper.JsonDecode(m.reward))["num"]) : 1);
		Assert.Contains("StoryModeResultMenu(Clone)/bOK2 [button]", screen);
		Assert.DoesNotContain("screenShotBtn", screen);	// J32: no shot taken, so no button to show it
		Assert.True(score > 0 && run > 0);
		Assert.Contains($"StoryModeResultMenu(Clone)/tCoins \"{run:n0}\"", screen);
		// Score gives exp up to 5000, and each level gained uses up its levelExp entry. For
		// example, exp 0, score 8000, one level-up with levelExp[0] 3000: 5000 = 2000 + 3000.
		Assert.Equal(exp + Math.Min(score, 5000), db.player.GetLevelExp() + db.levelExp.Take(db.GetPlayerLevel() - 1).Sum());
		var got = ScoreManager.Instance().GetLevelRewardResult();
		Assert.Equal(items.Length, got.Length);
		// Bag count = before + the result's gotNum + what newly cleared missions gave.
		for (int i = 0; i < items.Length; i++) Assert.Equal(had[i] + got[i].gotNum + fromMissions(items[i].itemID), ItemManager.Instance().GetItemNumInBag(items[i]));
		X("tap bOK2");
		X("wait 4");
		Assert.True(MenuSystem.Instance().storyModeMenu.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J32ComboScreenshotIsNotTakenAsTheCodeLeavesItOff()
	{
		var db = Base();
		Play(0, 5);
		InputManager.Instance().PowerUp(WeaponType.MachineGun);	// a combo: the cats power up and a shot is asked for in 2 s
		X("wait 3");
		// screenShotOn is off, so no shot is stored.
		Assert.False(db.screenShotOn);
		Assert.Null(db.GetScreenShot());
		var screen = EndlessResult();
		Assert.Contains("resultMenu/distanceText", screen);
		Assert.DoesNotContain("screenShotPanel", screen);
	}

	// Kills every enemy on the field each second (the cats' job) until done() or a minute has passed.
	static void KillUntil(Func<bool> done)
	{
		for (int i = 0; i < 60 && !done(); i++)
		{
			// Only living enemies are killed, once each second.
			foreach (Enemy e in UnityEngine.Object.FindObjectsOfType(typeof(Enemy))) if (e.ent.alive) e.Killed();
			X("wait 1");
		}
	}

	// The player seats the cats from the doors on the empty seats each second (the ship kept afloat) until done() or two minutes have passed.
	static void SeatCatsUntil(Func<bool> done)
	{
		var ship = PlayerController.Instance().ship;
		// HP this high keeps the ship afloat for the whole loop.
		ship.HP = ship.maxHP = 1e5f;
		// The wait runs after each pass. A door is seated only if it has a cat and there is an
		// active empty seat.
		for (int i = 0; i < 120 && !done(); i++, X("wait 1"))
			for (int j = 0; j < 3; j++)
				if (GameObject.Find("weaponSlots" + j) && !MenuSystem.Instance().inGameUI.weaponSlots[j].drag.empty
					&& InputManager.Instance().equipSlots.FirstOrDefault(s => s.gameObject.activeInHierarchy && s.IsEmpty()) is EquipSlot seat)
					X("drag weaponSlots" + j + " " + seat.name);
	}

	// J27: a boss killed in an endless run drops a chest; after the mission board the chest menu opens it (coins, fish or an
	// item given), then its back button shows the result.
	[Fact]
	public void J27BossChestIsOpenedOnTheResultThenTheResultCountsUp()
	{
		var db = Base();
		Play(0, 1);
		KillUntil(() => ChestManager.Instance().HasChest());	// Endless1's third sequence is a boss
		var c = ChestManager.Instance().GetChest(0);
		// The counter to check is picked by chest type: coins, fish, or the item's count in the
		// bag.
		Func<int> have = c.GetChestType() == ChestType.Coin ? db.player.GetCoins : c.GetChestType() == ChestType.Fish ? db.player.GetFish
			: () => ItemManager.Instance().GetItemNumInBag(db.GetItemData(c.GetItemID()).item);
		int had = have();
		Assert.Contains("openChestMenu/openChestBtn [button]", EndlessResult());
		var screen = X("tap openChestBtn") + X("wait 5") + X("show");
		// An item chest adds one; a coin or fish chest adds its number.
		Assert.Equal(had + (c.GetChestType() == ChestType.Item ? 1 : c.GetNum()), have());
		Assert.Contains("openChestMenu/descriptionTitle", screen);
		screen = X("tap backToMenuBtn") + X("wait 8") + X("show");
		Assert.DoesNotContain("openChestMenu/", screen);
		Assert.Contains("resultMenu/distanceText", screen);
	}

	// J29: the daily level (ParseSeed's row, opened from the base as J13 does) played to its end: the mission's 2 fish and the
	// run's coins counted up on its result and added to the player's data; OK goes back to the base.
	[Fact]
	public void J29DailyLevelResultCountsUpFishAndCoinsThenOkGoesToBase()
	{
		var db = Base(5);	// the button shows from level 5
		X("tap bLevel");
		int fish = db.player.GetFish(), coins = db.player.GetCoins();
		X("tap bPlay");
		var rm = GameManager.Instance().dailyLevelResultMenu;
		KillUntil(() => rm.gameObject.activeSelf);
		var screen = X("wait 4") + X("show");
		int run = ScoreManager.Instance().GetTotalCoins();
		Assert.True(run > 0);
		// The daily level's mission pays 2 fish.
		Assert.Contains($"dailyLevelResultMenu/tFish \"{fish + 2}\"", screen);
		Assert.Contains($"dailyLevelResultMenu/tCoins \"{coins + run}\"", screen);
		Assert.Equal(new[] { fish + 2, coins + run }, new[] { db.player.GetFish(), db.player.GetCoins() });
		Assert.DoesNotContain("MessageBox/noBtn", X("tap bBuy") + X("tap noBtn") + X("show"));	// the reward's buy prompt declined, nothing pressed behind it
		X("tap bOK");
		X("wait 4");
		Assert.False(rm.gameObject.activeSelf);
		Assert.False(GameManager.Instance().isInGamePlay);
		Assert.True(MenuSystem.Instance().readyMenu.gameObject.activeInHierarchy);
	}
}
