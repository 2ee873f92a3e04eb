// J10–J15: endless and story ready panels, story map, daily level, departure and tutorials, driven from the start's scene by typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Same shared "engine" collection, so these tests do not run in parallel with other engine tests.
/// </summary>
[Collection("engine")]
public class DepartureTests
{
	/// <summary>
	/// Runs each command in order and joins their outputs into one string.
	/// </summary>
	static string X(params string[] lines) { return string.Concat(lines.Select(Player.Execute)); }

	// A new profile (its data folder new), the scene started; past the tutorials unless asked, at the base with the daily reward closed.
	internal static Database Base(bool tutorials = false, Action<Database> setup = null)
	{
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-departure-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		// Saving the cleared flags means a restart on the same folder reads them back.
		if (!tutorials) { for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0; db.Save(); }
		setup?.Invoke(db);
		X("tap gameStartBtn");
		if (!tutorials) X("tap dailyRewardPanel/backBtn");
		return db;
	}

	/// <summary>
	/// Reads coins by decoding the player record rather than through GetCoins.
	/// </summary>
	static int Coins(Database db) { return ((PlayerData)db.player.Decode()).coins; }

	[Fact]
	public void J10_EndlessReadyPanelBuysSelectedItemsWithCoinsAndFlies()
	{
		var db = Base();
		var show = X("tap readyBtn", "show");
		Assert.Contains("ReadyPanelChina/textMission \"", show);
		var armor = db.GetItemData("ITEM_3").item;
		int coins = Coins(db);
		// The armor is ticked and bought on departure, so coins drop by its price.
		X("tap ITEM_3/btn", "tap playBtn");	// the armor selected, bought at departure
		Assert.Equal(coins - armor.coins, Coins(db));
		Assert.True(GameManager.Instance().isInGamePlay);
		// A new profile has 5 stamina (the refused departure below keeps 5); departing takes one.
		Assert.Equal(4, StaminaManager.Instance().GetCurrentStamina());
		var ship = PlayerController.Instance().ship;	// the armor used up, its bar shown, taking the hits first
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag(armor));
		X("wait 1");
		Assert.True(MenuSystem.Instance().inGameUI.armorBarGameObject.activeInHierarchy);
		float hp = ship.HP;
		// A 10-point shell hit leaves HP alone and takes 10 from the armor's maximum.
		PlayerController.Instance().Hurt(10, HurtType.Shell);
		Assert.Equal(hp, ship.HP);
		Assert.Equal(ship.armor.GetMax() - 10, ship.armor.Get());
	}

	[Fact]
	public void J10_TooFewCatsRefusesAndOffersTheGacha()
	{
		Base();
		// Every cat is locked, so no team can depart.
		foreach (var w in WeaponManager.Instance().weapons) w.itemState = ItemState.Locked;
		var show = X("tap readyBtn", "tap playBtn", "show");
		Assert.Contains("MessageBox/textYes \"Go to slot\"", show);
		Assert.False(GameManager.Instance().isInGamePlay);
		// The refused departure takes no stamina.
		Assert.Equal(5, StaminaManager.Instance().GetCurrentStamina());
		Assert.Contains("MenuSystem/slotMenu/normalSlotBtn [button]", X("tap yesBtn", "show"));	// "Go to slot": the gacha
		Assert.False(MenuSystem.Instance().isSliding);
	}

	[Fact]
	public void J11_StoryMapUnlocksByFirstMissionAndShowsStars()
	{
		Base();
		// levelPoints1 is the second stage, still locked, so its ready panel stays closed.
		X("tap storyModeBtn", "tap levelPoints1");
		Assert.False(MenuSystem.Instance().storyModeReadyPanel.gameObject.activeSelf);
		var level = EnemyManager.Instance().GetStoryLevel(0);
		// Clearing missions 0 and 2 of stage 1-1 unlocks the next stage and earns two stars.
		// Reopening the map rebuilds the stars.
		level.missionList[0].SetClear(true);
		level.missionList[2].SetClear(true);
		X("tap StoryModeMenu(Clone)/backBtn", "tap storyModeBtn");
		var map = MenuSystem.Instance().storyModeMenu;
		Assert.Equal(new[] { 5, 4, 5 }, map.levelPoints[0].stars.Select(s => s.index));	// Level_Star_2 = cleared
		X("tap levelPoints1");
		Assert.Contains("titleText \"STAGE 1-2\"", X("show"));
	}

	[Fact]
	public void J12_StoryReadyPanelShowsMissionsBuysCannonWithFishAndStarts()
	{
		var db = Base();
		var show = X("tap storyModeBtn", "tap levelPoints0", "show");
		Assert.Contains("titleText \"STAGE 1-1\"", show);
		Assert.Contains("missionBoard/MissionItem(Clone)/tDescription \"Defeat 5 enemies\"", show);
		int fish = db.player.GetFish();
		// The cannon skill is paid in fish at ITEM_1's price.
		X("tap buySkillBtn", "tap yesBtn");
		Assert.Equal(fish - db.GetItemData("ITEM_1").item.fish, db.player.GetFish());
		Assert.Contains("skillNum \"1\"", X("show"));
		X("tap startGameBtn");
		Assert.True(GameManager.Instance().isInGamePlay);
	}

	[Fact]
	public void J13_DailyLevelFromTheStoredRowLockedInTutorialRewardCatBoughtWithFish()
	{
		var db = Base(false, d => { var p = (PlayerData)d.player.Decode(); p.level = 4; d.player = p.Encode(); });	// the button shows from level 5
		// While the tutorial flag is set, the level button opens nothing.
		db.tutorials[0] = 1;
		X("tap bLevel");
		Assert.False(MenuSystem.Instance().levelPanel.gameObject.activeSelf);
		db.tutorials[0] = 0;
		var show = X("tap bLevel", "show");
		Assert.Contains("levelPanel/missionInfo/MissionItem(Clone)/tDescription \"Clear the level\"", show);
		Assert.Equal("Daily1", MenuSystem.Instance().levelPanel.GetCurLevel().name);
		X("tap bBuy");
		Assert.DoesNotContain("MessageBox/yesBtn", X("show"));	// the reward needs the mission clear
		MenuSystem.Instance().levelPanel.GetCurLevel().missionList[0].SetClear(true);
		int fish = db.player.GetFish();
		// The panel is closed and reopened so it reads the cleared mission. The reward cat then
		// costs 10 fish.
		X("tap levelPanel/backBtn", "tap bLevel", "tap bBuy", "tap yesBtn");
		Assert.Equal(fish - 10, db.player.GetFish());
		Assert.Equal(ItemState.Bought, WeaponManager.Instance().weapons[(int)WeaponType.FireGun].itemState);
	}

	[Fact]
	public void J14_EmptyStaminaOffersRefillWhichStaysUnpaid()
	{
		Base();
		// Five decrements empty the starting 5 stamina.
		for (int i = 0; i < 5; i++) StaminaManager.Instance().DecreaseStamina();
		var show = X("tap storyModeBtn", "tap levelPoints0", "tap startGameBtn", "show");
		Assert.Contains("Not enough Stamina", show);
		X("tap yesBtn");
		// The refill is left unpaid, so stamina stays at 0 and no run starts.
		Assert.Equal(0, StaminaManager.Instance().GetCurrentStamina());
		Assert.False(GameManager.Instance().isInGamePlay);
	}

	[Fact]
	public void J15_InGameTutorialTipsFollowAsThePlayerPlaysItToTheCannonAndItsFlagIsSaved()
	{
		// Passing true keeps the tutorial flags, so the run starts in the in-game tutorial.
		Base(true);
		X("tap backBtn", "wait 3", "tap backBtn");	// the goal and drag tips
		Assert.Contains("tipBar/text \"Drag a cat onto your ship.\"", X("show"));
		var seat = (EquipSlot)GameObject.Find("equipSlots0").GetComponent(typeof(EquipSlot));
		X("drag weaponSlots0 equipSlots0");
		Assert.NotNull(seat.cat);
		seat.cat.Hurt(25);	// tired, as its time on board makes it
		Assert.Contains("TutorialHealthTip/backBtn", X("wait 3", "show"));
		Assert.DoesNotContain("ERROR", X("tap backBtn", "drag weaponSlots0 equipSlots0", "wait 2"));	// the tired cat replaced: the encounter's wave
		var em = EnemyManager.Instance(); var ship = PlayerController.Instance().ship; var im = InputManager.Instance(); var doors = MenuSystem.Instance().inGameUI.weaponSlots;
		// The replaced cat moves the level on to its second block.
		Assert.Equal(1, em.blockIndex);
		// Loops for at most 40 seconds. It stops once the ship is below 99% HP and no enemies
		// remain.
		for (int i = 0; i < 20 && (ship.HP >= ship.maxHP * 0.99f || em.GetEnemyCount() > 0); i++) X("wait 2");	// the wave hits the ship
		X("wait 1", "tap backBtn", "drag weaponSlots1 equipSlots0");	// the repair cat mends it
		// Waits up to 10 seconds for the repair cat to bring HP back to 99%.
		for (int i = 0; i < 10 && ship.HP < ship.maxHP * 0.99f; i++) X("wait 1");
		X("wait 4", "tap backBtn");	// the slot tip; then three machine guns aboard, the repair cat thrown off
		// For up to ten rounds, each door's machine gun goes to the first empty seat and any other
		// cat goes to buffButtons3, until three machine guns are aboard. First throws if no seat
		// is empty.
		for (int k = 0; k < 10 && im.weaponCount[(int)WeaponType.MachineGun] < 3; k++)
		{
			for (int d = 0; d < doors.Length; d++)
				if (!doors[d].drag.empty)
					X("drag weaponSlots" + d + " " + (doors[d].weapon.type == WeaponType.MachineGun ? im.equipSlots.Cast<EquipSlot>().First(e => e.cat == null).name : "buffButtons3"));
			X("wait 1");
		}
		for (int i = 0; i < 10 && em.GetEnemyCount() > 0; i++) X("wait 1");
		X("wait 1", "tap backBtn");	// the combo tip; a tired machine gun replaced
		// Waits up to 6 seconds for a machine gun to reach a door.
		for (int k = 0; k < 6 && !doors.Any(w => !w.drag.empty && w.weapon.type == WeaponType.MachineGun); k++) X("wait 1");
		// A seated machine gun is tired by 25, and the door's machine gun is then dragged onto
		// that same seat.
		var tired = im.equipSlots.Cast<EquipSlot>().First(e => e.cat != null && e.weapon.type == WeaponType.MachineGun);
		tired.cat.Hurt(25);
		X("wait 0.5", "drag weaponSlots" + System.Array.FindIndex(doors, w => !w.drag.empty && w.weapon.type == WeaponType.MachineGun) + " " + tired.name);
		Assert.Contains("TutorialShipSkillTip/backBtn", X("wait 4", "show"));
		Assert.Contains("tipBar/text \"Tap an enemy to attack it.\"", X("tap backBtn", "show"));
		Assert.Contains("tipBar/text \"You are ready. Good luck, captain!\"", X("tap fireBtn", "show"));
		// The flag stays 1 through the last tip and is cleared after six seconds.
		Assert.Equal(1, Database.Instance().tutorials[0]);
		X("wait 6");
		Assert.Equal(0, Database.Instance().tutorials[0]);
	}

	[Fact]
	public void J15_MenuTutorialDepartureHighlightsTheStoryButtonThenTheLevelAndSavesItsFlagAtStart()
	{
		// The Departure flag is set before the start tap, so the base menu opens in that tutorial.
		var db = Base(false, d => d.tutorials[(int)TutorialStage.Departure] = 1);
		var tm = TutorialManager.Instance();
		Assert.True(tm.InTutorial(TutorialStage.Departure));
		Assert.Contains("Main Camera/blocker [button]", X("show"));
		// The lit button's z sits 15 beyond the camera's, within 1.
		Assert.Equal(Camera.main.transform.position.z + 15, MenuSystem.Instance().readyMenu.storyModeBtn.transform.position.z, 1);
		X("tap storyModeBtn");
		// The story tap moves the tutorial on to stage 1.
		Assert.Equal(1, tm.curTutorial.stage);
		X("tap levelPoints0", "tap StoryModeReadyPanel(Clone)/backBtn");	// behind the blocker: only the lit PLAY takes a tap
		Assert.True(MenuSystem.Instance().storyModeReadyPanel.gameObject.activeInHierarchy);
		X("tap startGameBtn");
		Assert.Equal(0, db.tutorials[(int)TutorialStage.Departure]);
		Assert.True(GameManager.Instance().isInGamePlay);
	}

	[Fact]
	public void J15_InGameTutorialTipsInOrderSkipAfterFiveTapsIsSaved()
	{
		var db = Base(true);
		Assert.Contains("TutorialGoalTip/backBtn", X("show"));
		X("tap backBtn", "wait 3");
		Assert.Contains("TutorialDragTip/backBtn", X("show"));
		X("tap backBtn");
		// Four skip taps bring no confirmation; the fifth opens it.
		for (int i = 0; i < 4; i++) X("tap skipBtn");
		Assert.DoesNotContain("MessageBox/yesBtn", X("show"));
		Assert.Contains("MessageBox/yesBtn", X("tap skipBtn", "show"));
		X("tap yesBtn");
		Assert.Equal(0, db.tutorials[0]);
		// The restart keeps NK_DATA_DIR, so it reads the flags this run saved.
		Engine.Reset();
		Scenes.Start();
		X("tap gameStartBtn");
		Assert.False(TutorialManager.Instance().InTutorial(TutorialStage.Gameplay));
		Assert.True(MenuSystem.Instance().readyMenu.gameObject.activeInHierarchy);
		// the menu tutorial GetGift: the present button brought in front of the blocker, its flag saved when the present is taken
		Assert.True(TutorialManager.Instance().InTutorial(TutorialStage.GetGift));
		Assert.Contains("Main Camera/blocker [button]", X("show"));
		// GetGift lights the present button the same way: 15 beyond the camera's z, within 1.
		Assert.Equal(Camera.main.transform.position.z + 15, MenuSystem.Instance().readyMenu.presentBtn.transform.position.z, 1);
		X("tap presentBtn", "tap presentButtons0");
		Assert.Equal(0, Database.Instance().tutorials[(int)TutorialStage.GetGift]);
		Assert.DoesNotContain("Main Camera/blocker [button]", X("show"));
	}
}
