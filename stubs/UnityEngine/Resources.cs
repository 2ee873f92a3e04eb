// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): registered prefabs, text files next to the program, component templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(byte[] data) { bytes = data; }
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Registers an asset (e.g. a prefab GameObject built by the scene code) under a Resources path.
		/// A GameObject becomes an asset: out of the scene, no messages; Instantiate gives an active clone.</summary>
		public static void RegisterPrefab(string path, Object prefab)
		{
			if (prefab is GameObject go)
			{
				go.transform.parent = null;
				go.isAsset = true;
			}
			assets[path] = prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out var found) && found)
			{
				if (type.IsInstanceOfType(found)) return found;
				if (found is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (var ext in new[] { ".txt", ".xml", ".bytes", ".json", ".csv", "" })
				{
					var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			}
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				var last = path.Substring(path.LastIndexOf('/') + 1);
				var comp = Engine.FindType(last);
				if (comp == null) return null;
				var go = new GameObject(last, false) { isAsset = true };
				go.AddComponentRaw(comp);
				assets[path] = go;
				return go;
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
		internal static void Reset() { assets.Clear(); }
	}
}
