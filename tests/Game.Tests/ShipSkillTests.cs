// J20, J10/J44 items: the ship's cannon, shield and boost used by the player's taps in a run (armor: DepartureTests J10; the tutorial's cannon step: J15).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the engine collection with the other tests, so they never run in parallel.
/// </summary>
[Collection("engine")]
public class ShipSkillTests
{
	/// <summary>
	/// Runs each command in order and joins the outputs.
	/// </summary>
	static string X(params string[] lines) { return string.Concat(lines.Select(Player.Execute)); }
	static Item Item(string id) { return Database.Instance().GetItemData(id).item; }

	[Fact]
	public void J20_TheCannonFiresShellsThatHurtAnEnemyThenCoolsDown()
	{
		EndlessRunTests.StartRun();
		var im = ItemManager.Instance();
		im.AddItemToBag(Item("ITEM_1"));
		int n = im.GetItemNumInBag(Item("ITEM_1"));
		var enemy = EnemyManager.Instance().GetEnemyList().First();
		float hp = enemy.HP;
		X("tap fireBtn");
		Assert.Equal(n - 1, im.GetItemNumInBag(Item("ITEM_1")));
		var shell = (FishBomb)Object.FindObjectOfType(typeof(FishBomb));
		// Places the enemy 150 units along x from the shell.
		enemy.transform.position = shell.transform.position + new Vector3(150, 0, 0);	// in the shell's way
		X("wait 0.5", "tap fireBtn");	// cooling down: the button is closed
		Assert.True(enemy.HP < hp);
		// Still n - 1: the tap during cooldown used no item.
		Assert.Equal(n - 1, im.GetItemNumInBag(Item("ITEM_1")));
		var btn = MenuSystem.Instance().inGameUI.fireBtn;
		Assert.True(btn.HPCircle.gameObject.activeInHierarchy);
		// The cooldown ring hides within 5 seconds.
		X("wait 5");
		Assert.False(btn.HPCircle.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J20_TheShieldButtonTurnsEnemiesAwayForAWhile()
	{
		EndlessRunTests.StartRun();
		var im = ItemManager.Instance(); var ship = PlayerController.Instance().ship;
		im.AddItemToBag(Item("ITEM_0"));
		int n = im.GetItemNumInBag(Item("ITEM_0"));
		float hp = ship.HP;
		X("tap skillBtn");
		Assert.Equal(n - 1, im.GetItemNumInBag(Item("ITEM_0")));
		var enemy = EnemyManager.Instance().GetEnemyList().First();
		enemy.transform.position = ship.transform.position + new Vector3(200, 0, 0);	// flies into the shield
		X("wait 0.5");
		Assert.False(enemy.ent.alive);
		Assert.Equal(hp, ship.HP);
		// After 5 seconds the shield has ended.
		X("wait 5");
		enemy = EnemyManager.Instance().GetEnemyList().First();
		enemy.transform.position = ship.transform.position;	// the shield gone: it hits the ship
		X("wait 0.5");
		Assert.True(ship.HP < hp);
	}

	[Fact]
	public void J10_ABoostTakenAlongSpeedsTheEnemiesUpForAWhile()
	{
		DepartureTests.Base();
		var em = EnemyManager.Instance();
		X("tap readyBtn", "tap ITEM_2/btn", "tap playBtn");
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag(Item("ITEM_2")));
		Assert.True(em.boosting);
		// Waits at most 10 × 0.5 = 5 seconds for the first enemy.
		for (int i = 0; i < 10 && em.GetEnemyCount() == 0; i++) X("wait 0.5");
		Assert.Null(em.GetEnemyList().First().transform.parent);	// not on the wave's paths: straight at the ship at its speed
		X("wait 10");
		// The boost ends within 10 seconds.
		Assert.False(em.boosting);
	}
}
