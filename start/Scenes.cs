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
		go.transform.position = new Vector3(0, 0, -100);
		Wiring.Live.Add(cam);
		return cam;
	}

	static void Loader()
	{
		MainCamera();
		Wiring.Add<LevelLoadManager>(new GameObject("LevelLoadManager"));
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
			&& t.GetMethod("Instance", BindingFlags.Static | BindingFlags.Public, null, Type.EmptyTypes, null) != null && !first.Contains(t) && !camParts.Any(c => c.GetType() == t))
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
		var cats = ms.catsMenu;	// the cat list's parts point at one another
		cats.catsMenuController.catsMenuSlotList = cats.catMenuSlotList;
		cats.catMenuSlotList.catsMenuController = cats.catsMenuController;
		foreach (var s in cats.catNormalIndexSlots) s.catMenuSlotList = cats.catMenuSlotList;
		foreach (var t in new[] { cats.tDescription, cats.tDescription1 }) t.gameObject.AddComponent(typeof(WrapText));
		cats.face.gameObject.AddComponent(typeof(Animation));
		tm.curTutorial = null;	// none running until a Check* starts one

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
		foreach (var p in Wiring.Live.Where(c => !singles.Contains(c) && c.gameObject.activeInHierarchy && c.gameObject != cam.gameObject).ToList())
			if (!p.transform.IsChildOf(fixedT) && !InMenu(p.transform)) { p.transform.parent = fixedT; p.transform.localPosition = Vector3.zero; p.gameObject.SetActive(false); }
		ms.inGameUI.transform.parent = ms.inGameMenu.transform;
		ms.inGameUI.gameObject.SetActive(true);
		ms.fishPanel.redeemPanel.gameObject.SetActive(false);	// opens on ShowMenu
		ms.inGameMenu.transform.localPosition = new Vector3(0, 0, 5);	// behind the panels
		ms.infoMenu.transform.localPosition = new Vector3(0, 0, 3);
		tm.skipBtn.transform.parent = ms.inGameUI.transform;
		tm.skillButton = ms.inGameUI.fireBtn.gameObject;
		ms.readyMenu.presentBtn.transform.parent = ms.readyMenu.liBaoObj.transform;	// the gift box the GetGift tutorial brings forward
		ms.resultMenu.screenShotPanel.curTex = null;	// no shot taken yet
		ms.resultMenu.missionPanel.transform.parent = fixedT;	// shown before the result menu, not inside it
		ms.resultMenu.missionPanel.gameObject.SetActive(false);
		ms.resultMenu.missionPanel.clearObj.AddComponent(typeof(Animator));
		foreach (Component p in ms.resultMenu.GetComponentsInChildren(typeof(BasePanel), true)) p.gameObject.SetActive(false);
		Database.Instance().screenShot = null;	// taken in a run
		var cc = (CameraController)camParts[0];
		var gamePlace = Wiring.Child(null, "GamePlace").transform;
		gamePlace.position = GamePlace;
		cc.menuTargets = new[] { gamePlace, ms.readyMenu.cameraTarget, ms.titleMenu.cameraTarget, ms.transform };
		cc.blocker.block = true;
		Wiring.Button(cc.blocker.gameObject, new Vector3(Screen.width, Screen.height, 1));
		cc.blocker.transform.localPosition = new Vector3(0, 0, 20);	// behind a button the tutorial brings to the camera's z + 15
		cc.blocker.gameObject.SetActive(false);
		cc.fadePrefab.gameObject.SetActive(false);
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
			float off = place.IsChildOf(fixedT) ? 60 : 0, x = -360 + 120 * (i % 7) + off, y = 240 - 120 * (i / 7 % 5) + off;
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
		em.startDist = 800;
		((BoxCollider)player.collider).size = new Vector3(300, 200, 100);
		var slots = ms.inGameUI.weaponSlots.Cast<Component>().Append(WeaponManager.Instance().tempws)
			.Concat(Enumerable.Range(0, 4).Select(i => Wiring.Add(Wiring.Child(player.transform, "equipSlots" + i), typeof(EquipSlot), 1))).ToArray();
		for (int i = 0; i < slots.Length; i++)
		{
			bool seat = slots[i] is EquipSlot;
			if (!seat) slots[i].transform.parent = ms.inGameUI.transform;
			slots[i].transform.localPosition = seat ? new Vector3(100 * i - 650, -40, -1) : new Vector3(120 * i - 400, -250, -1);
			Wiring.Button(slots[i].gameObject, new Vector3(90, seat ? 200 : 90, 50));
			slots[i].tag = "DragItem";
		}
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

	static Type Named(string name, Type baseType)
	{
		return typeof(Database).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract);
	}

	static string Key(string s) { return s.Replace("Controller", "").Replace("Cat", "").ToLowerInvariant(); }

	static void Prefabs(Transform fixedT)
	{
		Wiring.Prefab = true;
		Prefab("UI/StoryModeMenu", typeof(StoryModeMenu), null).SetActive(false);
		foreach (var n in new[] { "StoryModeReadyPanel", "MenuBackground", "StoryMissionPanel", "StoryModeResultMenu" })
			Prefab("UI/" + n, Named(n, typeof(MonoBehaviour)), fixedT).SetActive(n == "MenuBackground");
		foreach (var n in new[] { "cn_2", "kr", "jp", "en" }) Prefab("UI/Logo/Logo_" + n, null, null, typeof(exSprite));
		foreach (var n in Enum.GetNames(typeof(EnemyType)).Where(n => (int)Enum.Parse(typeof(EnemyType), n) < 100).Append("DropBomb"))
		{
			var g = Prefab("Enemy/" + n, Named(n, typeof(Enemy)) ?? (n == "DropBomb" ? typeof(DropBomb) : typeof(Enemy)), null, typeof(Entity));
			((BoxCollider)g.collider).size = new Vector3(60, 60, 60);
			g.tag = "Enemy";
			g.layer = 8;
			var e = g.GetComponent(typeof(Enemy));	// an armed enemy carries its gun
			if (e) foreach (var f in Wiring.Fields(e.GetType()).Where(f => typeof(WeaponController).IsAssignableFrom(f.FieldType) && f.GetValue(e) == null))
				f.SetValue(e, Wiring.Add(Wiring.Child(g.transform, f.Name), f.FieldType, 1));
		}
		var db = Database.Instance();
		for (int i = 1; i <= 6; i++) Prefab("GamePlay/ship" + i + "_Previews", typeof(ShipInfo), null).GetComponent<ShipInfo>().id = i <= db.ships.Length ? db.ships[i - 1].id : 0;
		foreach (var s in db.shipSkills.Where(s => s.skillObj == null)) s.skillObj = Prefab("Skills/" + s.type, typeof(ShipSkill), null);
		var wm = WeaponManager.Instance();
		var controllers = typeof(Database).Assembly.GetTypes().Where(t => typeof(WeaponController).IsAssignableFrom(t) && !t.IsAbstract).ToList();
		if (wm.weapons.Length == 0)
			wm.weapons = Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>().Where(t => t != WeaponType.None).Select(t => new Weapon { name = t.ToString(), index = (int)t, type = t }).ToArray();
		foreach (var w in wm.weapons.Where(w => w.prefab == null))
			w.prefab = Prefab("Cats/" + w.type, typeof(CatController), null, controllers.FirstOrDefault(c => Key(c.Name) == Key(w.type.ToString())) ?? controllers.FirstOrDefault(c => c == typeof(WeaponController)));
		foreach (var w in wm.weapons) ((CatController)w.prefab.GetComponent(typeof(CatController))).attackPreview = w.prefab;
		foreach (var w in wm.weapons) Wiring.Add(((CatController)w.prefab.GetComponent(typeof(CatController))).deadBody, typeof(DragCat), 1);	// what a drag shows	// the menus' attack preview: the cat itself
		var block = Prefab("UI/PropertyBlock", typeof(PropertyBlock), null);
		foreach (var root in new[] { fixedT, MenuSystem.Instance().transform }) foreach (PropertyGroup g in root.GetComponentsInChildren(typeof(PropertyGroup), true)) g.prefab = block;
		foreach (var d in db.itemInfos.Where(d => d.graphics == null)) d.graphics = (exSprite)Wiring.Child(db.transform, d.id).AddComponent(typeof(exSprite));
		MenuSystem.Instance().dailyRewardPanel.list.itemObj = Prefab("UI/RewardItem", typeof(RewardItem), null);
		Wiring.Prefab = false;
	}
}
