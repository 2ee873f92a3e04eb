// J17–J19, J26: every cat type fights in a run, the tap bomb, the difficulty bar (the combo ship: EndlessRunTests J17).
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CatTypesTests
{
	/// <summary>
	/// Returns "" when the log has no "Exception:", else at most 600 characters from the first one.
	/// </summary>
	internal static string Exceptions()
	{
		var log = File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt"));
		int i = log.IndexOf("Exception:");
		return i < 0 ? "" : log.Substring(i, Math.Min(600, log.Length - i));
	}

	static EquipSlot Seat(int i) { return (EquipSlot)GameObject.Find("equipSlots" + i).GetComponent(typeof(EquipSlot)); }

	// Each cat type seated from a door: the fighters hurt the enemies, the repairers mend the ship, the nurse keeps a seated cat's energy up.
	[Fact]
	public void J19_EachCatTypeSeatedFightsOrHeals()
	{
		foreach (WeaponType t in Enum.GetValues(typeof(WeaponType)))
		{
			if (t == WeaponType.Kitties || t == WeaponType.None) continue;
			bool nurse = t == WeaponType.Nurse, repair = t == WeaponType.RepairRobot || t == WeaponType.RepairCat;
			// The nurse also brings a MachineGun, so seat 0 holds a cat for it to tend.
			EndlessRunTests.StartRun(t, nurse ? WeaponType.MachineGun : t);
			var sm = ScoreManager.Instance(); var ship = PlayerController.Instance().ship; var doors = MenuSystem.Instance().inGameUI.weaponSlots;
			// A huge, half-full ship survives the run and leaves room for a repairer to raise its
			// HP.
			ship.maxHP = 1e5f; ship.HP = 5e4f;
			// Up to four rounds of drags, 3 s apart, until seat 0 holds a cat (and seat 1 too, for
			// the nurse).
			for (int k = 0; k < 4 && !(Seat(0).cat && (!nurse || Seat(1).cat)); k++, Player.Execute("wait 3"))
				for (int j = 0; j < 2; j++)
					if (!doors[j].drag.empty) Player.Execute("drag weaponSlots" + j + (nurse && doors[j].weapon.type == t ? " equipSlots1" : Seat(0).cat ? " buffButtons3" : " equipSlots0"));
			Assert.Equal(t, Seat(nurse ? 1 : 0).weapon.type);
			var cat = Seat(0).cat;
			float hp = ship.HP; int mends = 0;	// a repairer mends the ship again and again
			// hp is reset each second, so mends counts the seconds in which HP rose.
			for (int i = 0; i < 10 && !(repair ? mends > 1 : !nurse && sm.damage > 0); i++, hp = ship.HP) { Player.Execute("wait 1"); if (ship.HP > hp) mends++; }
			// Passes when the seated cat's energy is within 4 of its LifeTime.
			if (nurse) Assert.True(cat.GetEnergy() > cat.LifeTime - 4 && ((NurseCat)Seat(1).GetComponentInChildren(typeof(NurseCat))).targetCat == cat, cat.GetEnergy() + "/" + cat.LifeTime);
			else Assert.True(repair ? mends > 1 : sm.damage > 0, t + " did nothing");
			Assert.True(Exceptions() == "", t + ": " + Exceptions());
		}
	}

	// The second bomb carries a fuse: a tap on it defuses it (it bursts and is gone, its score counted).
	[Fact]
	public void J18_TappingATapBombDefusesIt()
	{
		EndlessRunTests.StartRun();
		var em = EnemyManager.Instance();
		// The bomb may take up to 5 s to appear.
		for (int i = 0; i < 10 && !em.GetEnemyList().Exists(e => e is EnemyTapBomb); i++) Player.Execute("wait 0.5");
		var bomb = em.GetEnemyList().Find(e => e is EnemyTapBomb);
		int score = ScoreManager.Instance().score;
		// The new name makes it the target of "tap tapped".
		bomb.name = "tapped";
		Player.Execute("tap tapped");
		Assert.False(bomb && bomb.ent.alive);
		Assert.True(ScoreManager.Instance().score > score);
	}

	// The difficulty bar in the ready menu's ship board: its knob follows a drag, and the level's difficulty with it.
	[Fact]
	public void J26_DraggingTheDifficultyBarSetsTheDifficulty()
	{
		// A fresh data folder, so no save from another test is read.
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-run-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		// Cleared so that no tutorial stands in front of the menus.
		Array.Clear(Database.Instance().tutorials);
		Player.Execute("tap gameStartBtn");
		if (MenuSystem.Instance().dailyRewardPanel.gameObject.activeInHierarchy) Player.Execute("tap dailyRewardPanel/okBtn");
		var bar = (DifficultyBar)GameObject.FindObjectOfType(typeof(DifficultyBar));
		Assert.Equal(0, Database.Instance().GetCurStage().difficulty);
		Player.Execute("drag difficultyBar/btn storyModeBtn");
		// The knob follows the drag to the height of storyModeBtn.
		Assert.Equal(GameObject.Find("storyModeBtn").transform.position.y, bar.btn.transform.position.y);
		Assert.InRange(Database.Instance().GetCurStage().difficulty, 0.1f, 4.9f);
		Assert.True(bar.bar.scale.y > 5);
	}
}
