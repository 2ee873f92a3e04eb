// The game's two Unity scenes ("Loader", "Game") and its Resources prefabs, built in code with the game's own components (see Wiring).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	static readonly Vector3 GamePlace = new Vector3(-8000, 0, 0);	// a run is played near y = 0 (enemies beyond |y| 800 are dropped)
	const float Spacing = 2000;

	// a queued message shows on the next frame (MessageManager.Update): the player waits for it
	static Scenes() { Engine.BusyChecks.Add(() => MessageManager.Instance() is MessageManager m && m.gameObject.activeInHierarchy && m.msgs.Count > 0 && !m.box.gameObject.activeInHierarchy); }

	public static void Register()
	{
		Application.RegisterScene("Loader", Loader);
		Application.RegisterScene("Game", Game);
	}

	// Registers the scenes, loads the loader and runs frames until "Game" is loaded and settled (the player shows the splash first).
	public static void Start()
	{
		Register();
		Application.LoadLevel("Loader");
		for (int i = 0; i < 900 && Application.loadedLevelName != "Game" && !Engine.QuitRequested; i++) Engine.Step();
		Engine.Settle();
	}

	static Camera MainCamera()
	{
		Wiring.Live.Clear();
		Wiring.Prefab = false;
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		var cam = (Camera)go.AddComponent(typeof(Camera));
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2;
		go.transform.position = new Vector3(0, 0, -200);	// behind the gacha's holder (z -100, CatSlotMachine.SlotCat) and its fade
		Wiring.Live.Add(cam);
		return cam;
	}

	static void Loader()
	{
		MainCamera();
		Wiring.Add<LevelLoadManager>(new GameObject("LevelLoadManager"));
		Wiring.Add<BugReportManager>(new GameObject("BugReportManager"));	// DontDestroyOnLoad; ConfigHelper takes the log callback after it
	}

	static void Game()
	{
		var cam = MainCamera();
		var fixedT = Wiring.Child(cam.transform, "Fixed").transform;
		fixedT.localPosition = new Vector3(0, 0, 50);
		var camParts = new[] { typeof(CameraController), typeof(CameraFade) }.Select(t => cam.gameObject.AddComponent(t)).ToList();
		Wiring.Live.AddRange(camParts);

		// singletons, in the start-up order: Database, ProfileManager, ConfigHelper first
		var first = new[] { typeof(Database), typeof(ProfileManager), typeof(ConfigHelper) };
		var types = first.Concat(typeof(Database).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract
			&& t.GetMethod("Instance", BindingFlags.Static | BindingFlags.Public, null, Type.EmptyTypes, null) != null && !first.Contains(t) && !camParts.Any(c => c.GetType() == t) && t != typeof(BugReportManager))
			.OrderBy(t => t.Name)).ToList();
		var singles = types.Select(t => new GameObject(t.Name).AddComponent(t)).ToList();
		Wiring.Live.AddRange(singles);
		var ms = (MenuSystem)singles.First(c => c is MenuSystem);
		ms.fixedTransform = fixedT;
		var player = singles.First(c => c is PlayerController);
		player.transform.position = GamePlace;
		Wiring.Add(player.gameObject, typeof(Ship), 1);
		Wiring.Add(ms.gameObject, typeof(MenuSystem), 0);
		// MenuSystem is the parent of every menu and panel (those not loaded from Resources/UI)
		foreach (var t in typeof(Database).Assembly.GetTypes().Where(t => (typeof(GameMenu).IsAssignableFrom(t) || typeof(BasePanel).IsAssignableFrom(t)) && !t.IsAbstract
			&& !Wiring.Live.Any(c => c.GetType() == t) && !t.Name.StartsWith("StoryMode") && t != typeof(StoryMissionPanel)).OrderBy(t => t.Name))
			Wiring.Add(Wiring.Child(ms.transform, t.Name), t, 1);
		var tm = (TutorialManager)singles.First(c => c is TutorialManager);
		tm.flows = Enum.GetNames(typeof(TutorialStage)).Select(n => (TutorialFlow)Wiring.Add(Wiring.Child(tm.transform, n), Named("Tutorial" + n, typeof(TutorialFlow)) ?? typeof(TutorialFlow), 1)).ToArray();
		foreach (var c in singles.Where(c => c != ms).Concat(camParts)) Wiring.Add(c.gameObject, c.GetType(), 0);
		foreach (var f in tm.flows) f.gameObject.SetActive(false);
		for (int i = 0; i < tm.flows.Length; i++) tm.flows[i].tutorialIndex = (TutorialStage)i;	// the flag each flow saves
		var cats = ms.catsMenu;	// the cat list's parts point at one another
		cats.catsMenuController.catsMenuSlotList = cats.catMenuSlotList;
		cats.catMenuSlotList.catsMenuController = cats.catsMenuController;
		foreach (var s in cats.catNormalIndexSlots) s.catMenuSlotList = cats.catMenuSlotList;
		foreach (var t in new[] { cats.tDescription, cats.tDescription1 }) t.gameObject.AddComponent(typeof(WrapText));
		cats.face.gameObject.AddComponent(typeof(Animation));
		foreach (Component d in ms.GetComponentsInChildren(typeof(CatDescription), true).Append(cats.foodSlotMenu)) Wiring.Wire(d, 1);	// made deep, past the wiring depth
		var slot = ms.catSlotMenu.slotMachine;	// the slot machine's clips: a swipe's face turns back, then the draw
		var clips = (Animation)(slot.animation ?? slot.gameObject.AddComponent(typeof(Animation)));
		slot.timerBar.transform.parent = Wiring.Child(slot.transform, "timer").transform;	// the code hides the bar's holder
		foreach (var (n, f) in new[] { ("CatSlotMachine1", "NormalFace"), ("CatSlotMachineUp", "GetCat"), ("CatSlotMachineDrop", null) })
		{
			var clip = (AnimationClip)Wiring.Blank(typeof(AnimationClip), n);
			if (f != null) clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = f });
			clips.AddClip(clip, n);
		}
		cats.foodSlotMenu.transform.parent = cats.transform;	// made first inside the old detail menu
		cats.foodSlotMenu.food = new[] { "Small Food", "Medium Food", "Large Food" }.Select((n, i) => new FoodSlot { exp = 1000 * (i + 1), foodName = n, food = Wiring.Child(cats.foodSlotMenu.transform, n) }).ToArray();
		Wiring.Wire(ms.readyMenu.shipSelectBoard.detailPanel, 1);	// made deep inside the team bar, past the wiring depth
		var rm = ms.readyMenu; var ssb = rm.shipSelectBoard; var csb = rm.catTeamBar.catSelectBar;	// one team bar and one cat list in the ready menu, as its fields point
		ssb.detailPanel.transform.parent = ssb.transform;
		var dbar = (DifficultyBar)Wiring.Add(Wiring.Child(ssb.transform, "difficultyBar"), typeof(DifficultyBar), 1);	// in the ship board its field points to: its knob slides 300 down or up
		dbar.from = -300; dbar.to = 300;
		foreach (var x in new Component[] { rm.catTeamBar.shipBoard, csb.shipBoard, ssb.catTeamBar, ssb.catSelectBar, ssb.catSelectBarForShip }) UnityEngine.Object.DestroyImmediate(x.gameObject);
		ssb.catTeamBar = rm.catTeamBar; ssb.catSelectBar = ssb.catSelectBarForShip = csb; rm.catTeamBar.shipBoard = csb.shipBoard = ssb;
		csb.transform.parent = rm.transform; csb.gameObject.SetActive(false); rm.catTeamBar.gameObject.SetActive(false);	// the ship's equip slots open the list; no code shows this bar
		ssb.skillSlot.selectBar.list = (ScrollingList)Wiring.Add(Wiring.Child(ssb.skillSlot.selectBar.transform, "list"), typeof(ScrollingList), 1);	// its own list, not the ship board it sits in
		foreach (var d in new[] { ms.catUpgradeMenu.catDescription, ms.catUpgradeMenu.upgradeCatDescription }) Wiring.Wire(d, 1);	// likewise, inside the cats menu
		var cum = ms.catUpgradeMenu;	// the next level and its price are parts of the detail and buttons the code hides at LV.MAX
		foreach (var (part, holder) in new (Component, Component)[] { (cum.upgradeCatDescription, cum.upgradeCatDetail.transform), (cum.upgradeBlueprintSprite, cum.upgradeBlueprint.transform), (cum.upgradeBlueprintText, cum.upgradeBlueprint.transform),
			(cum.upgradeBlueprint.transform, cum.upgradeBtn), (cum.textCoins, cum.upgradeBtn), (cum.iconCoin.transform, cum.upgradeBtn), (cum.iconFish.transform, cum.upgradeBtn), (cum.textFree, cum.upgradeBtn), (cum.textUpgrade, cum.upgradeBtn), (cum.bUpgrade, cum.upgradeBtn),
			(cum.upgradeToMaxText.transform, cum.upgradeToMaxBtn), (cum.upgradeToMaxFish.transform, cum.upgradeToMaxBtn), (cum.upgradeToMaxFishNum, cum.upgradeToMaxBtn), (cum.textBuyPrice, cum.upgradeToMaxBtn) })
			part.transform.parent = holder.transform;
		var sum = ms.shipUpgradeMenu;	// its own two ship details, before and after the upgrade
		sum.originShipDetail = (ShipDetailPanel)Wiring.Add(Wiring.Child(sum.transform, "originShipDetail"), typeof(ShipDetailPanel), 1);
		sum.upgradedShipDetail = (ShipDetailPanel)Wiring.Add(Wiring.Child(sum.transform, "upgradedShipDetail"), typeof(ShipDetailPanel), 1);
		tm.curTutorial = null;	// none running until a Check* starts one
		ms.readyPanel = ms.readyPanelChina = ms.GetComponentsInChildren<ReadyPanelChina>()[0];	// the China build's ready panel, as MenuSystem.Awake sets it
		ms.readyPanelGlobal = ms.GetComponentsInChildren<ReadyPanelGlobal>()[0];

		// places: each menu its own spot (the camera moves there), panels and the in-game UI fixed to the camera
		foreach (var p in Wiring.Live.Where(c => (c is GameMenu || c is BasePanel) && InMenu(c.transform.parent)).ToList()) p.transform.parent = ms.transform;	// made inside the menu that named it first
		int k = 0;
		foreach (Transform t in ms.transform)
		{
			bool menu = t.GetComponent(typeof(GameMenu));
			if (menu) t.position = new Vector3(Spacing * ++k, 0, 0);
			else t.parent = fixedT;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0);
			t.gameObject.SetActive(t == ms.titleMenu.transform);
		}
		foreach (GameMenu m in ms.GetComponentsInChildren(typeof(GameMenu), true)) if (m.navigate) m.navigate.transform.parent = fixedT;	// the lift bar is on the screen, not in its menu: a hidden menu can slide away
		foreach (var p in Wiring.Live.Where(c => !singles.Contains(c) && c.gameObject.activeInHierarchy && c.gameObject != cam.gameObject).ToList())
			if (!p.transform.IsChildOf(fixedT) && !InMenu(p.transform)) { p.transform.parent = fixedT; p.transform.localPosition = Vector3.zero; p.gameObject.SetActive(false); }
		ms.inGameUI.transform.parent = ms.inGameMenu.transform;
		ms.inGameUI.gameObject.SetActive(true);
		ms.fishPanel.redeemPanel.gameObject.SetActive(false);	// opens on ShowMenu
		var ch = (ConfigHelper)singles.First(c => c is ConfigHelper);
		foreach (var t in new[] { ch.tMissionCount, ch.tMissionCount2 }) t.transform.parent = Wiring.Child(ms.readyMenu.transform, t.name + "Bubble").transform;	// the code hides the bubble, not ConfigHelper
		ms.inGameMenu.transform.localPosition = new Vector3(0, 0, 105);	// behind the panels and the gacha's fade
		ms.infoMenu.transform.localPosition = new Vector3(0, 0, 103);
		ms.readyMenu.discountBtn.gameObject.SetActive(false);	// shown by DiscountPanel.ShowMenu while a discount runs
		var np = ms.resultMenu.newbiePanel.transform; np.parent = fixedT; np.localPosition = Vector3.zero; np.gameObject.SetActive(false);	// a panel of its own (no code opens it)
		var dmp = ms.readyMenu.dailyMissionPanel;	// an item for each daily mission; chests count from 1
		Wiring.Grow(dmp, "missionItems", ConfigHelper.Instance().dailyMissionConfig.configData.Length);
		foreach (var f in new[] { "presentBlocks", "presentButtons", "presentGotButtons" }) Wiring.Grow(ms.presentMenu, f, 6);	// PRESENT_SHOW_NUM
		for (int i = 0; i < dmp.chests.Length; i++) { var c = dmp.chests[i]; c.chestID = i + 1; c.dmp = dmp; c.boxCollider = (BoxCollider)c.chestBtn.collider; }	// the chest's own button
		((MessageManager)singles.First(c => c is MessageManager)).box.transform.localPosition = new Vector3(0, 0, -18);	// dialogs in front of the panels (as a panel, 6 nearer below: -24)
		foreach (var b in ms.bagPanel.bagPanel.boards) Wiring.Add(b, typeof(BagBoard), 1);	// the bag's pages
		foreach (var b in ms.bagPanel.bagPanel.boards) foreach (var s in b.GetComponent<BagBoard>().items) s.bagBoard = b.GetComponent<BagBoard>();	// each slot's page
		tm.skipBtn.transform.parent = ms.inGameUI.transform;
		tm.skipBtn.gameObject.SetActive(false);	// shown by the tutorial
		tm.finger.gameObject.SetActive(false);	// shown while a tip points
		tm.skipBtn.transform.position += new Vector3(0, 0, cam.transform.position.z + 45 - tm.skipBtn.transform.position.z);	// before the blocker: a tip's highlight can be skipped
		var rpc = ms.readyPanelChina;	// one cat bar, in a place where the panel's show position (local y -1500) is on screen
		foreach (var id in new[] { "ITEM_0", "ITEM_1", "ITEM_2", "ITEM_3" }) { var ps = (ShipSkillPurchaseSlot)Wiring.Add(Wiring.Child(rpc.transform, id), typeof(ShipSkillPurchaseSlot), 1); ps.keyID = id; ps.tValue.text = ConfigHelper.Instance().itemConfig.GetItemData(id).fish.ToString(); }	// the items to take along (no field holds them), with their fish price
		rpc.catSelectBar.gameObject.SetActive(false);	// others found it when wired
		rpc.catSelectBar = rpc.catTeamBar.catSelectBar;
		ms.levelPanel.gameObject.SetActive(true);	// active in the scene: its Awake hides it
		foreach (var bar in new[] { rpc.catTeamBar, ms.levelPanel.catTeamBar }) { UnityEngine.Object.DestroyImmediate(bar.shipBoard.gameObject); UnityEngine.Object.DestroyImmediate(bar.catSelectBar.shipBoard.gameObject); bar.catSelectBar.gameObject.SetActive(false); }	// cats only (the ship is fixed); the cat list opens from a slot
		rpc.transform.parent = Wiring.Child(fixedT, "readyPanelPlace").transform;
		rpc.transform.parent.localPosition = new Vector3(0, 1500, 0);
		tm.skillButton = ms.inGameUI.fireBtn.gameObject;
		ms.readyMenu.presentBtn.transform.parent = ms.readyMenu.liBaoObj.transform;	// the gift box the GetGift tutorial brings forward
		ms.resultMenu.screenShotPanel.curTex = null;	// no shot taken yet
		ms.resultMenu.missionPanel.transform.parent = fixedT;	// shown before the result menu, not inside it
		ms.resultMenu.missionPanel.gameObject.SetActive(false);
		ms.resultMenu.missionPanel.clearObj.AddComponent(typeof(Animator));
		foreach (Component p in ms.resultMenu.GetComponentsInChildren(typeof(BasePanel), true)) p.gameObject.SetActive(false);
		ms.levelUpPanel.transform.parent = fixedT;	// the story result shows it too, while the endless result is hidden
		Database.Instance().screenShot = null;	// taken in a run
		ms.resultMenu.shareBtn.gameObject.AddComponent(typeof(UILayout));
		var shop = (ShopManager)singles.First(c => c is ShopManager);	// buttons in the panels they belong to; the fish packs' "save" labels on their buttons, shown when due
		foreach (var (b, p) in new (Component, Component)[] { (shop.fishFreeBtn, ms.fishPanel), (shop.coinsFreeBtn, ms.coinPanel), (shop.staminaFreeBtn, ms.staminaPanel), (ms.fishPanel.logoutBtn, ms.fishPanel.userPanel.transform), (ms.fishPanel.userBtn, ms.fishPanel.userPanel.transform), (ms.resultMenu.screenShotBtn, ms.resultMenu.screenShotPanel) })
		{ b.transform.parent = p.transform; b.transform.localPosition = Vector3.zero; }
		for (int i = 0; i < 4; i++) { var h = Wiring.Child(ms.fishPanel.shopItemBtns[i].transform, "save"); shop.shopPacks[i].tSave.transform.parent = h.transform; h.SetActive(false); }
		foreach (var g in new Component[] { ms.coinPanel.shopItemBtns[3], ms.staminaPanel.shopItemBtns[3], ((ShipBoard)ms.readyMenu.shipSelectBoard).freeUpgradeBtn, ms.dailyRewardPanel.questionMenu, tm.pauseButton }) g.gameObject.SetActive(false);	// no code shows these (the panels use three packs)
		var dm = (DialogManager)singles.First(c => c is DialogManager);	// the cat's result tips: "have a try" slides to an upgrade
		dm.resultTips = new[] { "SlideToGotoUpgradeCats", "SlideToGotoUpgradeShip" }.Select(f => new DialogInfo { dialogInfo = f, funcObj = ms.resultMenu.gameObject, funcName = f }).ToArray();
		dm.db.transform.parent = fixedT;
		dm.db.transform.localPosition = new Vector3(0, 0, -24);	// in front of the result
		dm.db.gameObject.SetActive(false);
		ms.transform.position = new Vector3(0, 3000, 0);	// the story map's place (menuTargets[3]), away from the managers' own buttons at the origin
		var cc = (CameraController)camParts[0];
		var gamePlace = Wiring.Child(null, "GamePlace").transform;
		gamePlace.position = GamePlace;
		cc.menuTargets = new[] { gamePlace, ms.readyMenu.cameraTarget, ms.titleMenu.cameraTarget, ms.transform };
		cc.blocker.block = true;
		Wiring.Button(cc.blocker.gameObject, new Vector3(Screen.width, Screen.height, 1));
		cc.blocker.transform.localPosition = new Vector3(0, 0, 48);	// behind the panels and tips (camera z + 44 and nearer), the skip button (+ 45) and what the tutorials bring forward, before the story panels (+ 50), the in-game UI (+ 155) and the menus
		// a panel in front of the fixed menus (result, pause), one opened over a panel in front of that: each one's fade (its z + 4 or 5) covers what is behind
		foreach (Transform t in fixedT) t.localPosition += new Vector3(0, 0, t.GetComponent(typeof(BasePanel)) || t.name == "readyPanelPlace" ? -6 : 0) * ("fishPanel coinPanel staminaPanel waitingPanel sharePanel levelupPanel selectFoodPanel languagePanel EnemyDetailPanel".Split(' ').Contains(t.name) ? 2 : 1);
		cc.blocker.gameObject.SetActive(false);
		cc.fadePrefab.gameObject.SetActive(false);
		Wiring.Button(cc.fadePrefab.gameObject, new Vector3(Screen.width, Screen.height, 1));	// the dark screen behind a panel: a blocking button keeps taps from the buttons behind
		((CustomButton)cc.fadePrefab.gameObject.AddComponent(typeof(CustomButton))).block = true;
		((InputManager)singles.First(c => c is InputManager)).aim.target = null;
		var title = ms.titleMenu.cameraTarget.position;
		cam.transform.position = new Vector3(title.x, title.y, cam.transform.position.z);
		foreach (var c in singles.Append(cc)) Layout(c.transform.root == c.transform ? c.transform : null, fixedT, ms.transform);
		Prefabs(fixedT);
		Run(ms, (PlayerController)player);
	}

	// Each button gets its own screen spot on its place (menu, camera-fixed panel or prefab), 120 px apart; panels sit between menu spots.
	static void Layout(Transform root, Transform fixedT, Transform menus)
	{
		if (root == null) return;
		var count = new Dictionary<Transform, int>();
		foreach (CustomButton b in root.GetComponentsInChildren(typeof(CustomButton), true))
		{
			if (b.block) continue;
			var place = b.transform;
			while (place.parent != null && place.parent != fixedT && place.parent != menus && place != root) place = place.parent;
			count.TryGetValue(place, out int i);
			count[place] = i + 1;
			float off = place.IsChildOf(fixedT) ? 60 : 0, x = -360 + 120 * (i % 7) + 24 * (i / 35 % 5) + off, y = 240 - 120 * (i / 7 % 5) - 24 * (i / 175 % 5) + off;
			var p = place.position;
			b.transform.position = new Vector3(p.x + x, p.y + y, b.transform.position.z);
		}
	}

	// The run: enemies come in from the right of the ship, the cat doors and the temp slot sit at the bottom of the in-game UI, the ship
	// carries four cat seats (EquipSlot); all take drags (tag DragItem, layer 8; a seat reaches 100 up, where the dragged cat is drawn).
	static void Run(MenuSystem ms, PlayerController player)
	{
		var em = EnemyManager.Instance();
		em.transform.position = GamePlace + new Vector3(1000, 0, 0);
		em.startDist = 900;
		em.enemyDetailBtn.gameObject.SetActive(false);	// shown by SetupCurLevel when a new enemy is due
		em.enemyDetailPanel.tDescription.gameObject.AddComponent(typeof(WrapText));	// the new enemy's card wraps its text
		Wiring.Grow(em, "customPath", Enum.GetValues(typeof(EnemyPath)).Length);	// a path per EnemyPath (a boss's guns take theirs)
		Wiring.Grow(AudioManager.Instance(), "moneyClip", 2);	// a kill's coins; a boss's
		Wiring.Grow(AudioManager.Instance(), "catAngry", 3);	// the slot machine's cat cries [1] or [2] by the swipe's speed
		((BoxCollider)player.collider).size = new Vector3(300, 200, 100);
		player.collider.isTrigger = true;
		player.tag = "Player";	// enemy guns aim at it
		var cp = player.ship.comboshipPos;	// the combo ship comes in from the left to its place above the ship, and leaves that way
		cp.startPos.localPosition = cp.hidePos.localPosition = new Vector3(-1200, 250, 0); cp.pos.localPosition = new Vector3(0, 250, 0);
		player.ship.fire.itemName = "ITEM_1";	// each cannon shot uses a Cannon item
		player.ship.fire.shipSkill = ShipSkillType.Cannon;
		player.ship.fire.interval = 5;
		var cannon = (CannonSkill)player.ship.fire.gameObject.AddComponent(typeof(CannonSkill));	// its shells
		cannon.bomb = (GameObject)Resources.Load("Shots/FishBomb", typeof(GameObject));
		cannon.count = 3;
		InputManager.Instance().target = null;	// no enemy tapped yet: cats pick theirs in range
		GameManager.Instance().puaseBtn.transform.parent = ms.inGameUI.transform;
		GameManager.Instance().puaseBtn.transform.localPosition = new Vector3(420, 280, -1);
		var pause = GameManager.Instance().pauseMenu;	// its buttons below the mission panel it shows
		pause.homeBtn.transform.localPosition = new Vector3(-120, 180, -1);
		pause.resumeBtn.transform.localPosition = new Vector3(120, 180, -1);
		pause.missionPanel = (MissionPanel)Wiring.Add(Wiring.Child(pause.transform, "missionPanel"), typeof(MissionPanel), 1);	// its own, a board without buttons
		foreach (var b in new[] { pause.missionPanel.backBtn, pause.missionPanel.okBtn }) UnityEngine.Object.DestroyImmediate(b.gameObject);
		var pm = ms.presentMenu; var sl = pm.scrollingList;	// the present pages side by side on the scrolled list, a screen apart, each with its own buttons
		sl.target.parent = pm.transform; sl.target.localPosition = Vector3.zero; sl.direction = ScrollingDirection.Horizontal; sl.blockNum = 6; sl.blockSize = Screen.width; sl.start = 6 * Screen.width;
		for (int i = 0; i < 6; i++)
		{
			var page = pm.presentBlocks[i].transform; page.parent = sl.target; page.localPosition = new Vector3((i + 0.5f) * Screen.width, 0, 0);
			foreach (var b in new[] { pm.presentButtons[i].transform, pm.presentGotButtons[i].transform }) { var off = b.position - pm.transform.position; b.parent = page; b.localPosition = new Vector3(off.x, off.y, 0); }
		}
		var ocm = ms.openChestMenu;	// shown over the in-game UI: its buttons between those; a slot's open clip shows the chest's content, then ends
		ocm.transform.localPosition += new Vector3(60, -60, 0);
		var open = (AnimationClip)Wiring.Blank(typeof(AnimationClip), "uiOpenChest");
		open.AddEvent(new AnimationEvent { time = 0.2f, functionName = "AfterOpenAnim" });
		open.AddEvent(new AnimationEvent { time = 0.4f, functionName = "AfterAnim" });
		foreach (var s in ocm.chestSlots) ((Animator)s.gameObject.AddComponent(typeof(Animator))).AddClip(open, "uiOpenChest");
		var slots = ms.inGameUI.weaponSlots.Cast<Component>().Append(WeaponManager.Instance().tempws)
			.Concat(Enumerable.Range(0, 4).Select(i => Wiring.Add(Wiring.Child(player.transform, "equipSlots" + i), typeof(EquipSlot), 1))).Append(player.ship.comboShip.equipSlot).ToArray();	// the combo ship's seat too (the tutorial shows it at its slot tip)
		for (int i = 0; i < slots.Length; i++)
		{
			bool seat = slots[i] is EquipSlot;
			if (!seat) slots[i].transform.parent = ms.inGameUI.transform;
			slots[i].transform.localPosition = seat ? new Vector3(100 * i - 650, -20, -1) : new Vector3(120 * i - 400, -270, -1);
			Wiring.Button(slots[i].gameObject, new Vector3(90, seat ? 160 : 200, 50));
			slots[i].tag = "DragItem";
			((DragItem)slots[i].GetComponent(typeof(DragItem))).empty = true;
		}
		foreach (EquipSlot seat in player.GetComponentsInChildren(typeof(EquipSlot), true)) { UnityEngine.Object.Destroy(seat.weaponObj); seat.weaponObj = null; seat.weapon = null; }	// no cat seated yet
	}

	static bool InMenu(Transform t)
	{
		for (; t != null; t = t.parent) if (t.GetComponent(typeof(GameMenu))) return true;
		return false;
	}

	static GameObject Prefab(string path, Type root, Transform fixedT, params Type[] more)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		foreach (var t in more.Where(t => t != null)) go.AddComponent(t);
		Wiring.PrefabRoot = root;
		foreach (var t in more.Prepend(root).Where(t => t != null)) Wiring.Add(go, t, 0);
		if (fixedT != null) { go.transform.parent = fixedT; go.transform.localPosition = Vector3.zero; }
		Layout(go.transform, fixedT, null);
		Resources.RegisterPrefab(path, go);
		go.SetActive(true);
		return go;
	}

	static readonly Dictionary<string, string> Shots = new Dictionary<string, string> { { "bullet", "Bullet" }, { "missle", "Missle" }, { "barrage", "Barrage" }, { "fang", "Fang" }, { "forzenShell", "FrozenShell" }, { "ballPrefab", "DragonBall" }, { "PandaController.ballPrefab", "QigongBall" }, { "coin", "CoinsBullet" },
		{ "bulletObjs", "Bullet" }, { "missleObjs", "Missle" }, { "barrageObjs", "Barrage" }, { "fangObjs", "Fang" }, { "frozenShellObj", "FrozenShell" } };	// one per cat level
	static Component Arm(Component gun, WeaponFlag side)	// a gun's side and projectile prefab
	{
		gun.GetType().GetField("flag")?.SetValue(gun, side);
		var made = new Dictionary<string, GameObject>();	// one prefab of each shot a gun fires
		foreach (var f in Wiring.Fields(gun.GetType()).Where(f => Shots.ContainsKey(f.Name)))
		{
			var name = Shots.GetValueOrDefault(gun.GetType().Name + "." + f.Name, Shots[f.Name]);
			var shot = made.TryGetValue(name, out var m) ? m : made[name] = Prefab("Shots/" + name, Named(name, typeof(Component)), null);
			f.SetValue(gun, f.FieldType.IsArray ? Enumerable.Repeat(shot, 10).ToArray() : (object)shot);
		}
		return gun;
	}

	static AnimationClip Clip(string name, params string[] events)	// a clip sending its events 0.2 s apart
	{
		var clip = (AnimationClip)Wiring.Blank(typeof(AnimationClip), name);
		for (int i = 0; i < events.Length; i++) clip.AddEvent(new AnimationEvent { time = 0.2f * i, functionName = events[i] });
		return clip;
	}

	static Type Named(string name, Type baseType)
	{
		return typeof(Database).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract);
	}

	static string Key(string s) { return s.Replace("Controller", "").Replace("Cat", "").ToLowerInvariant(); }

	static void Prefabs(Transform fixedT)
	{
		Wiring.Prefab = true;
		var story = Prefab("UI/StoryModeMenu", typeof(StoryModeMenu), null).GetComponent<StoryModeMenu>();
		for (int i = 0; i < 30; i++) story.levelPoints[i].transform.localPosition = new Vector3(-405 + 90 * (i % 10), 120 - 120 * (i / 10), 0);	// the map: a chapter a row
		for (int i = 0; i < 3; i++) { story.endlessLevelPoints[i].transform.localPosition = new Vector3(-300 + 300 * i, -240, 0); story.cheatBtns[i].transform.localPosition = new Vector3(120 * i, 240, 0); }
		story.scrollingList.transform.localPosition = new Vector3(0, 0, 10);
		story.gameObject.SetActive(false);
		foreach (var n in new[] { "StoryModeReadyPanel", "MenuBackground", "StoryMissionPanel", "StoryModeResultMenu" })
			Prefab("UI/" + n, Named(n, typeof(MonoBehaviour)), fixedT).SetActive(n == "MenuBackground");
		var smr = ((GameObject)Resources.Load("UI/StoryModeResultMenu")).GetComponent<StoryModeResultMenu>();
		smr.shareBtn.gameObject.AddComponent(typeof(UILayout));
		smr.screenShotBtn.transform.parent = smr.screenShotPanel.transform;	// hidden with its panel while there is no shot, as the endless result's
		foreach (var n in new[] { "cn_2", "kr", "jp", "en" }) Prefab("UI/Logo/Logo_" + n, null, null, typeof(exSprite));
		foreach (var n in Enum.GetNames(typeof(EnemyType)).Where(n => (int)Enum.Parse(typeof(EnemyType), n) < 100).Append("DropBomb"))
		{
			var g = Prefab("Enemy/" + n, Named(n, typeof(Enemy)) ?? (n == "DropBomb" ? typeof(DropBomb) : n == "EnemyBomb2" ? typeof(EnemyTapBomb) : typeof(Enemy)), null, typeof(Entity));	// the second bomb: a tap defuses it
			((BoxCollider)g.collider).size = new Vector3(60, 60, 60);
			g.collider.isTrigger = true;	// hits are trigger messages (ship, shots, cats' range)
			((Entity)g.GetComponent(typeof(Entity))).alive = true;
			if (n != "DropBomb") g.tag = "Enemy";	// a bomber's bomb is no Enemy: shots and the ship pass it
			g.layer = 8;
			var e = g.GetComponent(typeof(Enemy));	// an armed enemy carries its gun; its HP bar sits in a holder the enemy hides
			if (e) ((Enemy)e).bar.transform.parent = Wiring.Child(g.transform, "barHolder").transform;
			if (e) Resources.RegisterPrefab("Enemy/" + n + "Preview", ((Enemy)e).preview);	// the card's picture: a prefab, not a part of the enemy
			if (e is EnemyBomber eb) { UnityEngine.Object.DestroyImmediate(eb.launcher.dropBomb.gameObject); eb.launcher.dropBomb = null; }	// the launcher makes its bombs from Enemy/DropBomb
			if (e) foreach (var f in Wiring.Fields(e.GetType()).Where(f => typeof(WeaponController).IsAssignableFrom(f.FieldType) && f.GetValue(e) == null))
				f.SetValue(e, Arm(Wiring.Add(Wiring.Child(g.transform, f.Name), f.FieldType, 1), WeaponFlag.Enemy));
		}
		var db = Database.Instance();
		for (int i = 1; i <= 6; i++)
		{
			var info = Prefab("GamePlay/ship" + i + "_Previews", typeof(ShipInfo), null).GetComponent<ShipInfo>();
			info.id = i <= db.ships.Length ? db.ships[i - 1].id : 0;
			UnityEngine.Object.DestroyImmediate(info.catSelectBar.gameObject);	// the board gives it its own
		}
		db.shipPreview = Enumerable.Range(1, 6).Select(i => (GameObject)Resources.Load("GamePlay/ship" + i + "_Previews", typeof(GameObject))).ToArray();	// a bought ship's picture
		foreach (var s in db.shipSkills.Where(s => s.skillObj == null))	// a skill's own part sets its hooks; its bag item, its cooldown
		{
			var k = (ShipSkill)(s.skillObj = Prefab("Skills/" + s.type, Named(s.type + "Skill", typeof(MonoBehaviour)) ?? typeof(ShipSkill), null, typeof(ShipSkill))).GetComponent(typeof(ShipSkill));
			k.shipSkill = s.type; k.interval = 10;
			k.itemName = db.itemInfos.FirstOrDefault(i => i.name == s.type.ToString())?.id ?? "";	// the item of its name
		}
		var shield = ((ShieldSkill)db.shipSkills[(int)ShipSkillType.Shield].skillObj.GetComponent(typeof(ShieldSkill))).shield;	// a trigger around the ship, off until used
		((SphereCollider)shield.AddComponent(typeof(SphereCollider))).radius = 300;
		shield.collider.isTrigger = true;
		shield.tag = "Shield";
		shield.SetActive(false);
		((FishBomb)Prefab("Shots/FishBomb", typeof(FishBomb), null, typeof(Entity)).GetComponent(typeof(FishBomb))).toDestroy = true;	// the cannon's shell
		var wm = WeaponManager.Instance();
		var controllers = typeof(Database).Assembly.GetTypes().Where(t => typeof(WeaponController).IsAssignableFrom(t) && !t.IsAbstract).ToList();
		if (wm.weapons.Length == 0)
			wm.weapons = Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>().Where(t => t != WeaponType.None).Select(t => new Weapon { name = t.ToString(), index = (int)t, type = t }).ToArray();
		foreach (var w in wm.weapons.Where(w => w.prefab == null))
			w.prefab = Prefab("Cats/" + w.type, typeof(CatController), null, controllers.FirstOrDefault(c => Key(c.Name) == Key(w.type.ToString())) ?? controllers.FirstOrDefault(c => c == typeof(WeaponController)), w.type == WeaponType.FireGun ? typeof(FireGunController) : w.type == WeaponType.LaserGun ? typeof(LaserGunController) : null);	// the fire and laser cats' own controllers are no WeaponControllers
		foreach (exSpriteAnimation a in wm.weapons[(int)WeaponType.BeamGun].prefab.GetComponentsInChildren(typeof(exSpriteAnimation), true))
			while (a.animations.Count < 3) a.animations.Add((exSpriteAnimClip)Wiring.Blank(typeof(exSpriteAnimClip), "clip"));	// its beam clips by level
		var bg = (BeamGunController)wm.weapons[(int)WeaponType.BeamGun].prefab.GetComponent(typeof(BeamGunController));
		bg.target = null;	// found in its range
		var band = (BoxCollider)bg.beam.gameObject.AddComponent(typeof(BoxCollider));	// the beam: a band to the right
		band.isTrigger = true; band.size = new Vector3(2000, 780, 100); band.center = new Vector3(1000, 0, 0);	// across the lane the enemies come in (EnemyManager: y ±360)
		foreach (var w in wm.weapons)	// what a drag shows
			((DragCat)Wiring.Add(((CatController)w.prefab.GetComponent(typeof(CatController))).deadBody, typeof(DragCat), 1)).ballon.gameObject.AddComponent(typeof(Animator));
		foreach (var w in wm.weapons) { var r = (SphereCollider)Arm(w.prefab.GetComponent(typeof(WeaponController)), WeaponFlag.Player).collider; r.radius = 1000; r.isTrigger = true; }	// its range
		var dc = (DragonBallController)wm.weapons[(int)WeaponType.Dragonball].prefab.GetComponent(typeof(DragonBallController));
		dc.gun.localEulerAngles = new Vector3(0, 0, -90);	// its balls fly up the gun: to the right, a ball 100 across
		((BoxCollider)dc.ballPrefab[0].collider).size = new Vector3(100, 100, 100);
		var burst = (SphereCollider)((Barrage)((BarrageLauncherController)wm.weapons[(int)WeaponType.BarrageLauncher].prefab.GetComponent(typeof(BarrageLauncherController))).barrage.GetComponent(typeof(Barrage))).explosion.gameObject.AddComponent(typeof(SphereCollider));
		burst.radius = 100; burst.isTrigger = true;	// a barrage shot's burst, around the point it flies to (100 from its target)
		var blast = (SphereCollider)Prefab("Shots/QigongExplosion", typeof(QigongExplosion), null).AddComponent(typeof(SphereCollider));	// the panda's ball bursts into a smoke that holds and hurts the enemies in it
		blast.radius = 150; blast.isTrigger = true;
		((QigongBall)((PandaController)wm.weapons[(int)WeaponType.PandaCat].prefab.GetComponent(typeof(PandaController))).ballPrefab[0].GetComponent(typeof(QigongBall))).explosionObj = blast.gameObject;
		var ray = (BoxCollider)((Fang)((FunnelController)wm.weapons[(int)WeaponType.Funnel].prefab.GetComponent(typeof(FunnelController))).fang.GetComponent(typeof(Fang))).beam.gameObject.AddComponent(typeof(BoxCollider));
		ray.isTrigger = true; ray.size = new Vector3(40, 400, 100); ray.center = new Vector3(0, 200, 0);	// the fang's beam: up from the fang, which turns to its target
		foreach (var w in wm.weapons) if (w.prefab.GetComponent(typeof(MachineGunController)) is MachineGunController mg) mg.bulletTransform.parent = mg.gun;	// shots leave the turning gun
		var fg = (FireGunController)wm.weapons[(int)WeaponType.FireGun].prefab.GetComponent(typeof(FireGunController));
		fg.fire.transform.parent = fg.fireGun;	// the flame leaves the turning gun, up along it (the gun turns it to the right)
		var flame = (BoxCollider)fg.fire.gameObject.AddComponent(typeof(BoxCollider));	// the fire cat's flame: its reach
		flame.size = new Vector3(100, 800, 100); flame.center = new Vector3(0, 400, 0);
		flame.isTrigger = true;
		foreach (var (t, field, relay, state, events) in new[] { (WeaponType.FrozenGun, "catAnimation", typeof(FrozenShellAnimEvent), "FrozenCat_attack_Animation", "LaunchShell"), (WeaponType.RichCat, "guardAnimation", typeof(RichCatGuardAnimation), null, "Attack"),
			(WeaponType.RepairCat, "repairAnimation", typeof(RepairCatAnimation), null, "SelectTool PlaySound Ready"), (WeaponType.PandaCat, "anim", typeof(PandaAttackAnimation), "CAT13_attack", "Attack"), (WeaponType.Dragonball, "actionAnimatino", typeof(DragonBallFireAction), null, "Fire ActionFinish") })
		{	// the cats that attack through their animation's events: a relay on the animation's object passes them to the cat's controller
			var gun = wm.weapons[(int)t].prefab.GetComponents(typeof(MonoBehaviour)).First(c => c.GetType().GetField(field) != null);
			var a = (Component)gun.GetType().GetField(field).GetValue(gun);
			Wiring.Add(a.gameObject, relay, 1);
			var names = events.Split(' ');
			if (a is exSpriteAnimation sa) { sa.defaultAnimation.eventInfos.AddRange(names.Select((n, i) => new exSpriteAnimClip.EventInfo { time = 0.2f * i, methodName = n })); continue; }
			var clip = Clip(state ?? field, names);
			if (a is Animator am) { am.AddClip(clip, state); ((Animation)a.gameObject.AddComponent(typeof(Animation))).clip = Clip("CAT13_idle", "Ready"); }	// the panda's first state, played as it comes
			else { ((Animation)a).AddClip(clip, clip.name); if (state == null) ((Animation)a).clip = clip; }
		}
		foreach (var w in wm.weapons)
		{
			Resources.RegisterPrefab("Cats/" + w.type + "Dead", ((CatController)w.prefab.GetComponent(typeof(CatController))).deadBody);	// a prefab, not a part of the cat
			var pv = (GameObject)UnityEngine.Object.Instantiate(w.prefab);	// the menus' attack preview: the cat, marked as a preview
			((CatController)pv.GetComponent(typeof(CatController))).isCatPreview = true;
			Resources.RegisterPrefab("Cats/" + w.type + "Preview", pv);
			((CatController)w.prefab.GetComponent(typeof(CatController))).attackPreview = pv;
		}
		var block = Prefab("UI/PropertyBlock", typeof(PropertyBlock), null);
		var listItem = Prefab("UI/ListItem", typeof(ListItem), null);	// a row of the ship-item shop
		listItem.GetComponent<ListItem>().tDescription.gameObject.AddComponent(typeof(WrapText));
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform })
		{
			foreach (PropertyGroup g in root.GetComponentsInChildren(typeof(PropertyGroup), true)) g.prefab = block;
			foreach (ItemList l in root.GetComponentsInChildren(typeof(ItemList), true)) l.itemObject = listItem;
		}
		var teamSlot = Prefab("UI/CatTeamSlot", typeof(CatTeamSlot), null);
		var srp = ((GameObject)Resources.Load("UI/StoryModeReadyPanel")).GetComponent<StoryModeReadyPanel>();	// its team bar: cats only, the ship is a preview
		srp.catSelectBar = srp.catTeamBar.catSelectBar.gameObject;
		srp.catTeamBar.shipBoard.gameObject.SetActive(false);
		srp.catTeamBar.shipBoard = null;
		var missionItem = Prefab("UI/MissionItem", typeof(MissionItem), null);
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform, srp.transform }.Concat(new[] { "StoryModeResultMenu", "StoryMissionPanel" }.Select(n => ((GameObject)Resources.Load("UI/" + n)).transform))) foreach (MissionBoard b in root.GetComponentsInChildren(typeof(MissionBoard), true)) b.missionItemPrefab = missionItem;
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform, ((GameObject)Resources.Load("UI/StoryModeReadyPanel")).transform }) foreach (CatTeamBar b in root.GetComponentsInChildren(typeof(CatTeamBar), true)) b.teamSlotObj = teamSlot;
		var selectSlot = Prefab("UI/CatSelectSlot", typeof(CatSelectSlot), null).GetComponent<CatSelectSlot>();	// a cat list's slot, copied for each cat
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform, srp.transform }) foreach (CatSelectBar b in root.GetComponentsInChildren(typeof(CatSelectBar), true)) { UnityEngine.Object.DestroyImmediate(b.selectSlotObj.gameObject); b.selectSlotObj = selectSlot; }
		var itemSlot = Prefab("UI/ItemSelectSlot", typeof(ItemSelectSlot), null).GetComponent<ItemSelectSlot>(); var shopSlot = Prefab("UI/ItemSelectBtn", typeof(ItemSelectSlot), null).GetComponent<ItemSelectSlot>();
		shopSlot.isItemBtn = true;	// an item list's first slot opens the item shop
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform }) foreach (ItemSelectBar b in root.GetComponentsInChildren(typeof(ItemSelectBar), true)) { UnityEngine.Object.DestroyImmediate(b.selectSlotObj.gameObject); UnityEngine.Object.DestroyImmediate(b.selectBtnObj.gameObject); b.selectSlotObj = itemSlot; b.selectBtnObj = shopSlot; }
		foreach (var d in db.itemInfos.Where(d => d.graphics == null)) d.graphics = (exSprite)Wiring.Child(db.transform, d.id).AddComponent(typeof(exSprite));
		foreach (var d in db.shipSkills.Where(d => d.graphics == null)) d.graphics = (exSprite)Wiring.Child(db.transform, d.type.ToString()).AddComponent(typeof(exSprite));
		MenuSystem.Instance().dailyRewardPanel.list.itemObj = Prefab("UI/RewardItem", typeof(RewardItem), null);
		var chest = Prefab("GamePlay/Chest", typeof(DropChestAnimHandler), null, typeof(Animation));	// a boss's chest: drops, then flies to the HUD's count
		var drop = (AnimationClip)Wiring.Blank(typeof(AnimationClip), "ChestDrop");
		drop.AddEvent(new AnimationEvent { time = 0.5f, functionName = "AfterChestDroped" });
		chest.animation.clip = drop;
		MenuSystem.Instance().inGameUI.chestPrefab = chest;
		Wiring.Prefab = false;
	}
}
