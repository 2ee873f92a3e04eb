// J1-J5: title, info bar, base hub, options, dialogs and the back key, driven through the start's scene and the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test here resets the shared engine and data folder, so the "engine" collection keeps them
/// from running in parallel with other such classes.
/// </summary>
[Collection("engine")]
public class TitleAndBaseTests
{
	// A new player's start in a fresh data folder; the given tutorials (Database.tutorials indexes) count as done.
	static string Start(params int[] done)
	{
		// A new folder on each call makes the game start with a new profile.
		var dir = Path.Combine(Path.GetTempPath(), "nk-base-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		Engine.Reset();
		Scenes.Start();
		// The done marks are set after Scenes.Start, because the start loads the profile that
		// creates the tutorials array. A later reset replaces them again.
		foreach (int i in done) Database.Instance().tutorials[i] = 0;
		// The folder is returned so tests can write service files into it before a restart.
		return dir;
	}

	static string Run(params string[] commands) { return string.Concat(commands.Select(Player.Execute)); }

	[Fact]
	public void J1_TitleWithoutTheTutorialLeadsToTheBase()
	{
		Start();
		var title = Run("show");
		Assert.Equal("Logo_en(Clone)", MenuSystem.Instance().titleMenu.logo.name);
		Assert.DoesNotContain("moreGamesBtn", title);
		var screen = Run("tap optionBtn", "tap tutorialBtn", "tap optionMenu/backBtn", "tap gameStartBtn", "show");
		// Turning off the tutorial in the options leaves tutorials[0] at 0, which is the value for
		// done.
		Assert.Equal(0, Database.Instance().tutorials[0]);
		// A new profile starts with 2000 coins, shown with group separators.
		Assert.Contains("infoMenu/textCoins \"2,000\"", screen);
		Assert.Contains("readyMenu/readyBtn [button]", screen);
		Assert.DoesNotContain("titleMenu/gameStartBtn", screen);
		Assert.DoesNotContain("ERROR", title + screen);
	}

	[Fact]
	public void J2_InfoBarShowsThePlayerAndItsButtonsOpenTheShops()
	{
		// Marking tutorials 0, 6 and 8 as done lets the base open without any tutorial step in the
		// way.
		Start(0, 6, 8);
		var bar = Run("tap gameStartBtn", "tap dailyRewardPanel/okBtn", "key L", "show");
		var p = Database.Instance().player;
		Assert.Contains("infoMenu/textFish \"" + p.GetFish() + "\"", bar);
		Assert.Contains("infoMenu/textLevel \"1\"", bar);
		// A new profile is level 1 with 0 of 100 points.
		Assert.Contains("infoMenu/textPoint \"0/100\"", bar);
		Assert.Contains("infoMenu/tStamina \"4\"", bar);
		Assert.Matches("infoMenu/tRemains \"\\d\\d:\\d\\d\"", bar);
		Assert.Contains("coinPanel/textGet0", Run("tap coinsBtn", "show"));
		Assert.Contains("fishPanel/textPay0", Run("key Escape", "tap fishBtn", "show"));
		var stamina = Run("key Escape", "tap staminaBtn", "show");
		Assert.Contains("staminaPanel/textGet0", stamina);
		Assert.DoesNotContain("fishPanel", stamina);
	}

	[Fact]
	public void J2_DiscountFromTheServerAfterTheAccountSyncShowsItsTimer()
	{
		var dir = Start();
		// The server discount lasts 3600 seconds. Since a little of that passes before the screen
		// is read, the timer is expected as "00:5x:xx".
		File.WriteAllText(Path.Combine(dir, "parse.json"), "{\"Discount\":[{\"startTime\":\"" + DateTime.UtcNow.ToString("o") + "\",\"during\":3600,\"productCategory\":\"specialPackage\"}]}");
		Engine.Reset();
		Scenes.Start();
		// The marks are set again after the restart, because the restart reloaded the profile and
		// discarded the earlier ones.
		foreach (int i in new[] { 0, 6, 8 }) Database.Instance().tutorials[i] = 0;
		Assert.Matches("infoMenu/tDiscountRemains \"00:5\\d:\\d\\d\"", Run("tap gameStartBtn", "show"));
	}

	[Fact]
	public void J3_BaseHubReachesItsMenusAndLockedButtonsTellHowToUnlock()
	{
		Start(0, 6, 8);
		var hub = Run("tap gameStartBtn", "tap dailyRewardPanel/okBtn", "show");
		Assert.False(TutorialManager.Instance().InTutorial());
		// Reaching the base records today's day of the month under MoodDay.
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("MoodDay"));
		Assert.Equal(WeaponManager.Instance().CheckNew(), MenuSystem.Instance().readyMenu.sNewCat.activeSelf);
		Assert.Contains("readyMenu/catsEmptyBtn [button]", hub);
		Assert.Contains("textDescription \"Clear 1 more missions to unlock.\"", Run("tap catsEmptyBtn", "show"));
		Assert.Contains("optionMenu/resetBtn", Run("tap MessageBox/okBtn", "tap readyMenu/optionBtn", "show"));
		Assert.Contains("bagPanel/backBtn", Run("key Escape", "tap bagBtn", "show"));
		// The first Escape closes the bag panel and the second returns to the title.
		var title = Run("key Escape", "key Escape", "show");
		Assert.Contains("titleMenu/gameStartBtn [button]", title);
		Assert.DoesNotContain("readyMenu/readyBtn", title);
	}

	[Fact]
	public void J4_OptionsKeepMusicOffSwitchTheLogoAndResetTheSave()
	{
		Start();
		Run("tap optionBtn", "tap bgmBtn");
		// The default of -1 means 0 is returned only if turning the music off actually stored a
		// volume of 0.
		Assert.Equal(0f, PlayerPrefs.GetFloat("BgmVol", -1));
		Engine.Reset();
		Scenes.Start();
		// The restart reads the stored volume, and the options menu shows music as off.
		Assert.Equal(0f, AudioManager.Instance().bgmVol);
		Run("tap optionBtn");
		Assert.False(MenuSystem.Instance().optionMenu.bgmBtn.on);

		MenuSystem.Instance().optionMenu.languagePanel.SwitchJapanese();	// the game hides the language button; its panel's handler
		Assert.Equal("Logo_jp(Clone)", MenuSystem.Instance().titleMenu.logo.name);

		var data = ProfileManager.Instance().GetGameData();
		string device = data.deviceId;
		Database.Instance().AddCoins(500);
		var reset = Run("tap resetBtn", "tap yesBtn", "show");
		Assert.Contains("\"Your data has been reset.\"", reset);
		// The reset brings the coins back to a new profile's 2000 and the music volume back to
		// 0.3, but keeps the device ID.
		Assert.Equal(2000, Database.Instance().player.GetCoins());
		Assert.Equal(device, ProfileManager.Instance().GetGameData().deviceId);
		Assert.Equal(0.3f, AudioManager.Instance().bgmVol);
		Assert.DoesNotContain("optionMenu/", Run("tap MessageBox/okBtn", "show"));
	}

	[Fact]
	public void J5_DialogsQueueAndBlockTheScreenAndTheBackKeyClosesOrAsksToQuit()
	{
		Start();
		var mm = MessageManager.Instance();
		int answered = 0;
		// The yes action stores 1 and the no action stores 2, so the value of answered shows which
		// button ran.
		mm.AddYNMessage("First", "one", new CallableAction(() => answered = 1), new CallableAction(() => answered = 2));
		mm.AddMessage("Second", "two");
		// While a dialog is up, the options tap is blocked and the options menu stays closed.
		var first = Run("tap optionBtn", "show");
		Assert.Contains("MessageBox/textTitle \"First\"", first);
		Assert.DoesNotContain("optionMenu/", first);
		Assert.Contains("MessageBox/textTitle \"Second\"", Run("tap noBtn", "show"));
		// Tapping no ran the second action, and the queued second message took its place.
		Assert.Equal(2, answered);
		Assert.DoesNotContain("MessageBox/", Run("tap MessageBox/okBtn", "show"));

		Assert.Contains("optionMenu/bgmBtn", Run("tap optionBtn", "show"));
		Assert.DoesNotContain("optionMenu/", Run("key Escape", "show"));
		// With no menu open on the title, Escape asks whether to quit. The quit is requested only
		// after yes is tapped.
		Assert.Contains("\"Quit the game?\"", Run("key Escape", "show"));
		Assert.False(Engine.QuitRequested);
		Run("tap yesBtn");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J5_FloatingTooltipNamesTheRewardItemThenGoesAway()
	{
		Start(0, 6, 8);
		var tip = Run("tap gameStartBtn", "tap dailyRewardPanel/okBtn", "tap storyModeBtn", "tap levelPoints0", "tap rewardItemSlots0/btn", "show");
		Assert.Contains("floatingPanel/text \"Small Food", tip);
		// The tooltip closes on its own within 3.5 seconds.
		Assert.DoesNotContain("floatingPanel/", Run("wait 3.5", "show"));
	}

	// A new profile's base tutorials, each step a tap on what it brings in front of the camera's blocker: the present, then the first story level.
	[Fact]
	public void NewProfileGetsThroughTheBaseTutorialsByTappingWhatTheyHighlight()
	{
		Start(0);
		Run("tap gameStartBtn");
		var tm = TutorialManager.Instance();
		Assert.True(tm.InTutorial(TutorialStage.GetGift));
		Assert.DoesNotContain("optionMenu/", Run("tap readyMenu/optionBtn", "show"));	// the blocker takes other taps
		Run("tap presentBtn", "tap presentButtons0", "tap MessageBox/okBtn", "tap presentMenu/backBtn");
		Assert.True(tm.InTutorial(TutorialStage.Departure));
		var run = Run("tap storyModeBtn", "tap levelPoints0", "tap startGameBtn", "show");
		// Starting the first story level marks the Departure tutorial as done and ends the
		// tutorial.
		Assert.Equal(0, Database.Instance().tutorials[(int)TutorialStage.Departure]);
		Assert.False(tm.InTutorial());
		Assert.DoesNotContain("blocker", run);
		Assert.True(GameManager.Instance().isInGamePlay);
	}
}
