// J35-J45: cats, gacha, ships, items and bag, driven through the start's scene and typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The "engine" collection keeps these tests from running in parallel with other tests in that
/// collection. They share static singletons such as Database.Instance and Engine, which
/// Engine.Reset rebuilds.
/// </summary>
[Collection("engine")]
public class CatsShipsAndItemsTests
{
	// A player past the tutorials with these coins, fish and bag items, on the base menu.
	static Database Base(int coins, int fish, params string[] items)
	{
		// Each call points NK_DATA_DIR at a new temp folder with a GUID in its name before the
		// engine restarts. A save left by an earlier test is therefore not found here.
		Environment.SetEnvironmentVariable("NK_DATA_DIR", Path.Combine(Path.GetTempPath(), "nk-cats-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		// Every tutorial flag is zeroed before the start tap, so that tap leads to the base menu
		// instead of a tutorial.
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		Player.Execute("tap gameStartBtn");
		// The daily reward panel is closed only when it is active, since it does not open on every
		// start.
		if (MenuSystem.Instance().dailyRewardPanel.gameObject.activeInHierarchy) Player.Execute("tap okBtn");
		// The player record is decoded, edited and encoded again; edits to the decoded copy count
		// only once the result is assigned back to db.player.
		var p = (PlayerData)db.player.Decode();
		p.coins = coins;
		p.fish = fish;
		// Clearing itemsData leaves the bag holding only the items passed in.
		p.itemsData.Clear();
		db.player = p.Encode();
		// Items go in after the edited record has been stored back.
		foreach (var it in items) ItemManager.Instance().AddItemToBag(db.GetItemData(it.Split(':')[0]).item, int.Parse(it.Split(':')[1]));
		return db;
	}

	/// <summary>
	/// Indexes the weapon list by the enum's integer value, so it relies on weapons being ordered
	/// by WeaponType.
	/// </summary>
	static Weapon Cat(WeaponType t) { return WeaponManager.Instance().weapons[(int)t]; }

	/// <summary>
	/// NK_DATA_DIR is left as it is, so the restart reads back what the test saved. Tests call this
	/// to check that a change persisted.
	/// </summary>
	static Database Reload()
	{
		Engine.Reset();
		Scenes.Start();
		return Database.Instance();
	}

	[Fact]
	public void J35_CatListShowsStatsAndRedeemsACatFromFossils()
	{
		// Ten ITEM_301 fossils is shown as "10/10", enough to redeem BeamGun. The redeem uses up
		// all ten, so the fossil count drops to 0.
		var db = Base(1000, 0, "ITEM_301:10");
		var screen = Player.Execute("tap catsBtn") + Player.Execute("show");
		Assert.Contains("catsMenu/textName \"Beam Gun\"", screen);	// the redeemable cat sorted to the front
		Assert.Contains("catNormalIndexSlots1/unknown \"10/10\"", screen);
		Player.Execute("tap redeemBtn");
		Player.Execute("tap yesBtn");
		Assert.Equal(ItemState.Bought, Cat(WeaponType.BeamGun).itemState);
		Assert.Equal(0, ItemManager.Instance().GetFossilNumFromCatType(WeaponType.BeamGun));
		var after = Player.Execute("show");
		Assert.Contains("catsMenu/catDescription/propertyGroup/PropertyBlock(Clone)/tPoint", after);	// its stats, now owned
		Assert.DoesNotContain("ERROR", screen + after);
	}

	[Fact]
	public void J36_UpgradeACatForCoinsSavesItAndTooFewCoinsIsRefused()
	{
		var db = Base(400, 0);
		Player.Execute("tap catsBtn");
		Player.Execute("tap catNormalIndexSlots3/btn");	// MachineGun, owned
		Player.Execute("tap catsMenu/upgradeBtn");
		var screen = Player.Execute("tap catUpgradeMenu/upgradeBtn") + Player.Execute("show");
		// The shown level is GetLevel() plus one: after one upgrade GetLevel() is 1 and the label
		// reads "LV.2".
		Assert.Contains("catUpgradeMenu/catDescription/textLevel \"LV.2\"", screen);
		Assert.Equal(100, db.player.GetCoins());
		Player.Execute("tap catUpgradeMenu/upgradeBtn");	// 600 more: refused
		Assert.Contains("Insufficient coins.", Player.Execute("show"));
		Assert.Equal(100, db.player.GetCoins());
		Player.Execute("tap noBtn");
		// With no gift pack, yes on this button goes to billing. The purchase goes unpaid, so the
		// level stays at 1.
		Player.Execute("tap upgradeToMaxBtn");	// no gift pack: the paid path, unpaid
		Player.Execute("tap yesBtn");
		Assert.Equal(1, Cat(WeaponType.MachineGun).GetLevel());
		Assert.Contains("catsMenu/catDescription/textLevel \"LV.2\"", Player.Execute("tap catUpgradeMenu/backBtn") + Player.Execute("show"));
		// After the restart, level 1 and 100 coins must both be read back from the save.
		Reload();
		Assert.Equal(1, Cat(WeaponType.MachineGun).GetLevel());
		Assert.Equal(100, Database.Instance().player.GetCoins());
		// Setting level 3 leaves one upgrade before the last, so the button text becomes the
		// localized EVOLVE string.
		Cat(WeaponType.MachineGun).SetLevel(3);	// its last upgrade evolves it
		// Reload leaves the scene on the title, so the taps repeat the path back to the upgrade
		// menu.
		foreach (var c in new[] { "tap gameStartBtn", "tap catsBtn", "tap catNormalIndexSlots3/btn", "tap catsMenu/upgradeBtn" }) Player.Execute(c);
		Assert.Contains("catUpgradeMenu/upgradeBtn/textUpgrade \"" + Language.Get("EVOLVE", "Menu"), Player.Execute("show"));
		ItemManager.Instance().AddItemToBag(Database.Instance().GetCatFossilData(WeaponType.MachineGun).item, 3);	// the evolve's toys: at LV.MAX no next level, price or button is left
		var max = Player.Execute("tap catUpgradeMenu/upgradeBtn") + Player.Execute("show");
		Assert.Contains("catUpgradeMenu/catDescription/textLevel \"LV.MAX\"", max);
		// At max level the upgrade description and blueprint text no longer appear on screen.
		Assert.DoesNotContain("upgradeCatDescription", max);
		Assert.DoesNotContain("upgradeBlueprintText", max);
	}

	[Fact]
	public void J37_FeedingACatWithFoodRaisesItsMood()
	{
		// One ITEM_100 gives a single free feeding before feeding starts to cost coins.
		var db = Base(1000, 0, "ITEM_100:1");
		Player.Execute("tap catsBtn");
		Player.Execute("tap catNormalIndexSlots3/btn");
		// The mood is read after the cat is selected and before it is fed, as the baseline.
		var mood = Cat(WeaponType.MachineGun).moodPoint;
		Player.Execute("tap catsMenu/feedBtn");
		Player.Execute("wait 3");
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag("ITEM_100"));
		// One food adds 0.1 mood, compared to three decimals, and costs no coins while food is in
		// the bag.
		Assert.Equal(mood + 0.1f, Cat(WeaponType.MachineGun).moodPoint, 3);
		Assert.Equal(1000, db.player.GetCoins());
		Player.Execute("tap catsMenu/feedBtn");	// no food left: 100 coins
		Player.Execute("wait 3");
		// The second feeding has no food left, so it takes 100 coins: 1000 becomes 900.
		Assert.Equal(900, db.player.GetCoins());
		Assert.True(Cat(WeaponType.MachineGun).moodPoint > mood + 0.1f);
	}

	[Fact]
	public void J38_GachaRefusesTooFewCoinsDrawsForFishAndCrazyStaysUnpaid()
	{
		// 1000 coins is not enough for the normal draw (the later test shows it costs 4000). The
		// 10 fish pay for the advanced draw.
		var db = Base(1000, 10);
		Player.Execute("tap catSlotBtn");
		Player.Execute("tap normalSlotBtn");
		Assert.Contains("Insufficient coins.", Player.Execute("tap yesBtn") + Player.Execute("show"));
		Assert.Equal(1000, db.player.GetCoins());
		Player.Execute("tap noBtn");
		// Cat and owned-ship counts are taken before the draw so that a cat or ship prize can be
		// detected.
		int cats = WeaponManager.Instance().GetCatCount(), ships = db.ships.Count(s => s.itemState == ItemState.Bought);
		Player.Execute("tap advanceSlotBtn");
		Player.Execute("tap yesBtn");
		// The 12 seconds of play let the spin finish before the prize panel is read.
		var screen = Player.Execute("wait 12") + Player.Execute("show");
		Assert.Contains("slotPanel/tName", screen);
		// The prize may be an item, fish, a cat or a ship; any one of these passes.
		Assert.True(db.player.itemsData.Count > 0 || db.player.GetFish() > 4 || WeaponManager.Instance().GetCatCount() > cats || db.ships.Count(s => s.itemState == ItemState.Bought) > ships);
		// These totals, taken after the paid draw, must not change when the crazy draw goes
		// unpaid.
		int fish = db.player.GetFish(), items = db.player.itemsData.Sum(i => i.num);
		Assert.DoesNotContain("slotPanel/", Player.Execute("tap slotPanel/backBtn") + Player.Execute("show"));	// the draw's panel takes its back tap
		Assert.Contains("MessageBox/yesBtn", Player.Execute("tap crazySlotBtn") + Player.Execute("show"));
		Player.Execute("tap yesBtn");
		Player.Execute("tap yesBtn");	// buy: billing answers unpaid
		Player.Execute("wait 12");
		Assert.Equal(fish, db.player.GetFish());
		Assert.Equal(items, db.player.itemsData.Sum(i => i.num));
	}

	[Fact]
	public void J45_BagSellsAMaxedCatsFossilsForCoinsAndRedeemsACat()
	{
		// MachineGun is raised to max below, which lets its three ITEM_303 fossils be sold. The
		// ten ITEM_301 fossils redeem BeamGun.
		var db = Base(0, 0, "ITEM_301:10", "ITEM_303:3");
		Cat(WeaponType.MachineGun).LevelupMax();
		var screen = Player.Execute("tap bagBtn") + Player.Execute("show");
		Assert.Contains("bagPanel/bagPanel/boards0/items6/tNum", screen);
		var slots = ((BagBoard)MenuSystem.Instance().bagPanel.bagPanel.boards[0].GetComponent(typeof(BagBoard))).items;
		// Slots are looked up by item ID so that the taps hit the right bag cell. FindIndex
		// returns -1 if the ID is missing.
		int sell = Array.FindIndex(slots, s => s.itemInfo.itemID == "ITEM_303"), redeem = Array.FindIndex(slots, s => s.itemInfo.itemID == "ITEM_301");
		Player.Execute("tap boards0/items" + sell + "/btn");
		Player.Execute("tap sellBtn");
		Assert.Equal(300, db.player.GetCoins());	// 3 x recycleCoin
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag("ITEM_303"));
		// The ok tap closes the sale's message before the next slot is tapped.
		Player.Execute("tap okBtn");
		Player.Execute("tap boards0/items" + redeem + "/btn");
		Player.Execute("tap redeemBtn");
		Assert.Equal(ItemState.Bought, Cat(WeaponType.BeamGun).itemState);
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag("ITEM_301"));
		Assert.DoesNotContain("ERROR", screen);
	}

	// Past six fossils the bag's second page goes on from the seventh; a blueprint's switch opens its own ship's upgrade, which the
	// blueprints it holds pay.
	[Fact]
	public void J45_BagShowsEveryFossilAndABlueprintUpgradesItsShip()
	{
		// Three ITEM_201 blueprints, plus one each of nine fossils ITEM_300 to ITEM_307, so they
		// fill more than one page.
		var db = Base(0, 0, "ITEM_201:3", "ITEM_300:1", "ITEM_301:1", "ITEM_302:1", "ITEM_303:1", "ITEM_304:1", "ITEM_305:1", "ITEM_306:1", "ITEM_307:1");
		// Ship 100001 is made owned at level 3, and it is not the current ship.
		var ship = db.GetShipByID(100001);
		ship.itemState = ItemState.Bought;
		ship.SetLevel(3);	// its next level costs 3 blueprints
		Player.Execute("tap bagBtn");
		// The second board's cell items1 shows a count of "1", holding a fossil carried over from
		// page one.
		Assert.Contains("boards1/items1/tNum \"1\"", Player.Execute("tap flipRightBtn") + Player.Execute("show"));
		Player.Execute("tap flipLeftBtn");
		// items0 on the first page is the blueprint; its switch opens ship 100001's upgrade menu.
		Player.Execute("tap boards0/items0/btn");
		Player.Execute("tap switchBtn");
		Player.Execute("tap shipUpgradeMenu/upgradeBtn");
		Assert.Equal(4, ship.GetLevel());
		// The current ship stays at level 0: the upgrade went to the blueprint's ship.
		Assert.Equal(0, db.GetCurShip().GetLevel());
		// All three blueprints are spent on the upgrade.
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag("ITEM_201"));
	}

	[Fact]
	public void J43_ShipItemShopSellsForCoinsUpToTen()
	{
		var db = Base(1000, 0);
		// With 9 shields, one purchase reaches the cap of 10.
		var shield = db.shipSkills[0];
		shield.count = 9;
		Player.Execute("tap itemBtn");
		Player.Execute("tap ListItem(Clone)/btn");
		Assert.Contains("ListItem(Clone)/tCount \"x10\"", Player.Execute("show"));
		// The second tap is refused at the cap: the count stays 10 and the price is taken only
		// once.
		Player.Execute("tap ListItem(Clone)/btn");	// capped at 10
		Assert.Equal(10, shield.count);
		Assert.Equal(1000 - shield.coins, db.player.GetCoins());
		// The reload shows that both the count and the coin total were saved.
		db = Reload();
		Assert.Equal(10, db.shipSkills[0].count);
		Assert.Equal(1000 - shield.coins, db.player.GetCoins());
	}

	[Fact]
	public void J41_ShipUpgradeForCoinsIsSavedAndTooFewCoinsIsRefused()
	{
		var db = Base(0, 0);
		var ship = db.GetCurShip();
		// This is the price of going from level 0 to 1; the player gets one coin less than that.
		int cost = ship.GetLevelupCost().coins;
		db.AddCoins(cost - 1);
		var screen = Player.Execute("tap shipSelectBoard/upgradeBtn") + Player.Execute("show");
		// Stored level 0 is shown as "LV.1", and the preview shows the level after it.
		Assert.Contains("originShipDetail/textLevel \"LV.1\"", screen);
		Assert.Contains("upgradedShipDetail/textLevel \"LV.2\"", screen);
		Player.Execute("tap shipUpgradeMenu/upgradeBtn");
		Assert.Contains("Insufficient coins.", Player.Execute("show"));
		Assert.Equal(0, ship.GetLevel());
		Player.Execute("tap noBtn");
		// The balance now equals the price exactly.
		db.AddCoins(1);
		Player.Execute("tap shipUpgradeMenu/upgradeBtn");
		Assert.Equal(1, ship.GetLevel());
		Assert.Contains("upgradedShipDetail/textLevel \"LV.3\"", Player.Execute("show"));
		db.AddCoins(ship.GetLevelupCost().coins);	// the whole price of the next level: one currency a level
		Player.Execute("tap shipUpgradeMenu/upgradeBtn");
		Assert.Equal(2, ship.GetLevel());
		// Each level's price is spent exactly, so the balance ends at zero.
		Assert.Equal(0, db.player.GetCoins());
		Assert.Equal(2, Reload().GetCurShip().GetLevel());
	}

	[Fact]
	public void J40_BuyAShipWithCoinsAndFishIsSavedAndTooFewFishIsRefused()
	{
		// A new profile is at level 1, so the third ship still shows its unlock label.
		var db = Base(0, 0);
		Assert.Contains("ship3_Previews(Clone)/textLevel \"Unlocks at Level 5\"", Player.Execute("show"));	// at level 1
		var p = (PlayerData)db.player.Decode();
		// Stored level 4 is enough for the ship labelled as unlocking at Level 5.
		p.level = 4;
		db.player = p.Encode();
		// The record is saved and the engine restarted so the menus are rebuilt from the new
		// level.
		db.Save();
		db = Reload();
		Player.Execute("tap gameStartBtn");
		var ship = db.GetShipByID(100002);
		db.AddCoins(ship.coins);
		// The coins are exact and the fish are one short, so only the fish check can refuse the
		// purchase.
		db.AddFish(ship.fish - 1);
		Player.Execute("tap shipSelectBoard/rightButton");
		// Two right taps move from the first ship to the third, 100002.
		var screen = Player.Execute("tap shipSelectBoard/rightButton") + Player.Execute("show");
		Assert.Contains("shipSelectBoard/detailPanel/textName \"Master Roshi\"", screen);
		Assert.DoesNotContain("Unlocks at Level 5", screen);
		Player.Execute("tap shipSelectBoard/buyBtn");
		Assert.Contains("Insufficient fish.", Player.Execute("tap yesBtn") + Player.Execute("show"));
		Player.Execute("tap noBtn");
		db.AddFish(1);
		Player.Execute("tap shipSelectBoard/buyBtn");
		Player.Execute("tap yesBtn");
		Assert.Equal(ItemState.Bought, db.GetShipByID(100002).itemState);
		// The purchase takes the full coin and fish price, leaving both at zero.
		Assert.Equal(0, db.player.GetCoins() + db.player.GetFish());
		db = Reload();
		Assert.Equal(ItemState.Bought, db.GetShipByID(100002).itemState);
		// Buying the ship also makes it the current ship in the saved record.
		Assert.Equal(100002, db.player.curShip);
	}

	[Fact]
	public void J39_AShipSeatTakesAnOwnedCatFromTheListTheTeamBarShowsItAndTheRunSavesIt()
	{
		var db = Base(0, 0);
		// BeamGun is made owned directly, without a redeem, so it can be offered for the seat.
		Cat(WeaponType.BeamGun).itemState = ItemState.Bought;
		var first = db.GetCurTeam().weapons[0];
		Player.Execute("tap shipSelectBoard/target/ship1_Previews(Clone)/equipSlots1");
		// Exactly one list line ends with the slot's button.
		Assert.Single(Player.Execute("show").Split('\n'), l => l.EndsWith("readyMenu/catSelectBar/list/target/CatSelectSlot(Clone)/btn [button]"));	// the one owned cat not in the team
		Player.Execute("tap CatSelectSlot(Clone)/btn");
		// The team becomes the original first cat followed by BeamGun in seat two.
		Assert.Equal(new[] { first, WeaponType.BeamGun }, db.GetCurTeam().weapons);
		Player.Execute("tap readyBtn");
		Assert.Equal(WeaponType.BeamGun, MenuSystem.Instance().readyPanelChina.catTeamBar.teamSlots[1].weapon);
		Player.Execute("tap playBtn");
		// The play tap saves the team, which the reload reads back.
		Assert.Equal(WeaponType.BeamGun, Reload().GetCurTeam().weapons[1]);
	}

	[Fact]
	public void J44_ItemSlotsPickAShipItemBuyAShieldForFishOrRefuseAndBuyTheTickedArmorAtDeparture()
	{
		var db = Base(600, 5);
		db.shipSkills[0].count = 2;
		Player.Execute("tap shipSelectBoard/skillSlot/btn");
		// Picking the shield stores its type as the player's item, and the slot shows the two
		// owned.
		Player.Execute("tap selectBar/list/target/ItemSelectSlot(Clone)/btn");
		Assert.Equal(db.shipSkills[0].type, db.player.item);
		Assert.Contains("shipSelectBoard/skillSlot/tCount \"x2\"", Player.Execute("show"));
		Player.Execute("tap readyBtn");
		Assert.Contains(string.Format(Language.Get("BuyShipSkill_2", "Menu"), 5, "Shield"), Player.Execute("tap ITEM_0/btn") + Player.Execute("show"));
		Player.Execute("tap yesBtn");
		Assert.Contains("ReadyPanelChina/ITEM_0/tNum \"1\"", Player.Execute("show"));
		Assert.Equal(0, db.player.GetFish());
		Player.Execute("tap ITEM_0/btn");
		Player.Execute("tap yesBtn");	// no fish left: refused
		// With no fish left the second purchase is refused, so one shield stays in the bag.
		Assert.Equal(1, ItemManager.Instance().GetItemNumInBag("ITEM_0"));
		Player.Execute("tap okBtn");
		Player.Execute("tap ITEM_3/btn");	// the armor ticked: bought with coins at departure
		Player.Execute("tap playBtn");
		Assert.Equal(100, db.player.GetCoins());
		Assert.True(GameManager.Instance().isInGamePlay);
	}

	[Fact]
	public void J38_NormalDrawTakesOnlyAFastSwipeAndLandsTheDraw()
	{
		// The normal draw costs exactly 4000, so coins read 0 right after paying.
		var db = Base(4000, 0);
		int cats = WeaponManager.Instance().GetCatCount(), ships = db.ships.Count(s => s.itemState == ItemState.Bought);
		Player.Execute("tap catSlotBtn");
		Player.Execute("tap normalSlotBtn");
		Player.Execute("tap yesBtn");
		Assert.Equal(0, db.player.GetCoins());
		// A drag at the default speed is too slow, so no prize name appears.
		Player.Execute("drag freeBtn backBtn");	// too slow: no spin
		Assert.DoesNotContain("slotPanel/tName", Player.Execute("wait 3") + Player.Execute("show"));
		Player.Execute("drag freeBtn backBtn 0.1");	// a finger's swipe
		var drawn = Player.Execute("wait 5") + Player.Execute("show");
		Assert.Contains("slotPanel/tName", drawn);
		Assert.DoesNotMatch("tName \"(Fossil|Blueprint) ", drawn);	// an item's name as the Item sheet gives it
		// Coins and fish were 0 and the bag was cleared, so any positive sum means the prize was
		// coins, fish or an item.
		int coins = db.player.GetCoins(), fish = db.player.GetFish(), items = db.player.itemsData.Sum(i => i.num);
		Assert.True(coins + fish + items > 0 || WeaponManager.Instance().GetCatCount() > cats || db.ships.Count(s => s.itemState == ItemState.Bought) > ships);
		db = Reload();
		// The reload checks that the prize was saved.
		Assert.Equal(coins + fish + items, db.player.GetCoins() + db.player.GetFish() + db.player.itemsData.Sum(i => i.num));
	}
}
