using System;
using System.IO;
using UnityEngine;
using Xunit;

// J71 save and load through the start's scene: a damaged save file starts a new profile (the round trip is in ServicesAndSaveTests).
[Collection("engine")]
public class SaveTests
{
	[Fact]
	public void DamagedSaveStartsANewProfile()
	{
		string dir = Path.Combine(Path.GetTempPath(), "nk-save-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		Engine.Reset();
		Scenes.Start();
		int coins = Database.Instance().player.GetCoins();
		Database.Instance().AddCoins(555);
		Database.Instance().Save();
		string file = Path.Combine(dir, "naughtykitties2.dat");
		// Cutting the file to its first 100 characters damages it.
		File.WriteAllText(file, File.ReadAllText(file).Substring(0, 100));
		Engine.Reset();
		Scenes.Start();
		// The new profile has the starting coins, without the 555.
		Assert.Equal(coins, Database.Instance().player.GetCoins());
	}
}
