// Stand-in for the Unity engine (UnityEngine.Object): identity, destroyed-is-null comparison, Destroy, Find, Instantiate (clones serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objName = "";
		internal bool destroyed, destroyQueued;

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null || o.destroyed); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (o) Engine.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (o) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			// An object below the root here marks its whole root tree to be kept, whereas Unity
			// accepts only root objects, or components on them, and only warns for any other
			// object.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type t)
		{
			var all = FindObjectsOfType(t);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type t)
		{
			var found = new List<Object>();
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components) if (t.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			var a = Array.CreateInstance(t, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
	}

	// Clones an object tree with the fields Unity serializes; references inside the tree are pointed at the clones.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo is null)
			{
				// Anything that is neither a GameObject nor a Component is copied field by field
				// without going deeper, so the arrays, lists and other objects it holds stay
				// shared with the original until its own class copies them; Unity copies the
				// serialized data of such an object instead.
				var copy = (Object)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			var root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
			foreach (var pair in map)
				if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
			Engine.Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
			map[src] = go;
			var t = go.transform;
			if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c.destroyed) continue;
				map[c] = c is Transform ? t : go.AddComponentRaw(c.GetType());
			}
			foreach (var child in src.transform.children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).enabledValue = b.enabledValue;
			if (src is Transform) return;
			for (var type = src.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, 0));
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var clone) ? clone : v;
			if (depth > 7) return v;
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, engine, depth + 1), i);
				return copy;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) list.Add(CopyValue(item, map, engine, depth + 1));
				return list;
			}
			if (v is IDictionary dict && engine)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, engine, depth + 1);
				return copy;
			}
			if (!engine && type.IsSerializable && !(v is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, false, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
