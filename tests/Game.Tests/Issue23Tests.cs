// Tests of issue 23 (J15, J20, J10/J44 items): the ship's skills (cannon, shield, armor, boost) used by the player's taps in a run.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class Issue23Tests
{
	static string X(params string[] lines) { return string.Concat(lines.Select(Player.Execute)); }
	static Item Item(string id) { return Database.Instance().GetItemData(id).item; }

	[Fact]
	public void J20_TheCannonFiresShellsThatHurtAnEnemyThenCoolsDown()
	{
		Issue12Tests.StartRun();
		var im = ItemManager.Instance();
		im.AddItemToBag(Item("ITEM_1"));
		int n = im.GetItemNumInBag(Item("ITEM_1"));
		var enemy = EnemyManager.Instance().GetEnemyList().First();
		float hp = enemy.HP;
		X("tap fireBtn");
		Assert.Equal(n - 1, im.GetItemNumInBag(Item("ITEM_1")));
		var shell = (FishBomb)Object.FindObjectOfType(typeof(FishBomb));
		enemy.transform.position = shell.transform.position + new Vector3(150, 0, 0);	// in the shell's way
		X("wait 0.5", "tap fireBtn");	// cooling down: the button is closed
		Assert.True(enemy.HP < hp);
		Assert.Equal(n - 1, im.GetItemNumInBag(Item("ITEM_1")));
		var btn = MenuSystem.Instance().inGameUI.fireBtn;
		Assert.True(btn.HPCircle.gameObject.activeInHierarchy);
		X("wait 5");
		Assert.False(btn.HPCircle.gameObject.activeInHierarchy);
	}
}
