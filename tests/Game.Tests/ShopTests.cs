// J53–J59 (fish, coin and stamina shops, discount, newbie pack, remove ads, transactions), driven as a player
// drives them: the start's scenes and Player.Execute. Billing answers unpaid unless a test itself calls PaySDK.AnswerPaidForTest.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in this class run one after another with other "engine" tests, because each one resets the
/// shared engine, billing switch and data-folder variable.
/// </summary>
[Collection("engine")]
public class ShopTests
{
	/// <summary>
	/// The field is static because Base is static. Each Base call points it at a new folder, and
	/// tests read it afterward to reach parse.json and umeng.json.
	/// </summary>
	static string dir;

	// A returning player (tutorials done) on the base, the daily reward taken.
	static void Base()
	{
		dir = Path.Combine(Path.GetTempPath(), "nk-shop-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		// Billing is set to answer unpaid before the start, so no deal completes unless a test
		// switches it on itself.
		PaySDK.AnswerPaidForTest(false);
		Engine.Reset();
		Scenes.Start();
		var db = Database.Instance();
		for (int i = 0; i < db.tutorials.Length; i++) db.tutorials[i] = 0;
		// Saving the finished tutorials lets them survive the Engine.Reset and Scenes.Start
		// restarts that several tests perform later.
		db.Save();
		// This assumes the first start in a fresh folder shows the daily reward panel, because it
		// taps the panel's OK button without checking.
		Run("tap gameStartBtn", "tap dailyRewardPanel/okBtn");
	}

	static string Run(params string[] commands) { return string.Concat(commands.Select(Player.Execute)); }

	/// <summary>
	/// The player data is decoded anew on each access, so values read after a restart come from the
	/// reloaded save.
	/// </summary>
	static PlayerData P { get { return Database.Instance().player.Decode(); } }

	/// <summary>
	/// This is the newest transaction record. Linq's Last throws if no transaction was made.
	/// </summary>
	static TransactionRecord Last { get { return ShopManager.Instance().transactions.Last(); } }

	[Fact]
	public void J53_FishShopDealIsRecordedAndCancelledWithoutFish()
	{
		Base();
		var s = Run("tap fishBtn", "show");
		Assert.Contains("fishPanel/textPay0 \"¥6\"", s);
		Assert.Contains("fishPanel/textGet0 \"60\"", s);
		Assert.DoesNotContain("fishPanel/redeemBtn", s);
		int fish = P.fish, deals = PaySDK.Requests.Count;
		Run("tap fishPanel/shopItemBtns0");
		Assert.Equal(deals + 1, PaySDK.Requests.Count);
		// The transaction the shop records and the request sent to billing share a deal ID, which
		// ties the record to that request.
		Assert.Equal(Last.dealID, PaySDK.Requests.Last().dealID);
		Assert.Equal("6", PaySDK.Requests.Last().price);
		Assert.Equal(60, Last.fish);
		// The deal stays NotDeal and the fish count is unchanged, so an unpaid answer grants
		// nothing.
		Assert.Equal(TransactionState.NotDeal, Last.state);
		Assert.Equal(fish, P.fish);

		var v = ConfigHelper.Instance().GetBundleVersion();
		// The service flags are keyed by the running bundle version and written after the first
		// opening. Reopening the panel shows the redeem and free-fish buttons, so the flags are
		// read again at that point.
		File.WriteAllText(Path.Combine(dir, "umeng.json"), "{\"CNSMSRedeem" + v + "\":\"1\",\"CNSMSADWALL" + v + "\":\"1\"}");
		s = Run("tap fishPanel/backBtn", "tap fishBtn", "show");
		Assert.Contains("fishPanel/redeemBtn [button]", s);
		Assert.Contains("fishPanel/fishFreeBtn [button]", s);
	}

	[Fact]
	public void J54_CoinShopTradesFishForCoinsAndSaves()
	{
		Base();
		int fish = P.fish, coins = P.coins;
		var s = Run("tap coinsBtn", "tap coinPanel/shopItemBtns0", "show");
		// The first coin pack trades 10 fish for 5000 coins, as the two checks below confirm.
		Assert.Contains("You got 5000 coins!", s);
		Assert.Equal(fish - 10, P.fish);
		Assert.Equal(coins + 5000, P.coins);
		// The restart reloads the save, so the coins still being there shows that the trade was
		// saved without an explicit Save call.
		Engine.Reset();
		Scenes.Start();
		Assert.Equal(coins + 5000, P.coins);
	}

	[Fact]
	public void J54_CoinShopRefusesTooFewFish()
	{
		Base();
		int fish = P.fish, coins = P.coins;
		// This precondition on the new player's fish count is what makes the third coin pack
		// refused below.
		Assert.True(fish < 45);
		var s = Run("tap coinsBtn", "tap coinPanel/shopItemBtns2", "show");
		Assert.Contains("Insufficient fish.", s);
		Assert.Equal(fish, P.fish);
		Assert.Equal(coins, P.coins);
		// Answering yes to the "Insufficient fish." message opens the fish shop.
		Assert.Contains("fishPanel/textPay0", Run("tap MessageBox/yesBtn", "show"));
	}

	[Fact]
	public void J55_StaminaShopTradesFishAndInfiniteStaminaStaysUnpaid()
	{
		Base();
		int fish = P.fish, stamina = Database.Instance().player.GetStamina(), deals = PaySDK.Requests.Count;
		// The first stamina pack costs 5 fish and adds 5 stamina, as the info bar and fish checks
		// show.
		var s = Run("tap staminaBtn", "tap staminaPanel/shopItemBtns0", "tap MessageBox/okBtn", "show");
		Assert.Contains("infoMenu/tStamina \"" + (stamina + 5) + "\"", s);
		Assert.Equal(fish - 5, P.fish);
		s = Run("tap infiniteStaminaBtn", "show");
		Assert.Contains("无限能量饼干", s);
		s = Run("tap MessageBox/yesBtn", "show");
		Assert.Equal(deals + 1, PaySDK.Requests.Count);
		Assert.Equal("8", PaySDK.Requests.Last().price);
		Assert.Equal(TransactionState.NotDeal, Last.state);
		// The purchase was unpaid, so infinite stamina is not granted and its button stays
		// available.
		Assert.False(Database.Instance().player.infiniteStamina);
		Assert.Contains("staminaPanel/infiniteStaminaBtn [button]", s);
	}

	// A discount of the first coin pack saved in the game data, ending at the given time; the next run is offline, so no server check
	// replaces it; returns that run's base screen.
	static string RunWithSavedDiscount(DateTime endUtc)
	{
		// This builds a date object in JSON with a literal "Z" suffix. It is correct only for UTC
		// inputs, which is why callers pass UTC times.
		Func<DateTime, string> date = d => "{\"__type\":\"Date\",\"iso\":\"" + d.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") + "\"}";
		// The discount offers the first coin pack at 8000 coins for 5 fish instead of 10. Saving
		// it into the game data lets it load at the next start.
		ProfileManager.Instance().GetGameData().discountInfo = "[{\"record\":{\"startTime\":" + date(DateTime.UtcNow) + ",\"endTime\":" + date(endUtc)
			+ "},\"discount\":{\"amount\":8000,\"oldPrice\":10,\"newPrice\":5,\"productCategory\":\"com.nk.coinspack1\"}}]";
		Database.Instance().Save();
		Engine.Reset();
		// Marking the network unreachable before Scenes.Start means the start does no server
		// check, so the saved discount is the one shown.
		Application.internetReachability = NetworkReachability.NotReachable;
		Scenes.Start();
		return Run("tap gameStartBtn", "show");
	}

	[Fact]
	public void J56_DiscountIsOfferedAndItsEndRestoresThePrices()
	{
		Base();
		var end = DateTime.UtcNow.AddSeconds(15);
		// The discount ends 15 seconds from now, so its timer reads "00:00:" followed by the
		// remaining seconds.
		Assert.Contains("infoMenu/tDiscountRemains \"00:00:", RunWithSavedDiscount(end));
		var s = Run("tap fishBtn", "tap fishPanel/backBtn", "tap coinsBtn", "show");
		Assert.Contains("coinPanel/textGet0 \"8000\"", s);
		Assert.Contains("coinPanel/textPay0 \"5\"", s);
		int fish = P.fish, coins = P.coins;
		Run("tap coinPanel/shopItemBtns0");
		Assert.Equal(fish - 5, P.fish);
		Assert.Equal(coins + 8000, P.coins);
		// The thread sleeps until 50 ms after the discount ends. Math.Max keeps the delay at zero
		// if that time has already passed.
		System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds + 50)));
		// A short wait lets the game notice the end. The message box is then closed and the coin
		// panel reopened to show the restored 5000-coins-for-10 price.
		s = Run("wait 0.1", "tap MessageBox/okBtn", "tap coinPanel/backBtn", "tap coinsBtn", "show");
		Assert.Equal(0, ProfileManager.Instance().getDiscountCount());
		Assert.Contains("coinPanel/textGet0 \"5000\"", s);
		Assert.Contains("coinPanel/textPay0 \"10\"", s);
	}

	// A discount row on the server (Parse's CheckDiscount cloud function), read by the next online start.
	[Fact]
	public void J56_ServerDiscountIsOfferedAtStart()
	{
		Base();
		var parse = Path.Combine(dir, "parse.json");
		var rows = (System.Collections.Hashtable)UniParseJSON.JSONHelper.JsonDecode(File.ReadAllText(parse));
		// The row starts now and runs for 7200 seconds (two hours), so the timer right after start
		// reads "01:59:".
		rows["Discount"] = UniParseJSON.JSONHelper.JsonDecode("[{\"startTime\":\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")
			+ "\",\"during\":7200,\"amount\":8000,\"oldPrice\":10,\"newPrice\":5,\"productCategory\":\"com.nk.coinspack1\"}]");
		// The file is rewritten with the other rows left unchanged, and the restart below reads
		// the updated file.
		File.WriteAllText(parse, UniParseJSON.JSONHelper.JsonEncode(rows));
		Engine.Reset();
		Scenes.Start();
		Assert.Contains("infoMenu/tDiscountRemains \"01:59:", Run("tap gameStartBtn", "show"));
		Assert.Contains("coinPanel/textPay0 \"5\"", Run("tap fishBtn", "tap fishPanel/backBtn", "tap coinsBtn", "show"));
	}

	[Fact]
	public void J58_AdsStayOnWithoutACompletedPurchase()
	{
		Base();
		Assert.True(Stats.Analytics.adsOn);
		Run("tap fishBtn", "tap fishPanel/shopItemBtns0");
		Assert.Equal(TransactionState.NotDeal, Last.state);
		Engine.Reset();
		Scenes.Start();
		Assert.True(Stats.Analytics.adsOn);
		// Single requires exactly one transaction after the restart, so the unpaid record was
		// saved and reloaded rather than dropped or duplicated.
		Assert.Equal(TransactionState.NotDeal, ShopManager.Instance().transactions.Single().state);
	}

	[Fact]
	public void J59_PaidDealsGrantEachKind()
	{
		Base();
		var sm = ShopManager.Instance();
		var db = Database.Instance();
		int fish = P.fish, stamina = db.player.GetStamina();
		// The try/finally puts billing back to unpaid even if an assert fails, because the switch
		// is static and would otherwise affect later tests.
		PaySDK.AnswerPaidForTest(true);
		try
		{
			var s = Run("tap fishBtn", "tap fishPanel/shopItemBtns0", "show");
			Assert.Contains("You got 60 fish!", s);
			Assert.Equal(fish + 60, P.fish);
			// The first fish pack also adds 30 stamina when paid.
			Assert.Equal(stamina + 30, db.player.GetStamina());
			Assert.Equal(TransactionState.Done, Last.state);
			Run("tap MessageBox/okBtn", "tap fishPanel/backBtn", "tap staminaBtn", "tap infiniteStaminaBtn", "tap MessageBox/yesBtn");
			Assert.True(db.player.infiniteStamina);
			Assert.Contains("infoMenu/tStamina \"MAX\"", Run("show"));

			sm.RestoreStamina();
			Run("wait 0.1");
			// The expected 35 is the 30 from the fish pack plus the 5 that RestoreStamina adds.
			Assert.Equal(stamina + 35, db.player.GetStamina());
			sm.BuyItem("ITEM_0");
			Run("wait 0.1");
			Assert.Equal(5, ItemManager.Instance().GetItemNumInBag("ITEM_0"));
			sm.BuyShip();
			Run("wait 0.1");
			Assert.Equal(ItemState.Bought, db.GetShipByID(100005).itemState);
			sm.BuySpecialPack(1);
			Run("wait 0.1");
			Assert.True(PresentManager.Instance().GetPresentGot(1));
			Assert.Equal(TransactionState.Done, Last.state);
			MenuSystem.Instance().shipUpgradeMenu.ShowMenu();
			sm.UpgradeShipToMax(100000);
			Run("wait 0.1");
			Assert.Equal(db.GetShipByID(100000).GetMaxLevel(), db.GetShipByID(100000).GetLevel());
			sm.CrazySlotCat();
			Run("wait 0.1");
			Assert.Equal(TransactionState.Done, Last.state);
		}
		finally { PaySDK.AnswerPaidForTest(false); }
		// The fish count is read after all the paid deals. The restart must keep it and turn ads
		// off, because a purchase completed.
		fish = P.fish;
		Engine.Reset();
		Scenes.Start();
		Assert.False(Stats.Analytics.adsOn);
		Assert.Equal(fish, P.fish);
	}

	// The paid continue of the count-down menu ("iapreborn"): cancelled, the count-down goes on; paid, the ship is back, no fish spent.
	[Fact]
	public void J59_PaidContinueRebornsTheShip()
	{
		EndlessRunTests.StartRun();
		var pc = PlayerController.Instance();
		int fish = P.fish;
		// Dealing one more than the ship's HP makes sure the hit is fatal and the count-down menu
		// opens.
		pc.Hurt(pc.ship.HP + 1, HurtType.Explosion);
		Run("wait 1", "tap payToRebornBtn");
		float left = pc.countDnwonToggle;
		var s = Run("tap MessageBox/yesBtn", "wait 0.5", "show");
		Assert.Equal("原地复活", PaySDK.Requests.Last().productName);
		Assert.Equal(TransactionState.NotDeal, Last.state);
		// The count-down kept dropping during the unpaid purchase, so a cancelled purchase does
		// not pause it.
		Assert.True(pc.countDnwonToggle < left);
		Assert.Contains("countDownMenu/payToRebornBtn [button]", s);
		PaySDK.AnswerPaidForTest(true);
		try { s = Run("tap payToRebornBtn", "tap MessageBox/yesBtn", "wait 0.5", "show"); }
		finally { PaySDK.AnswerPaidForTest(false); }
		Assert.Equal(TransactionState.Done, Last.state);
		Assert.True(pc.ent.alive);
		Assert.Equal(pc.ship.maxHP, pc.ship.HP);
		Assert.Equal(fish, P.fish);
		Assert.DoesNotContain("countDownMenu/", s);
	}
}
