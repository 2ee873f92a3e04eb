// J21, J22, J26: bosses, new enemy cards, buffs, subships, friend help and the HUD's extras in a run of the start's scene.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RunHudTests
{
	[Fact]
	public void J21_ABossSoundsTheAlertStopsTheShipAndItsDeathDropsAChestCountedInTheHud()
	{
		EndlessRunTests.StartRun();
		var em = EnemyManager.Instance(); var pc = PlayerController.Instance(); var sm = ScoreManager.Instance();
		// The field is cleared and the last sequence loaded directly, so its boss is the only
		// enemy.
		em.DestroyAllEnemies();	// the level's last sequence: its boss
		em.blockIndex = em.GetLevelSequences().Length - 1;
		em.LoadBlockSequence(em.blockIndex);
		Player.Execute("wait 2");
		var boss = em.GetEnemyList().Single(e => e.boss);
		Assert.Equal(1, em.alert.alertType);
		Assert.True(em.alert.gameObject.activeInHierarchy);
		// During a boss the ship stops and the distance stays frozen over the next 6 s.
		Assert.False(pc.running);
		float dist = sm.distance;
		Player.Execute("wait 6");
		Assert.Equal(dist, sm.distance);
		// One more than its HP kills the boss in a single hit.
		boss.Hurt(boss.HP + 1, HurtType.Explosion, WeaponType.None);
		Player.Execute("wait 2");
		Assert.Equal(1, ChestManager.Instance().GetLength());
		Assert.Contains("inGameUI/chestNumText \"x1\"", Player.Execute("show"));
		Assert.True(pc.running);
		Assert.True(sm.distance > dist);
	}

	[Fact]
	public void J21_ANewEnemyTypeShowsItsCardOnceThenNever()
	{
		EndlessRunTests.StartRun();
		var em = EnemyManager.Instance();
		var type = em.enemyDetailPanel.enemyType;
		Assert.Contains("enemyDetailBtn [button]", Player.Execute("show"));
		Player.Execute("tap enemyDetailBtn");
		Assert.Contains("EnemyDetailPanel/tName \"Bomb\"", Player.Execute("show"));
		// The card pauses the game until its back button is tapped.
		Assert.Equal(0, Time.timeScale);
		Player.Execute("tap EnemyDetailPanel/backBtn");
		Assert.True(Time.timeScale > 0);
		// Seen status is kept in the prefs under the type's name plus "_status".
		Assert.Equal(1, PlayerPrefs.GetInt(type + "_status"));
		em.GenerateEnemy(type, Vector3.zero, EnemyPath.Straight, true, 0, 1);	// the next of its type
		Assert.NotEqual(type, em.enemyDetailPanel.enemyType);
		// The status is read back on the next start, so the card does not show again.
		Engine.Reset();	// the next start: the card was seen
		Scenes.Start();
		Assert.Equal(1, EnemyManager.Instance().enemyStatusDict[type].status);
	}

	// Three cats of one type seated from the doors (the third from the door's next cat): their combo powers them up.
	static void Combo(WeaponType type)
	{
		EndlessRunTests.StartRun(type, type);
		var em = EnemyManager.Instance();
		// Set before the field is cleared, so no new enemy spawns afterwards.
		em.alive = false;	// no more enemies: none hits the ship or passes over a seat
		em.DestroyAllEnemies();
		Player.Execute("drag weaponSlots0 equipSlots0");
		Player.Execute("drag weaponSlots1 equipSlots1");
		// Waits up to 10 s for door 0 to refill; the third cat is seated from it.
		for (int i = 0; i < 20 && MenuSystem.Instance().inGameUI.weaponSlots[0].drag.empty; i++) Player.Execute("wait 0.5");
		Player.Execute("drag weaponSlots0 equipSlots2");
	}

	[Fact]
	public void J22_APandaComboTurnsOnTheHealBuffShownInTheHudAndItHealsTheShip()
	{
		Combo(WeaponType.PandaCat);
		var pc = PlayerController.Instance();
		Assert.True(pc.healBuff.IsOn());
		Assert.Contains("inGameUI/buffTimers1 \"1:2", Player.Execute("show"));
		Assert.Contains("floatingPanel/text \"Your ship is repaired by 10 HP a second", Player.Execute("tap buffButtons1") + Player.Execute("show"));
		pc.ship.HP = pc.ship.maxHP / 2;
		Player.Execute("wait 1");
		// At 10 HP a second, one second should add about 10. At least 9 allows for frame timing.
		Assert.True(pc.ship.HP >= pc.ship.maxHP / 2 + 9, "HP " + pc.ship.HP);
	}

	[Fact]
	public void J22_AFireCatComboTurnsOnTheAttackUpBuffShownInTheHud()
	{
		Combo(WeaponType.FireGun);
		var pc = PlayerController.Instance();
		Assert.True(pc.attackUpBuff.IsOn());
		// An attack up of 1.1, compared to 3 decimals.
		Assert.Equal(1.1f, pc.damageFactor, 3);
		Assert.Contains("inGameUI/buffTimers0 \"1:2", Player.Execute("show"));
		Assert.False(pc.healBuff.IsOn());
	}
}
