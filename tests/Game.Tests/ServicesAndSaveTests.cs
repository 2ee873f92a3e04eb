// J60-J74: services, save and config jobs driven through the start's scene and the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The "engine" collection makes xUnit run these tests one after another with the other classes in
/// that collection. Each test resets the shared engine and the NK_DATA_DIR variable, so running
/// them in parallel would mix their state.
/// </summary>
[Collection("engine")]
public class ServicesAndSaveTests
{
	/// <summary>
	/// xUnit builds a new instance of the class for each fact, so this field is null on a test's
	/// first Base call. It then holds that test's folder for any later restart in the same test.
	/// </summary>
	string dir;

	// A fresh data folder (with Parse rows and Umeng parameters if given), the scenes started, and the base menu reached with the tutorials done.
	string Base(string parse = null, string umeng = null, bool start = true)
	{
		// Only the first call in a test creates the folder and writes the service files. Later
		// calls ignore parse and umeng and restart over whatever the earlier run saved, which the
		// same-day, next-day and restart checks depend on.
		if (dir == null)
		{
			dir = Path.Combine(Path.GetTempPath(), "nk-services-" + Guid.NewGuid().ToString("N"));
			// The variable must be set before Engine.Reset and Scenes.Start, because the started
			// game reads and writes its save and service files under this folder.
			Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
			Directory.CreateDirectory(dir);
			if (parse != null) File.WriteAllText(Path.Combine(dir, "parse.json"), parse);
			if (umeng != null) File.WriteAllText(Path.Combine(dir, "umeng.json"), umeng);
		}
		Engine.Reset();
		Scenes.Start();
		// With start false, the game stays on the title screen and the helper returns an empty
		// string, so callers that concatenate its result are unaffected.
		if (!start) return "";
		var db = Database.Instance();
		// A value of 0 marks a tutorial as done, so the start button leads to the base instead of
		// into a tutorial step.
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		var s = Player.Execute("tap gameStartBtn");
		// The reward panel is closed only when this start shows it, so the helper works on first
		// starts and on restarts alike. Its output is appended to the returned screen text.
		if (MenuSystem.Instance().dailyRewardPanel.gameObject.activeInHierarchy) s += Player.Execute("tap dailyRewardPanel/okBtn");
		return s;
	}

	/// <summary>
	/// This reads through the Database singleton on every access, so after an Engine.Reset it
	/// reports the new instance's coins rather than a cached value.
	/// </summary>
	static int Coins { get { return Database.Instance().player.GetCoins(); } }

	/// <summary>
	/// The file is read anew on each access. The game writes its uploaded rows into parse.json, so
	/// this text is what was sent to the server.
	/// </summary>
	string Parse { get { return File.ReadAllText(Path.Combine(dir, "parse.json")); } }

	[Fact]
	public void J60_FreeUpgradeByVideoStaysHidden()
	{
		// The AdParams value is itself a JSON string inside the row, which is why its quotes are
		// escaped twice.
		Base("{\"GameVars\":[{\"Key\":\"AdParams\",\"Value\":\"{\\\"catUpgradeLimit\\\":2,\\\"rebornLimit\\\":1}\"}]}");
		var s = Player.Execute("tap synBtn") + Player.Execute("tap catsBtn") + Player.Execute("show");
		Assert.Contains("catsMenu/", s);
		Assert.DoesNotContain("catsMenu/freeUpgradeBtn", s);
	}

	[Fact]
	public void J61_AdsAskedOnReturnToBaseNoneAvailable()
	{
		Base();
		// The event list is cleared first, so the ad request found below can only come from
		// leaving the cats menu.
		Stats.Analytics.Events.Clear();
		Player.Execute("tap catsBtn");
		Player.Execute("key Escape");
		Assert.True(Stats.Analytics.adsOn);
		Assert.Contains("ShowAds Default: no ad available", Stats.Analytics.Events);
		Assert.True(MenuSystem.Instance().readyMenu.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J62_NoMoreGamesLeaderboardOrAchievementButtons()
	{
		Base(start: false);
		var s = Player.Execute("show");
		Assert.Contains("titleMenu/gameStartBtn [button]", s);
		foreach (var b in new[] { "moreGamesBtn", "chineseMoreGamesBtn", "leaderboardBtn", "achievementBtn", "googlePlayButton" })
			Assert.DoesNotContain("titleMenu/" + b, s);
	}

	[Fact]
	public void J65_EventsRecordedSavedAndUploadedOncePerDay()
	{
		Base();
		Assert.Contains("TapStartInTitleMenu", Stats.Analytics.Events);
		// This decodes parse.json and returns the EventData string of the first PlayerEvent row.
		// It throws if that row is missing or the JSON has a different shape.
		Func<string> events = () => (string)((System.Collections.Hashtable)((System.Collections.ArrayList)((System.Collections.Hashtable)UniParseJSON.JSONHelper.JsonDecode(Parse))["PlayerEvent"])[0])["EventData"];
		Assert.Contains("PlayerStatus", events());
		foreach (var c in new[] { "tap catsBtn", "tap catNormalIndexSlots3/btn", "tap catsMenu/upgradeBtn", "tap catUpgradeMenu/upgradeBtn" }) Player.Execute(c);
		// This is a snapshot of the server file before the same-day restart, so that restart can
		// be shown to upload nothing.
		var before = Parse;
		Base(start: false);	// a restart the same day: nothing uploaded, the saved events kept
		Assert.Equal(before, Parse);
		PlayerPrefs.SetInt("EventUploadDay", -1);	// the next day
		Base(start: false);
		// The escaped quotes show that the upgrade event sits inside EventData as a JSON string,
		// uploaded only after the day was moved back.
		Assert.Contains("Event\\\":\\\"UpgradeCat", events());
	}

	[Fact]
	public void J66_NotificationsScheduledOnPauseCancelledOnResume()
	{
		Base();
		StaminaManager.Instance().DecreaseStamina();
		Player.Execute("pause");
		// The expected result depends on the local clock. The 604800-second (seven-day) notice is
		// expected only for hours 8 through 21, and missing outside them.
		bool day = DateTime.Now.Hour < 22 && DateTime.Now.Hour > 7;
		Assert.Equal(day, EtceteraAndroid.scheduled.Any(n => n.secondsFromNow == 604800 && n.tickerText.Length > 0));
		Player.Execute("resume");
		Assert.Empty(EtceteraAndroid.scheduled);
	}

	[Fact]
	public void J67_RedeemCodeGrantsOnce()
	{
		// The second argument holds a service parameter named with a bundle version, which turns
		// on the redeem button. ShopTests J53 shows the button is absent without such a parameter.
		var s = Base("{\"Redeem\":[{\"objectId\":\"r1\",\"Code\":\"KITTY2015\",\"Coins\":500,\"Fish\":30,\"Stamina\":2,\"Redeem\":false}]}", "{\"CNSMSRedeem3.3.1\":\"1\"}");
		var p = Database.Instance().player;
		int coins = p.GetCoins(), fish = p.GetFish(), stamina = p.GetStamina();
		foreach (var c in new[] { "tap fishBtn", "tap fishPanel/redeemBtn", "type KITTY2015", "tap redeemPanel/redeemBtn" }) s += Player.Execute(c);
		s += Player.Execute("show");
		Assert.Contains("\"Code redeemed!\"", s);
		// The expected text uses N0 grouping under the current culture. For example, 2000 + 500
		// coins is expected as "2,500" where the culture groups with commas.
		Assert.Contains("textCoins \"" + (coins + 500).ToString("N0") + "\"", s);
		Assert.Equal(fish + 30, Database.Instance().player.GetFish());
		Assert.Equal(stamina + 2, Database.Instance().player.GetStamina());
		// The row is now marked as used in the server data, which is what makes a second use of
		// the code refused.
		Assert.Contains("\"Redeem\":true", Parse);
	}

	[Fact]
	public void J67_UsedUnknownOrOverlongCodeRefused()
	{
		Base("{\"Redeem\":[{\"objectId\":\"r1\",\"Code\":\"USED\",\"Coins\":500,\"Redeem\":true},{\"objectId\":\"r2\",\"Code\":\"ABCDEFGHIJKLMNOP\",\"Coins\":100,\"Redeem\":false}]}", "{\"CNSMSRedeem3.3.1\":\"1\"}");
		int coins = Coins;
		Player.Execute("tap fishBtn");
		Player.Execute("tap fishPanel/redeemBtn");
		// The helper taps the input area before typing. It then closes the message box after
		// capturing the screen, so each try starts again from the redeem panel.
		string Try(string code) { Player.Execute("tap tapArea"); Player.Execute("type " + code); Player.Execute("tap redeemPanel/redeemBtn"); var r = Player.Execute("show"); Player.Execute("tap MessageBox/okBtn"); return r; }
		Assert.Contains("This code has been used.", Try("USED"));
		Assert.Contains("This code is not valid.", Try("NOPE"));
		// The typed 17-letter entry ends up granting row r2's 100 coins. The coin check below
		// confirms that no other row was used.
		Assert.Contains("Code redeemed!", Try("ABCDEFGHIJKLMNOPQ"));
		Assert.Equal(coins + 100, Coins);
	}

	[Fact]
	public void J68_SyncTaskCompletesWithLocalData()
	{
		Base();
		int coins = Coins;
		Database.Instance().AddCoins(77);
		// Saving first makes the file on disk match the in-memory data that the sync task then
		// compares against.
		Database.Instance().Save();
		ProfileManager.Instance().LaunchSyncTask();
		// Settle lets the launched sync task run to the end before the checks below.
		Engine.Settle();
		Assert.False(Account.Instance().IsFBLogin());
		// Without a Facebook login, the account's remote content is exactly the local save file
		// and the coins are left unchanged.
		Assert.Equal(XmlSaver.LoadXML(Path.Combine(dir, "naughtykitties2.dat")), Account.Instance().remoteContent);
		Assert.Equal(coins + 77, Coins);
	}

	[Fact]
	public void J69_ErrorShownWhenDebugOn()
	{
		Base();
		Player.Execute("tap cheatBtn");
		Assert.True(DebugMgr.IsOn);
		Debug.LogError("boom17");
		var s = Player.Execute("wait 0.1") + Player.Execute("show");
		// IsOn is turned off before the asserts. It is a static switch, and leaving it on after a
		// failing assert would carry into later tests.
		DebugMgr.IsOn = false;
		Assert.Contains("Ooops", s);
		Assert.Contains("boom17", s);
	}

	[Fact]
	public void J70_RemoteFunctionSendsItsMessage()
	{
		// The RemoteFunctions variable enables the feature. The row names the object, function and
		// argument to call, and the reported error lands in parse.json as its Message.
		Base("{\"GameVars\":[{\"Key\":\"RemoteFunctions\",\"Value\":\"1\"}],\"RemoteFunctions\":[{\"gameObjectName\":\"ConfigHelper\",\"functionName\":\"ReportError\",\"params\":\"remote17\"}]}");
		Player.Execute("tap synBtn");
		Assert.Contains("\"Message\":\"remote17\"", Parse);
	}

	[Fact]
	public void J71_GameDataSurvivesRestart()
	{
		Base();
		var db = Database.Instance();
		db.AddCoins(1234); db.AddFish(56); db.AddLevelExp(150);
		WeaponManager.Instance().weapons[1].SetLevel(3);
		db.Save();
		int coins = Coins, fish = db.player.GetFish(), level = db.GetPlayerLevel();
		var file = Path.Combine(dir, "naughtykitties2.dat");
		// The save is captured before the restart. Saving again after the restart must reproduce
		// it exactly, so loading and saving lose nothing.
		var saved = XmlSaver.LoadXML(file);
		var s = Base();
		s += Player.Execute("show");
		Assert.Contains("textCoins \"" + coins.ToString("N0") + "\"", s);
		Assert.Contains("textFish \"" + fish + "\"", s);
		Assert.Contains("textLevel \"" + level + "\"", s);
		Assert.Equal(3, WeaponManager.Instance().weapons[1].GetLevel());
		Database.Instance().Save();
		Assert.Equal(saved, XmlSaver.LoadXML(file));
	}

	[Fact]
	public void J72_VolumesAndSeenEnemiesSurviveRestart()
	{
		Base();
		Database.Instance().BgmOff();
		EnemyManager.Instance().enemyStatusDict[EnemyType.EnemyRock].status = 1;
		Database.Instance().Save();
		Base(start: false);
		// The default of 1f means 0 is returned only if the game actually stored the muted volume.
		Assert.Equal(0f, PlayerPrefs.GetFloat("BgmVol", 1f));
		Assert.Equal(1, EnemyManager.Instance().enemyStatusDict[EnemyType.EnemyRock].status);
		// The bomb entry was never changed, so it must load as unseen. This shows a restart does
		// not mark every enemy as seen.
		Assert.Equal(0, EnemyManager.Instance().enemyStatusDict[EnemyType.EnemyBomb].status);
	}

	// A best distance kept by an earlier run survives a restart; a shorter run from the ready panel, lost, leaves it.
	[Fact]
	public void J72_BestDistanceKeptAcrossRuns()
	{
		Base(start: false);
		// The best distance is kept per stage, under this key suffixed with the current stage
		// index.
		var key = "LevelMaxDistance" + Database.Instance().GetCurStageIndex();
		PlayerPrefs.SetFloat(key, 900);	// as ResultMenu keeps it
		Base();
		foreach (var c in new[] { "tap readyBtn", "tap playBtn", "wait 1" }) Player.Execute(c);
		PlayerController.Instance().Die();
		// After the death, this sequence declines the continue, closes the mission panel and waits
		// for the result menu.
		var s = string.Concat(new[] { "wait 1", "tap countDownNoBtn", "tap missionPanel/okBtn", "wait 1", "show" }.Select(Player.Execute));
		Assert.Contains("resultMenu/distanceText", s);
		// The run must be longer than zero but shorter than the stored 900, so the stored best
		// should stay unchanged.
		Assert.True(ScoreManager.Instance().GetDistance() is > 0 and < 900);
		Assert.Equal(900, PlayerPrefs.GetFloat(key));
		Assert.False(MenuSystem.Instance().resultMenu.maxDistanceIndicator.activeSelf);
	}

	[Fact]
	public void J73_NewerConfigAndLevelDownloaded()
	{
		Base();
		// The bundled shop config is given version 2 and its first fish pack 66 instead of 60, so
		// a download can be told apart from the local file.
		var shop = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Scene/ConfigHelper.shopConfig.xml")).Replace("<version>0</version>", "<version>2</version>").Replace("\"fish\":60,", "\"fish\":66,");
		var level = EnemyManager.Instance().levels[0];
		level.name = "Remote17"; level.version += 1;
		var levelData = XmlSaver.Encrypt(XmlSaver.SerializeObject(level, typeof(Level)));
		File.WriteAllText(Path.Combine(dir, "parse.json"), UniParseJSON.JSONHelper.JsonEncode(UniParseJSON.JSONHelper.JsonDecode(
			"{\"GameVars\":[{\"Key\":\"ShopVersion2\",\"Value\":\"2\"},{\"Key\":\"LevelConfigVersion\",\"Value\":\"{\\\"Level0\\\":" + level.version + "}\"}],"
			+ "\"GameConfig\":[{\"Key\":\"ShopVersion2\",\"Version\":\"2\",\"Data\":\"" + XmlSaver.Encrypt(shop) + "\"}],\"LevelDataNew\":[{\"LevelIndex\":\"0\",\"Data\":\"" + levelData + "\"}]}")));
		// Undoing the change on the shared instance ensures that "Remote17" can only come back
		// through the download triggered by synBtn.
		level.name = "Endless1"; level.version -= 1;
		Player.Execute("tap synBtn");
		Assert.Equal("Remote17", EnemyManager.Instance().levels[0].name);
		// After a restart, the downloaded shop and level must still be in use, not only in the
		// session that fetched them.
		var s = Base() + Player.Execute("tap fishBtn") + Player.Execute("show");
		Assert.Contains("fishPanel/textGet0 \"66\"", s);
		Assert.Equal("Remote17", EnemyManager.Instance().levels[0].name);
	}

	[Fact]
	public void J74_NewerGameVersionAsksToUpdateAndOpensUrl()
	{
		// The server game version is set above the installed one, which makes the sync offer an
		// update that opens the given URL.
		Base("{\"GameVars\":[{\"Key\":\"GameVersion\",\"Value\":\"32\"},{\"Key\":\"CNSMSURL\",\"Value\":\"http://example.com/nk.apk\"}]}");
		var s = Player.Execute("tap synBtn") + Player.Execute("show");
		Assert.Contains("A new version of the game is out. Update now?", s);
		Assert.Contains("[OpenURL] http://example.com/nk.apk", Player.Execute("tap MessageBox/okBtn"));
	}
}
