// Does for a component what a saved Unity scene or prefab did: sets its serialized fields (children, shared managers and menus, blank
// art, Unity's defaults for strings/arrays/serializable classes) and the data the scene held (Resources/Scene/<Type>.<field>.xml, XmlSaver).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
	public static readonly List<Component> Live = new List<Component>();
	public static bool Prefab;
	const int MaxDepth = 4;
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Child(Transform parent, string name)
	{
		var g = new GameObject(name);
		if (parent != null) { g.transform.parent = parent; g.transform.localPosition = Vector3.zero; }
		return g;
	}

	public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T), 0); }
	public static Component Add(GameObject go, Type t, int depth)
	{
		var c = go.GetComponent(t) ?? go.AddComponent(t);
		if (!Prefab && Shared(t)) Live.Add(c);
		Wire(c, depth);
		return c;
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
			if (Data(c.GetType(), f, out var data)) { f.SetValue(c, data); continue; }
			var v = f.GetValue(c);
			if (v != null && !(v is Object o && !o)) continue;
			var ft = f.FieldType;
			if (typeof(Component).IsAssignableFrom(ft) && c.GetComponent(ft) is Component own && own != c) { f.SetValue(c, own); continue; }
			if (ft == typeof(Transform) && f.Name == "myTransform") { f.SetValue(c, c.transform); continue; }
			var made = Make(c.transform, f.Name, ft, depth);
			if (made != null) f.SetValue(c, made);
		}
	}

	static bool Data(Type t, FieldInfo f, out object value)
	{
		value = null;
		var text = (Resources.Load("Scene/" + t.Name + "." + f.Name, typeof(TextAsset)) ?? Resources.Load("Scene/" + f.DeclaringType.Name + "." + f.Name, typeof(TextAsset))) as TextAsset;
		if (text == null) return false;
		try { value = f.FieldType == typeof(TextAsset) ? text : XmlSaver.DeserializeObject(text.text, f.FieldType); return true; }
		catch (Exception e) { Debug.LogError("Scene/" + t.Name + "." + f.Name + ": " + (e.InnerException ?? e).Message); return false; }
	}

	static bool Art(Type t) { return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && !t.IsAbstract; }

	static object Make(Transform parent, string name, Type ft, int depth)
	{
		if (ft == typeof(GameObject)) return Child(parent, name);
		if (ft == typeof(Transform)) return Child(parent, name).transform;
		if (typeof(Component).IsAssignableFrom(ft))
		{
			if (!Prefab && Shared(ft) && Live.FirstOrDefault(x => x && x.GetType() == ft) is Component live) return live;
			if (ft.IsAbstract || depth >= MaxDepth || ft == typeof(GameMenu) || ft == typeof(BasePanel) || typeof(Entity).IsAssignableFrom(ft)) return null;
			var child = Child(parent, name);
			if (typeof(CustomButton).IsAssignableFrom(ft)) Button(child, new Vector3(20, 20, 1));
			return Add(child, ft, depth + 1);
		}
		if (Art(ft)) return Blank(ft, name);
		return Default(ft, name, depth);
	}

	public static Object Blank(Type t, string name)
	{
		var o = (Object)Activator.CreateInstance(t, true);
		o.name = name;
		return o;
	}

	public static void Button(GameObject g, Vector3 size)
	{
		((BoxCollider)(g.GetComponent(typeof(BoxCollider)) ?? g.AddComponent(typeof(BoxCollider)))).size = size;
		g.layer = 8;
		g.tag = "CustomButton";
	}

	// What Unity's serializer gives a field the scene left empty: "", an empty list or array (one blank for art), a new serializable object.
	static object Default(Type ft, string name, int depth)
	{
		if (ft == typeof(string)) return "";
		if (ft.IsArray && ft.GetArrayRank() == 1)
		{
			var et = ft.GetElementType();
			var a = Array.CreateInstance(et, Art(et) ? 1 : 0);
			if (a.Length == 1) a.SetValue(Blank(et, name), 0);
			return a;
		}
		if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
		if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Database).Assembly && ft.GetConstructor(Type.EmptyTypes) != null && depth < 8)
		{
			var o = Activator.CreateInstance(ft);
			for (var t = ft; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(All))
					if (f.GetValue(o) == null && !f.IsNotSerialized && f.IsPublic && !typeof(Object).IsAssignableFrom(f.FieldType) && Default(f.FieldType, f.Name, depth + 1) is object v) f.SetValue(o, v);
			return o;
		}
		return null;
	}
}
