// J78-J82: developer tools driven through the start's scene and the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class DeveloperToolsTests
{
	static string dir;

	// A returning player (tutorials done) on the base after the title's start button; returns the screen.
	static string Base(string umeng = "{}")
	{
		dir = Path.Combine(Path.GetTempPath(), "nk-tools-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "umeng.json"), umeng);
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		var s = Player.Execute("tap gameStartBtn");
		if (MenuSystem.Instance().dailyRewardPanel.gameObject.activeInHierarchy) s += Player.Execute("tap dailyRewardPanel/okBtn");
		return s + Player.Execute("show");
	}

	static PlayerData P { get { return Database.Instance().player; } }

	[Fact]
	public void J78_CheatButtonAndStaminaKeys()
	{
		Assert.Contains("readyMenu/cheatBtn [button]", Base());
		int fish = P.GetFish(), stamina = P.GetStamina(), level = P.GetLevel();
		bool debug = DebugMgr.IsOn;
		var s = Player.Execute("tap readyMenu/cheatBtn") + Player.Execute("key K") + Player.Execute("show");
		Assert.True(P.GetFish() >= fish + 1000 && P.GetLevel() > level);	// 10000 exp: level-up fish too
		Assert.Equal(stamina + 101, P.GetStamina());
		Assert.Contains("infoMenu/textFish \"" + (fish + 1000) + "\"", s);
		Assert.NotEqual(debug, DebugMgr.IsOn);
		Player.Execute("key L");
		Assert.Equal(stamina + 100, P.GetStamina());
		DebugMgr.Switch();
	}

	[Fact]
	public void J78_StoryMapCheatButtonClearsTheFirstChapter()
	{
		Base();
		Assert.Contains("StoryModeMenu(Clone)/cheatBtns0 [button]", Player.Execute("tap storyModeBtn") + Player.Execute("show"));
		Player.Execute("tap cheatBtns0");
		var em = EnemyManager.Instance();
		Assert.All(Enumerable.Range(0, 9), i => Assert.True(em.GetStoryLevelFinished(i)));
		Assert.False(em.GetStoryLevelFinished(9));
	}

	[Fact]
	public void J79_MapSelectScrollsToALevelAndSelectsIt()
	{
		Base();
		var map = Wiring.Add<MapSelect>(new GameObject("MapSelect"));	// the admin scene's map at the origin, in front, its levels 150 apart in the scrolled target
		map.transform.position = new Vector3(0, 0, -20);
		Camera.main.transform.position = new Vector3(0, 0, -100);
		((BoxCollider)map.collider).size = new Vector3(2000, 400, 1);
		map.direction = ScrollingDirection.Horizontal;
		UnityEngine.Object.DestroyImmediate(map.mapLevels[0].gameObject);
		for (int i = 0; i < 4; i++) { var l = Wiring.Add<MapLevel>(Wiring.Child(map.target, "level" + i)); l.transform.localPosition = new Vector3(150 * i, 0, 0); l.stageIndex = i; }
		map.Reset();	// the editor's gathering of the levels
		map.selectBtn.transform.localPosition = new Vector3(0, -300, -10);
		Player.Execute("wait 0.1");
		Player.Execute("drag level3 MapSelect");	// stage 3 opens at level 1 (stage 2 at 10)
		Player.Execute("tap selectBtn");
		Assert.Equal(3, map.curIndex);
		Assert.Equal(3, Database.Instance().GetCurStageIndex());
	}

	[Fact]
	public void J80_EnemyDamageTestWearsDownTheNearestEnemy()
	{
		Base();
		var et = EnemyManager.Instance().et;
		et.test = true;	// the tester's switches, set in the scene
		et.playerDPS = 50;
		Player.Execute("tap readyBtn");
		Player.Execute("tap playBtn");
		Player.Execute("key Q");
		Assert.Equal(2, Time.timeScale);
		Player.Execute("key E");	// J78's E, as the tester reads it
		Assert.Equal(1, Time.timeScale);
		Player.Execute("key Q");
		Player.Execute("key W");
		Assert.Equal(1, Time.timeScale);
		Enemy e = null;	// the first enemy in reach: the one the tester wears down
		for (int k = 0; k < 20 && e == null; k++, Player.Execute("wait 1"))
			e = Enumerable.Range(0, et.enemies.length).Select(i => et.enemies[i] as Enemy).FirstOrDefault(x => x && Vector3.Distance(et.player.transform.position, x.transform.position) <= 1200);
		float hp = e.HP;
		Player.Execute("wait 1");
		Assert.InRange(hp - e.HP, 45, 75);	// 50 a second, at the run's game speed
	}

	[Fact]
	public void J81_AutoPlayDragsCatsFromTheDoorsOntoTheSeats()
	{
		Base();
		InputManager.Instance().AIOn = true;	// the tester's switch, set in the scene
		Player.Execute("tap readyBtn");
		Player.Execute("tap playBtn");
		Player.Execute("wait 2");
		Assert.Contains(PlayerController.Instance().GetComponentsInChildren<EquipSlot>(), s => s.weapon != null && s.cat != null);
	}

	[Fact]
	public void J82_RedeemCodesGeneratedUploadedThenRedeemed()
	{
		Base("{\"CNSMSRedeem3.3.1\":\"1\"}");
		var cm = Wiring.Add<ConfigManager>(new GameObject("ConfigManager"));
		var s = Player.Execute("type 40") + Player.Execute("tap Add") + Player.Execute("tap Upload All") + Player.Execute("show");
		var code = cm.redeemRecords.Single().code;
		Assert.Contains("fish 40", s);
		Assert.Contains("\"Code\":\"" + code + "\"", File.ReadAllText(Path.Combine(dir, "parse.json")));
		UnityEngine.Object.Destroy(cm.gameObject);
		int fish = P.GetFish();
		foreach (var c in new[] { "tap fishBtn", "tap fishPanel/redeemBtn", "type " + code, "tap redeemPanel/redeemBtn" }) s = Player.Execute(c);
		Assert.Equal(fish + 40, P.GetFish());
		var ot = Wiring.Add<ConfigManagerOneTap>(new GameObject("ConfigManagerOneTap"));
		ot.coinsToEdit = "30"; ot.cookiesToEdit = "2";	// typed into its coins and cookies fields
		s = Player.Execute("wait 0.1") + Player.Execute("tap Add") + Player.Execute("tap Upload All") + Player.Execute("tap Online") + Player.Execute("show");
		Assert.Contains("coins 30", s);
		Assert.Contains("cookies 2", s);
		UnityEngine.Object.Destroy(ot.gameObject);
	}
}
