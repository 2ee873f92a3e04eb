using System;
using System.IO;
using UnityEngine;
using Xunit;

// J71 save and load through ProfileManager, on the managers it saves.
[Collection("engine")]
public class SaveTests
{
	static T Add<T>(string n) where T : Component { return new GameObject(n).AddComponent(typeof(T)) as T; }

	static ProfileManager Build()
	{
		Engine.Reset();
		var wm = Add<WeaponManager>("wm");
		wm.weapons = new Weapon[2];
		for (int i = 0; i < 2; i++) { wm.weapons[i] = new Weapon(); wm.weapons[i].level = "0"; wm.weapons[i].type = (WeaponType)i; }
		Add<ShopManager>("sm");
		var em = Add<EnemyManager>("em");
		em.enemyStatusDict = new System.Collections.Generic.Dictionary<EnemyType, EnemyStatus>();
		var pm = Add<ProfileManager>("pm");
		var db = new GameObject("db"); db.SetActive(false);
		var data = db.AddComponent(typeof(Database)) as Database;
		data.player = new PlayerData(); data.tutorials = new int[3]; data.bonusRecords = new UpdateBonusRecord[] { new UpdateBonusRecord() };
		data.ships = new ShipData[] { new ShipData() }; data.ships[0].level = "0";
		data.ships[0].team = new CatTeam { weapons = new WeaponType[] { WeaponType.None, WeaponType.None } };
		data.shipSkills = new ShipSkillData[] { new ShipSkillData() };
		pm.data = data; pm.wm = wm; pm.em = em; pm.mm = Add<MissionManager>("mm"); pm.dmm = Add<DailyMissionManager>("dmm"); pm.dm = Add<DailyRewardManager>("dm");
		return pm;
	}

	[Fact]
	public void SavedPlayerIsReadBackAndADamagedSaveStartsANewProfile()
	{
		string dir = Path.Combine(Path.GetTempPath(), "nk-save-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("NK_DATA_DIR", dir);
		var pm = Build();
		pm.LoadGameData();
		PlayerData p = (PlayerData)pm.data.player.Decode();
		p.coins = 555;
		pm.data.player = p.Encode();
		pm.wm.weapons[1].SetLevel(4);
		pm.data.tutorials[1] = 1;
		pm.SaveGameData(pm.dataFileName, true);

		var again = Build();
		again.LoadGameData();
		Assert.Equal(555, ((PlayerData)again.data.player.Decode()).coins);
		Assert.Equal(4, again.wm.weapons[1].GetLevel());
		Assert.Equal(1, again.data.tutorials[1]);

		string file = Path.Combine(dir, "naughtykitties2.dat");
		File.WriteAllText(file, File.ReadAllText(file).Substring(0, 100));
		var damaged = Build();
		damaged.LoadGameData();
		Assert.NotEqual(555, ((PlayerData)damaged.data.player.Decode()).coins);
	}
}
