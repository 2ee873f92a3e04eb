// J16–J26: an endless run played frame by frame in the start's scene, driven by the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class EndlessRunTests
{
	// The start's scene with the tutorials done, the base shown, then the endless run departed as the ready panel's play button does
	// (with the team given, as picked in the team bar; else the ship's default team).
	internal static void StartRun(params WeaponType[] team)
	{
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-run-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		// The team is set before the play button, so the departure takes it.
		if (team.Length > 0) db.GetCurTeam().weapons = team;
		foreach (var c in new[] { "tap gameStartBtn", "tap dailyRewardPanel/backBtn", "tap readyBtn", "tap playBtn" }) Player.Execute(c);
	}

	static WeaponSlot Door(int i) { return MenuSystem.Instance().inGameUI.weaponSlots[i]; }
	static EquipSlot Seat(int i) { return (EquipSlot)GameObject.Find("equipSlots" + i).GetComponent(typeof(EquipSlot)); }

	[Fact]
	public void J16_CatFromDoorFightsOnSeatWaitsInTempSlotIsDiscardedElsewhere()
	{
		StartRun();
		var seat = (EquipSlot)GameObject.Find("equipSlots0").GetComponent(typeof(EquipSlot));
		Assert.False(Door(0).drag.empty);
		var cat = Door(0).weapon.type;
		Player.Execute("drag weaponSlots0 equipSlots0");
		Assert.Equal(cat, seat.weapon.type);
		Assert.NotNull(seat.cat);
		Assert.True(Door(0).drag.empty);
		// After 3.5 seconds the emptied door holds a new cat.
		Player.Execute("wait 3.5");
		Assert.False(Door(0).drag.empty);
		Player.Execute("drag weaponSlots0 tempws");
		var temp = WeaponManager.Instance().tempws;
		Assert.False(temp.drag.empty);
		Assert.Equal(Door(0).weapon.type, temp.weapon.type);
		Player.Execute("drag weaponSlots1 buffButtons3");
		Assert.True(Door(1).drag.empty);
		// The discarded cat is gone and the one in the temp slot has no controller, so only the
		// seated cat is left.
		Assert.Single(GameObject.FindObjectsOfType(typeof(CatController)));
	}

	// A seated cat dragged onto another seat swaps with it; a cat whose energy runs out dies and its (new) seat is sold.
	[Fact]
	public void J16_SeatedCatsSwapAndADeadCatsSeatIsSold()
	{
		StartRun(WeaponType.MachineGun, WeaponType.MachineGun);
		Player.Execute("drag weaponSlots0 equipSlots0");
		Player.Execute("drag weaponSlots1 equipSlots1");
		var c0 = Seat(0).cat; var c1 = Seat(1).cat;
		Player.Execute("drag equipSlots0 equipSlots1");
		Assert.Same(c1, Seat(0).cat);
		Assert.Same(c0, Seat(1).cat);
		Assert.Equal(Seat(0).transform, c1.transform.parent);
		// Hurting by its LifeTime drains all of its energy.
		c1.Hurt(c1.LifeTime);	// its energy gone, as an enemy's laser does
		Player.Execute("wait 1");
		Assert.True(Seat(0).IsEmpty());
		Assert.False(Seat(1).IsEmpty());
		// A destroyed Unity object compares as false.
		Assert.False(c1);
	}

	// Six combos in a row (each cat of the type seated while three or more sit; a powered cat tires fast) call the combo ship with a cat of that
	// type: it flies in to its place above the ship and its cat fights there.
	[Fact]
	public void J17_SixCombosCallTheComboShip()
	{
		StartRun(WeaponType.PandaCat, WeaponType.PandaCat);
		var ship = PlayerController.Instance().ship;
		// HP raised so the ship is not lost while the combos build up.
		ship.HP = ship.maxHP = 1e5f;	// the run lasts while the doors refill
		// seat++ % 4 cycles the drags through seats 0 to 3; at most 30 passes of half a second.
		for (int k = 0, seat = 0; k < 30 && !ship.comboShip.hasInit; k++, Player.Execute("wait 0.5"))
			for (int j = 0; j < 2; j++) if (!Door(j).drag.empty) Player.Execute("drag weaponSlots" + j + " equipSlots" + seat++ % 4);
		Assert.True(ship.comboShip.hasInit);
		Assert.True(ScoreManager.Instance().combo >= 6);
		Assert.Equal(WeaponType.PandaCat, ship.comboShip.equipSlot.weapon.type);
		Player.Execute("wait 3");
		// After 3 seconds the combo ship has reached comboshipPos.
		Assert.Equal(ship.comboshipPos.pos.position, ship.comboShip.transform.position);
		Assert.True(((Behaviour)ship.comboShip.equipSlot.cat.GetComponent(typeof(PandaController))).enabled);
		ship.comboShip.equipSlot.cat.Hurt(ship.comboShip.equipSlot.cat.LifeTime);	// its cat tired out: the ship flies off and can be called again
		Player.Execute("wait 1");
		Assert.True(ship.comboShip.gameObject.activeSelf && ship.comboShip.enabled);
		Assert.False(ship.comboShip.hasInit);
		Assert.True(CatTypesTests.Exceptions() == "", CatTypesTests.Exceptions());
	}

	[Fact]
	public void J21_EnemiesSpawnFromTheLevelsBlocksWithTheirPathsAndComeIn()
	{
		StartRun();
		var em = EnemyManager.Instance();
		Assert.NotEmpty(em.GetEnemyList());
		var first = em.GetEnemyList()[0];
		float x = first.transform.position.x;
		Assert.True(first.GetComponent(typeof(CustomPath)));
		int count = em.GetEnemyList().Count;
		Player.Execute("wait 2");
		// The first enemy may already be destroyed, which Unity's bool check reads as false.
		Assert.True(!first || first.transform.position.x < x);
		Assert.True(em.GetEnemyList().Count > count);
	}

	[Fact]
	public void J17_ThreeCatsOfOneTypeMakeACombo()
	{
		StartRun(WeaponType.MachineGun, WeaponType.MachineGun);
		var sm = ScoreManager.Instance();
		Player.Execute("drag weaponSlots0 equipSlots0");
		Player.Execute("drag weaponSlots1 equipSlots1");
		Assert.Equal(0, sm.totalCombo);
		Player.Execute("wait 3.5");
		var type = Door(0).weapon.type;
		Player.Execute("drag weaponSlots0 equipSlots2");
		// The third cat matches the two seated before it.
		bool three = new[] { 0, 1, 2 }.All(i => ((EquipSlot)GameObject.Find("equipSlots" + i).GetComponent(typeof(EquipSlot))).weapon.type == type);
		Assert.True(three);
		Assert.Equal(1, sm.totalCombo);
	}

	[Fact]
	public void J18_TappingAnEnemyAimsTheCatsAtIt()
	{
		StartRun(WeaponType.MachineGun, WeaponType.MachineGun);
		Player.Execute("drag weaponSlots0 equipSlots0");
		var em = EnemyManager.Instance();
		var enemy = em.GetEnemyList()[0];
		enemy.name = "tapped";
		var tap = Player.Execute("tap tapped");
		Assert.True(enemy.transform == InputManager.Instance().aim.target, tap);
		var cat = ((EquipSlot)GameObject.Find("equipSlots0").GetComponent(typeof(EquipSlot))).cat;
		Assert.Equal(enemy.ent, cat.target);
	}

	[Fact]
	public void J20_TheCannonUsesAnItemWithNoneLeftTheGamePausesAndOffersThemUnpaid()
	{
		StartRun();
		var im = ItemManager.Instance(); var cannon = Database.Instance().GetItemData("ITEM_1").item;
		while (im.GetItemNumInBag(cannon) > 1) im.DeleteItemFromBag(cannon);
		if (im.GetItemNumInBag(cannon) == 0) im.AddItemToBag(cannon);
		Player.Execute("tap fireBtn");
		Assert.Equal(0, im.GetItemNumInBag(cannon));
		Player.Execute("wait 5");	// cooled down
		Player.Execute("tap fireBtn");
		// With none left the tap pauses the game and offers the items.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("MessageBox/yesBtn", Player.Execute("show"));
		Player.Execute("tap MessageBox/yesBtn");
		// Accepted but unpaid, the bag gets nothing.
		Assert.Equal(0, im.GetItemNumInBag(cannon));
	}

	[Fact]
	public void J24_PauseButtonAndBackKeyPauseResumeContinuesHomeReturnsToBase()
	{
		StartRun();
		Player.Execute("tap puaseBtn");
		var pause = GameManager.Instance().pauseMenu;
		Assert.True(pause.gameObject.activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("missionPanel/textMission", Player.Execute("show"));
		Assert.DoesNotContain("missionPanel", Player.Execute("tap resumeBtn") + Player.Execute("show"));
		Assert.False(pause.gameObject.activeInHierarchy);
		Assert.True(Time.timeScale > 0);
		Player.Execute("key Escape");
		Assert.True(pause.gameObject.activeInHierarchy);
		Player.Execute("tap homeBtn");
		Player.Execute("wait 3");
		Assert.False(GameManager.Instance().isInGamePlay);
		Assert.True(MenuSystem.Instance().storyModeMenu.gameObject.activeInHierarchy);	// the endless run returns to the map
	}

	// The ship destroyed as an enemy's crash does it (Ship.OnTriggerEnter), then the count-down menu's buttons.
	static string Die()
	{
		var pc = PlayerController.Instance();
		pc.Hurt(pc.ship.armor.Get(), HurtType.Explosion);	// the armor a continue gives goes first
		// HP plus 1 so the hit takes the ship below zero.
		pc.Hurt(pc.ship.HP + 1, HurtType.Explosion);
		return Player.Execute("wait 1") + Player.Execute("show");
	}

	[Fact]
	public void J25_DeathOffersContinueForFishDoublingThenRefusesWithTooFewFishThenDeclineEndsTheGame()
	{
		StartRun();
		var db = Database.Instance(); var pc = PlayerController.Instance();
		int fish = db.player.GetFish();
		Assert.Contains("countDownMenu/countDownYesBtn [button]", Die());
		Player.Execute("tap countDownYesBtn");
		Assert.True(pc.ent.alive);
		// The first continue costs 6 fish, the second 12 more (18 in all); the third, 24, is more
		// than a new profile has left.
		Assert.Equal(fish - 6, db.player.GetFish());
		Die();
		Player.Execute("tap countDownYesBtn");
		Assert.Equal(fish - 18, db.player.GetFish());
		Die();
		Player.Execute("tap countDownYesBtn");
		Assert.False(pc.ent.alive);
		Assert.Equal(fish - 18, db.player.GetFish());
		Assert.Contains("Insufficient fish", Player.Execute("show"));
		Player.Execute("tap MessageBox/noBtn");
		var over = Player.Execute("tap countDownNoBtn") + Player.Execute("show");
		Assert.DoesNotContain("countDownMenu/countDownNoBtn", over);
		Assert.Contains("missionPanel/textMission", over);	// the game-over result begins
	}

	// The continue brings the ship back (Ship.Reborn, the skills' rebornFunc) and RebornFinish fires its skills again (each counts as an item used).
	[Fact]
	public void J25_ContinueRestoresHPAndRunsRebornFinish()
	{
		StartRun();
		var pc = PlayerController.Instance(); var dm = DailyMissionManager.Instance(); var im = ItemManager.Instance();
		im.AddItemToBag(Database.Instance().GetItemData("ITEM_1").item, 5);
		Die();
		// Counters 4 and 7 count the items used and the continues.
		int used = dm.missionList[4].times, reborn = dm.missionList[7].times;
		Player.Execute("tap countDownYesBtn");
		Assert.True(pc.ship.HP > 0);	// restored (the enemies near may have hit it since)
		Assert.True(pc.running);
		Assert.True(dm.missionList[4].times > used);
		Assert.Equal(reborn + 1, dm.missionList[7].times);
		Player.Execute("wait 6");	// the cannon's free volley cooled down: the player's tap fires it again
		Player.Execute("tap fireBtn");
		// Of the five items added, the reborn volley takes none and the player's tap takes one.
		Assert.Equal(4, im.GetItemNumInBag("ITEM_1"));
	}

	// The paid continue asks billing ("iapreborn", 2 yuan); unpaid, the count-down runs on and ends the game.
	[Fact]
	public void J25_PaidContinueLeftUnpaidTheCountDownRunsOnToGameOver()
	{
		StartRun();
		PaySDK.AnswerPaidForTest(false);
		var pc = PlayerController.Instance();
		Die();
		int deals = PaySDK.Requests.Count;
		Player.Execute("tap payToRebornBtn");
		Player.Execute("tap MessageBox/yesBtn");
		// Indexed from the count before the tap, so only this continue's request is read.
		Assert.Equal("2", PaySDK.Requests[deals].price);
		Assert.False(pc.ent.alive);
		var over = Player.Execute("wait 6") + Player.Execute("show");
		// Still dead after the count-down's 6 seconds: the game is over.
		Assert.False(pc.ent.alive);
		Assert.DoesNotContain("countDownMenu/countDownNoBtn", over);
		Assert.Contains("missionPanel/textMission", over);
	}

	// The continue costs what the count-down menu shows, 6·2^n fish up to 192.
	[Fact]
	public void ContinueCostShownAndChargedDoublesUpTo192()
	{
		StartRun();
		var db = Database.Instance(); var menu = MenuSystem.Instance().countDownMenu;
		// 2000 fish covers the whole run of continues: 6+12+24+48+96+192+192 = 570.
		db.AddFish(2000);
		// The sixth and seventh continues both cost 192, the cap.
		foreach (int cost in new[] { 6, 12, 24, 48, 96, 192, 192 })
		{
			Die();
			Assert.Equal("x" + cost, menu.fishText.text);
			int before = db.player.GetFish();
			Player.Execute("tap countDownYesBtn");
			Assert.Equal(before - cost, db.player.GetFish());
		}
	}
}
