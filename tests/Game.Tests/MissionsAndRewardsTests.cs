// J46–J52 (missions and the main mission chain, daily missions, daily reward, presents, update bonus, stamina, stage
// selectors), each driven as a player drives it: the start's scenes and Player.Execute.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MissionsAndRewardsTests
{
	// A returning player (tutorials done; edit changes the loaded data) on the base after the title's start button; returns the screen.
	static string Base(Action<Database> edit = null)
	{
		// A fresh data folder for each test, set before the reset and start, so no earlier test's
		// save is loaded. Again() keeps this folder.
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-missions-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		// Every tutorial stage set to 0, which these tests take as done, so no tutorial comes up
		// between the taps.
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		// The edit runs after the tutorials are set and before the start button, so the base reads
		// the edited data.
		edit?.Invoke(db);
		return Player.Execute("tap gameStartBtn") + Player.Execute("show");
	}

	// Back to the title and again to the base, in the same run.
	static string Reenter() { return Taps("readyMenu/backBtn", "gameStartBtn"); }

	// The next run on the same data folder.
	static string Again()
	{
		Engine.Reset();
		Scenes.Start();
		return Player.Execute("tap gameStartBtn") + Player.Execute("show");
	}

	/// <summary>
	/// Decoded again on every read, so compare against a value copied into a local before the step.
	/// </summary>
	static PlayerData P { get { return Database.Instance().player.Decode(); } }

	// The last reward as if given d days earlier (d < 0: a clock set back), saved.
	static void RewardDaysAgo(int d)
	{
		var dm = DailyRewardManager.Instance();
		// Both times move by the same amount. RewardDaysAgo(1) puts the last reward a day back, so
		// Day 2 is due; RewardDaysAgo(-1) puts it a day ahead.
		dm.previousRewardTime = dm.previousRewardTime.AddDays(-d);
		dm.mostRecentRewardGivenTime = dm.mostRecentRewardGivenTime.AddDays(-d);
		// Saved so that a later run on the same folder sees the shifted times too.
		Database.Instance().Save();
	}

	static string Taps(params string[] names)
	{
		var s = "";
		foreach (var n in names) s += Player.Execute("tap " + n);
		return s + Player.Execute("show");
	}

	// J46: a run's kills clear the main mission and pay its reward; the mission panel of the result advances the chain (SetNextMission), which is saved and read by the base's unlock tips.
	[Fact]
	public void J46_MainMissionClearedByARunThenTheChainAdvances()
	{
		Base(db => db.tutorials[3] = 1);	// ships still locked
		Assert.Contains("Clear 4 more missions", Taps("dailyRewardPanel/okBtn", "readyMenu/shipsEmptyBtn"));
		Taps("MessageBox/okBtn", "readyBtn", "playBtn");
		Player.Execute("drag weaponSlots0 equipSlots0");	// a cat seated: its shots kill, then the enemies sink the ship
		var mm = MissionManager.Instance();
		var first = mm.GetCurMission();
		Assert.Equal("M1", first.mid);
		int fish = P.fish;
		// Waits at most 200 s and stops as soon as the continue menu shows.
		for (int i = 0; i < 200 && !MenuSystem.Instance().countDownMenu.gameObject.activeInHierarchy; i++) Player.Execute("wait 1");
		Player.Execute("wait 1");
		Taps("countDownNoBtn");
		Player.Execute("wait 4");
		Assert.True(first.IsClear());
		// Clearing M1 pays 2 fish.
		Assert.Equal(fish + 2, P.fish);
		Assert.Equal(1, mm.curMissionIndex);
		Assert.Equal("M2", mm.GetCurMission().mid);
		Again();
		// The chain's index is kept by the next run, so SetNextMission saved it.
		Assert.Equal(1, MissionManager.Instance().curMissionIndex);
		// One mission cleared turns "4 more" into "3 more".
		Assert.Contains("Clear 3 more missions", Taps("readyMenu/shipsEmptyBtn"));
	}

	[Fact]
	public void J47_DailyMissionsCountOpenAChestAndResetOnANewDay()
	{
		Base();
		var s = Taps("dailyRewardPanel/okBtn", "readyMenu/catsBtn", "catsMenu/upgradeBtn", "catUpgradeMenu/upgradeBtn", "catUpgradeMenu/backBtn", "catsMenu/backBtn",
			"readyMenu/shipSelectBoard/upgradeBtn", "shipUpgradeMenu/upgradeBtn", "shipUpgradeMenu/backBtn", "dailyMissionBtn");
		// The cat upgrade and the ship upgrade make 20 action points.
		Assert.Contains("dailyMissionPanel/aPoint \"20\"", s);
		Assert.DoesNotContain("fishPanel/", Taps("chests1/chestBtn", "chests2/chestBtn"));	// locked: the info bar behind the panel takes no tap
		Assert.Contains("MessageBox/textDescription \"你获得了", Taps("chests0/chestBtn"));
		var chest = DailyMissionManager.Instance().dailyMissionRewardConfig.configData[0];
		Assert.True(chest.IsClear());

		// The same day in a new run keeps the points and the opened chest.
		Again();
		Assert.Contains("dailyMissionPanel/aPoint \"20\"", Taps("dailyMissionBtn"));
		Assert.True(chest.IsClear());
		var yesterday = DateTime.Now.AddDays(-1);
		// The last day in the prefs is set to yesterday, month,day and year apart. Reopening the
		// panel then starts a new day, with 0 points and the chest closed.
		PlayerPrefs.SetString("LD", yesterday.ToString("MM,dd"));
		PlayerPrefs.SetString("LY", yesterday.Year.ToString());
		Assert.Contains("dailyMissionPanel/aPoint \"0\"", Taps("dailyMissionPanel/backBtn", "dailyMissionBtn"));
		Assert.False(chest.IsClear());
	}

	[Fact]
	public void J48_DailyRewardStreakClockBackAndReset()
	{
		var s = Base();
		Assert.Contains("dailyRewardPanel/tLogonDay \"Day 1\"", s);
		int coins = P.coins, fish = P.fish;
		Assert.DoesNotContain("dailyRewardPanel", Taps("dailyRewardPanel/okBtn"));
		// On the same day the next run offers no reward, and the coins stay as they were.
		Assert.DoesNotContain("dailyRewardPanel", Again());
		Assert.Equal(coins, P.coins);

		RewardDaysAgo(1);
		Assert.Contains("tLogonDay \"Day 2\"", Reenter());
		// Day 2 pays 3 fish.
		Assert.Equal(fish + 3, P.fish);

		Player.Execute("tap dailyRewardPanel/okBtn");
		// A clock set a day back gives neither a panel nor fish.
		RewardDaysAgo(-1);
		Assert.DoesNotContain("dailyRewardPanel", Reenter());
		Assert.Equal(fish + 3, P.fish);

		// Three days away breaks the streak: Day 1 comes again and adds its 500 coins.
		RewardDaysAgo(3);
		Assert.Contains("tLogonDay \"Day 1\"", Reenter());
		Assert.Equal(coins + 500, P.coins);
	}

	[Fact]
	public void J49_TheFreePresentIsKeptAPaidPackIsLeftUnpaid()
	{
		Base();
		Assert.Contains("MessageBox/textDescription \"您获得了以下物品：\\nCannon x5, Shield x5\"", Taps("dailyRewardPanel/okBtn", "presentBtn", "presentButtons0"));
		int fish = P.fish, deals = PaySDK.Requests.Count;
		Taps("MessageBox/okBtn", "presentButtons1");
		// The paid pack only records a request that stays unpaid. No fish are added and the
		// present is not marked as got.
		Assert.Equal("新手大礼包 6 False", PaySDK.Requests[deals].productName + " " + PaySDK.Requests[deals].price + " " + PaySDK.Requests[deals].paid);
		Assert.Equal(fish, P.fish);
		Assert.False(PresentManager.Instance().GetPresentGot(1));

		Again();
		var s = Taps("presentBtn");
		Assert.DoesNotContain("presentBlocks0/presentButtons0 ", s);
		Assert.Contains("presentBlocks1/presentButtons1 ", s);
		Assert.Contains("readyMenu/presentBtnNum/numText \"5\"", s);
	}

	[Fact]
	public void J50_UpdateBonusIsGivenOnce()
	{
		// playTimes set to 1 before the start button, which brings up the update bonus.
		var s = Base(db => { var p = db.player.Decode(); p.playTimes = 1; db.player = p.Encode(); });
		Assert.Contains("You get 10 fish and 5 cookies", s);
		int fish = P.fish;
		Player.Execute("tap MessageBox/okBtn");
		Assert.Equal(fish + 10, P.fish);
		// A second run shows no bonus and adds no fish: it is given only once.
		Assert.DoesNotContain("Thanks for updating", Again());
		Assert.Equal(fish + 10, P.fish);
	}

	[Fact]
	public void J51_StaminaSpentPerRunIsRechargedOnItsTimer()
	{
		Base();
		Taps("dailyRewardPanel/okBtn", "storyModeBtn", "levelPoints0", "startGameBtn");
		// One story run spends one stamina, 5 down to 4.
		Assert.Equal(4, Database.Instance().player.GetStamina());
		Assert.Contains("infoMenu/tStamina \"4\"", Again());
		var next = P.nextRechargeTime;
		Assert.InRange((next - DateTime.Now).TotalSeconds, 1, 600);

		// A recharge time a second in the past makes the next frame add one stamina and set the
		// next time about 600 s ahead.
		Database.Instance().player.nextRechargeTime = DateTime.Now.AddSeconds(-1);
		Assert.Contains("infoMenu/tStamina \"5\"", Player.Execute("wait 0.1") + Player.Execute("show"));
		Assert.InRange((P.nextRechargeTime - DateTime.Now).TotalSeconds, 590, 600);	// the next one an interval later
	}

	// J47: a run's actions count up the day's missions as they happen (a continue bought with fish, the endless run finished; the
	// ship's skills the continue re-opens count as items used), saved; the base's panel shows their action points.
	[Fact]
	public void J47_ARunsActionsCountUpDailyMissionsShownOnThePanel()
	{
		EndlessRunTests.StartRun();
		var d = DailyMissionManager.Instance().missionList;
		PlayerController.Instance().Die();
		Player.Execute("wait 1");
		Player.Execute("tap countDownYesBtn");
		// The continue bought with fish clears mission 7 at once. Mission 0 waits for the run's
		// end.
		Assert.True(d[7].IsClear() && !d[0].IsClear());
		PlayerController.Instance().Die();
		Player.Execute("wait 1");
		Player.Execute("tap countDownNoBtn");
		Assert.True(d[0].IsClear());
		Again();
		// Both missions together make 30 points.
		Assert.Contains("dailyMissionPanel/aPoint \"30\"", Taps("dailyMissionBtn"));
		Assert.True(MenuSystem.Instance().readyMenu.dailyMissionPanel.missionItems[7].finishFlag.activeSelf);
	}
}
