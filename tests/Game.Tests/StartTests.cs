// Test of the start: the scenes built in code show the title; its start button leads to the tutorial (first run) or the base,
// with no error; a second run starts from the save the first one wrote.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StartTests
{
	[Fact]
	public void TitleThenTutorialOrBaseThenSecondRunFromSave()
	{
		// A new folder, so the first start is a new player's.
		var dir = Path.Combine(Path.GetTempPath(), "nk-start-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		Engine.Reset();
		Scenes.Start();
		var title = Player.Execute("show");
		Assert.Contains("MenuSystem/titleMenu/gameStartBtn [button]", title);
		var after = Player.Execute("tap gameStartBtn") + Player.Execute("show");
		Assert.DoesNotContain("titleMenu/gameStartBtn", after);
		Assert.True(TutorialManager.Instance().InTutorial() || MenuSystem.Instance().readyMenu.gameObject.activeInHierarchy);
		Assert.DoesNotContain("ERROR", title + after);
		// The first start has already written the save file.
		Assert.True(File.Exists(Path.Combine(dir, "naughtykitties2.dat")));

		var p = (PlayerData)Database.Instance().player.Decode();
		p.coins = 4321;
		// The player is kept encoded, so it is encoded back before Save.
		Database.Instance().player = p.Encode();
		Database.Instance().Save();
		Engine.Reset();
		Scenes.Start();
		Assert.Contains("MenuSystem/titleMenu/gameStartBtn [button]", Player.Execute("show"));
		Assert.Equal(4321, ((PlayerData)Database.Instance().player.Decode()).coins);
	}
}
