// Does for a component what a saved Unity scene or prefab did: sets its serialized fields (children, shared managers and menus, blank
// art, Unity's defaults for strings/arrays/serializable classes) and the data the scene held (Resources/Scene/<Type>.<field>.xml, XmlSaver).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Wiring
{
	public static readonly List<Component> Live = new List<Component>();
	public static bool Prefab;
	public static Type PrefabRoot;
	const int MaxDepth = 5;
	// The actors a run creates (cats, enemies, their entities): fields of these types are set by the code, not by the scene.
	static readonly Type[] Runtime = { typeof(Entity), typeof(Enemy), typeof(CatController), typeof(DragCat), typeof(WeaponController) };
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Child(Transform parent, string name)
	{
		var g = new GameObject(name);
		if (parent != null) { g.transform.parent = parent; g.transform.localPosition = Vector3.zero; }
		return g;
	}

	// Components the game's code takes from its own object (GetComponent, audio, collider), as its objects in the scene carried them.
	static readonly string[] Companions = { "EquipSlot WeaponSlot TempWeaponSlot:DragItem", "FlashBar Beam Jet AlphaChange LevelPoint exSpriteAnimation:exSprite", "WrapText:exSpriteFont",
		"CheckBox LevelPoint MapButon MenuButton PushButton:CustomButton", "WeaponController CatController:SphereCollider Entity", "Ship:ColorFlash Entity BoxCollider",
		"PlayerController Bullet Barrage CoinsBullet DragonBall Fang Missle FrozenShell QigongBall RepairBullet EnemyBossPart:Entity", "EnemySnowman:EnemyMud",
		"AudioManager WarningBox:AudioSource", "Entity ListItem BGFade:BoxCollider", "QigongSmoke QigongExplosion:ParticleSystem", "exPlane:Renderer" };
	static Type Find(string name)
	{
		return new[] { typeof(Database), typeof(exSprite), typeof(Camera) }.SelectMany(t => t.Assembly.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
	}

	public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T), 0); }
	public static Component Add(GameObject go, Type t, int depth)
	{
		var c = go.GetComponent(t) ?? go.AddComponent(t);
		if (!Prefab && Shared(t) && !Live.Contains(c)) Live.Add(c);
		if (c is CustomButton) Button(go, new Vector3(20, 20, 1));
		for (var b = t; b != typeof(MonoBehaviour) && b != null; b = b.BaseType)
			foreach (var k in Companions.Where(k => k.Split(':')[0].Split(' ').Contains(b.Name)).SelectMany(k => k.Split(':')[1].Split(' ')))
				if (!go.GetComponent(k)) { var kt = Find(k); if (typeof(MonoBehaviour).IsAssignableFrom(kt)) Add(go, kt, depth); else go.AddComponent(kt); }
		Wire(c, depth);
		return c;
	}

	// An array of parts the scene held with n elements (the default is 4): the missing ones made as the others.
	public static void Grow(Component c, string field, int n)
	{
		var f = c.GetType().GetField(field);
		var a = (Array)f.GetValue(c);
		var b = Array.CreateInstance(f.FieldType.GetElementType(), n);
		Array.Copy(a, b, Math.Min(a.Length, n));
		for (int i = a.Length; i < n; i++) b.SetValue(Make(c.transform, field + i, b.GetType().GetElementType(), 1), i);
		f.SetValue(c, b);
	}

	// Managers, menus and panels are one object in the scene that every holder points to.
	public static bool Shared(Type t)
	{
		return t.GetMethod("Instance", BindingFlags.Static | BindingFlags.Public, null, Type.EmptyTypes, null) != null
			|| typeof(GameMenu).IsAssignableFrom(t) || typeof(BasePanel).IsAssignableFrom(t) || typeof(Camera).IsAssignableFrom(t)
			|| t.Name.EndsWith("Manager") || t.Name.EndsWith("Menu") || t.Name.EndsWith("Panel");
	}

	public static IEnumerable<FieldInfo> Fields(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(All))
				if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
	}

	public static void Wire(Component c, int depth)
	{
		foreach (var f in Fields(c.GetType()))
		{
			if (Data(c, f, depth, out var data)) { f.SetValue(c, data); continue; }
			var v = f.GetValue(c);
			if (v != null && !(v is Object o && !o)) continue;
			var ft = f.FieldType;
			if (f.Name.StartsWith("target") && Prefab && PrefabRoot == typeof(CatController)) continue;	// an enemy (or cat) the cat picks in its range
			if (ft != typeof(Transform) && typeof(Component).IsAssignableFrom(ft) && c.GetComponent(ft) is Component own && own != c) { f.SetValue(c, own); continue; }
			if (ft == typeof(Transform) && f.Name == "myTransform") { f.SetValue(c, c.transform); continue; }
			if (Owns(ft, c.GetType()) || Prefab && PrefabRoot != null && Owns(ft, PrefabRoot)) continue;
			var up = ft == typeof(Transform) || ft == typeof(CustomButton) || !typeof(Component).IsAssignableFrom(ft) ? null : c.transform.parent;
			while (up != null && !up.GetComponent(ft)) up = up.parent;
			if (up != null) { f.SetValue(c, up.GetComponent(ft)); continue; }
			var made = Make(c.transform, f.Name, ft, depth);
			if (made != null) f.SetValue(c, made);
		}
	}

	static bool Data(Component c, FieldInfo f, int depth, out object value)
	{
		value = null;
		var t = c.GetType();
		var text = (Resources.Load("Scene/" + t.Name + "." + f.Name, typeof(TextAsset)) ?? Resources.Load("Scene/" + f.DeclaringType.Name + "." + f.Name, typeof(TextAsset))) as TextAsset;
		if (text == null) return false;
		try
		{
			var et = typeof(Component).IsAssignableFrom(f.FieldType) ? f.FieldType : f.FieldType.GetElementType();	// one scene object: a list of one
			value = f.FieldType == typeof(TextAsset) ? text : et != null && typeof(Component).IsAssignableFrom(et) ? Parts(c.transform, f.Name, et, text.text, depth) : Read(text.text, f.FieldType);
			if (et == f.FieldType) value = ((Array)value).GetValue(0);
			return true;
		}
		catch (Exception e) { for (; e.InnerException != null; e = e.InnerException) { } Debug.LogError("Scene/" + t.Name + "." + f.Name + ": " + e.Message); return false; }
	}

	// An array of scene objects (ShopManager.shopPacks): one child per element, its fields set from the element's values.
	static Array Parts(Transform parent, string name, Type et, string xml, int depth)
	{
		var items = XDocument.Parse(xml).Root.Elements().ToList();
		var a = Array.CreateInstance(et, items.Count);
		for (int i = 0; i < items.Count; i++)
		{
			var c = Add(Child(parent, name + i), et, depth + 1);
			foreach (var e in items[i].Elements())
			{
				var f = Fields(et).FirstOrDefault(x => x.Name == e.Name.LocalName);
				f?.SetValue(c, new XmlSerializer(f.FieldType, new XmlRootAttribute(f.Name)).Deserialize(e.CreateReader()));
			}
			a.SetValue(c, i);
		}
		return a;
	}

	static object Read(string xml, Type t) { return XmlSaver.DeserializeObject(xml, t); }

	// A field pointing back at the holder's owner (ShipInfo.shipBoard, the board holds ShipInfo[]) is set by the owner's code.
	static bool Owns(Type owner, Type held)
	{
		return typeof(Component).IsAssignableFrom(owner) && Fields(owner).Any(f => f.FieldType.GetElementType() == held
			|| f.FieldType.IsGenericType && f.FieldType.GetGenericArguments()[0] == held);
	}

	static bool Art(Type t) { return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && !t.IsAbstract; }

	static object Make(Transform parent, string name, Type ft, int depth)
	{
		if (ft == typeof(GameObject)) return Child(parent, name);
		if (ft == typeof(Transform)) return Child(parent, name).transform;
		if (typeof(Component).IsAssignableFrom(ft))
		{
			if (!Prefab && Shared(ft) && Live.FirstOrDefault(x => x && x.GetType() == ft) is Component live) return live;
			if (!Prefab && depth == 0 && ft.Assembly == typeof(Database).Assembly && ft != typeof(CustomButton) && Object.FindObjectOfType(ft) is Component some) return some;
			if (ft.IsAbstract || depth >= MaxDepth && ft.Assembly == typeof(Database).Assembly && ft != typeof(CustomButton) || ft == typeof(GameMenu) || ft == typeof(BasePanel) || Runtime.Any(r => r.IsAssignableFrom(ft))) return null;
			return Add(Child(parent, name), ft, depth + 1);
		}
		if (Art(ft)) return Blank(ft, name);
		return Default(ft, name, depth, parent);
	}

	public static Object Blank(Type t, string name)
	{
		var ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
		var o = (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 1 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
		o.name = name;
		return o;
	}

	public static void Button(GameObject g, Vector3 size)
	{
		((BoxCollider)(g.GetComponent(typeof(BoxCollider)) ?? g.AddComponent(typeof(BoxCollider)))).size = size;
		g.layer = 8;
		g.tag = "CustomButton";
	}

	// What Unity's serializer gives a field the scene left empty: "", an empty list or array (one blank for art), a new serializable object
	// (its places the scene set: children of the holder).
	static object Default(Type ft, string name, int depth, Transform parent = null)
	{
		if (ft == typeof(string)) return "";
		if (ft.IsArray && ft.GetArrayRank() == 1)
		{
			var et = ft.GetElementType();
			bool part = parent != null && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !Shared(et) && !et.IsAbstract && !Runtime.Any(r => r.IsAssignableFrom(et)));
			var some = part && depth == 0 && !Prefab && et.Assembly == typeof(Database).Assembly ? Object.FindObjectsOfType(et) : new Object[0];
			if (some.Length > 0) { var found = Array.CreateInstance(et, some.Length); Array.Copy(some, found, some.Length); return found; }
			var a = Array.CreateInstance(et, Art(et) ? 1 : !part ? 0 : 4);
			for (int i = 0; i < a.Length; i++) a.SetValue(Art(et) ? Blank(et, name) : Make(parent, name + i, et, depth), i);
			return a;
		}
		if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
		if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Database).Assembly && ft.GetConstructor(Type.EmptyTypes) != null && depth < 8)
		{
			var o = Activator.CreateInstance(ft);
			for (var t = ft; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(All))
					if (f.GetValue(o) == null && !f.IsNotSerialized && f.IsPublic && (f.FieldType == typeof(Transform) && parent != null ? Child(parent, f.Name).transform : typeof(Object).IsAssignableFrom(f.FieldType) ? null : Default(f.FieldType, f.Name, depth + 1)) is object v) f.SetValue(o, v);	// a place: a child of the holder
			return o;
		}
		return null;
	}
}
