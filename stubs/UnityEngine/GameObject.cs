// Stand-in for the Unity engine (UnityEngine.GameObject): activation, tag/layer, components by type/name, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, keepOnLoad, isAsset;
		internal long order;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool activate)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			Engine.Register(this);
			if (activate) Engine.Activate(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored as the tag here, and null becomes "Untagged"; Unity instead rejects
		/// a tag that is not defined in the tag manager with an error.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.parentRef) if (!t.go.activeSelfValue || t.go.isAsset) return false;
				return !destroyed;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.Activate(this);
		}
		internal bool InAsset { get { for (var t = transform; t != null; t = t.parentRef) if (t.go.isAsset) return true; return false; } }
		/// <summary>
		/// This is a plain string comparison, so an undefined tag just gives false here, where
		/// Unity logs an error.
		/// </summary>
		public bool CompareTag(string t) { return tagValue == t; }

		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }

		internal Component AddComponentRaw(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type t)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: invalid type " + t); return null; }
			var c = AddComponentRaw(t);
			Engine.Activate(this);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (var c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string typeName)
		{
			foreach (var c in components) if (!c.destroyed && c.GetType().Name == typeName) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { return components.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type t) { return GetComponentsInChildren(t, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			var found = new List<Component>();
			if (includeInactive || activeInHierarchy || InAsset) Collect(this, t, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		static void Collect(GameObject go, Type t, bool inactive, List<Component> found)
		{
			if (!inactive && !go.activeSelfValue) return;
			foreach (var c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) found.Add(c);
			foreach (var child in go.transform.children) Collect(child.gameObject, t, inactive, found);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') < 0)
				return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			var parts = name.TrimStart('/');
			int slash = parts.IndexOf('/');
			string first = slash < 0 ? parts : parts.Substring(0, slash);
			foreach (var g in Engine.SceneObjects())
			{
				if (g.transform.parentRef != null || g.name != first) continue;
				var t = slash < 0 ? g.transform : g.transform.Find(parts.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tagValue == tag && g.activeInHierarchy).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				var m = Engine.FindMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored and each object is sent DontRequireReceiver, so no
			// "has no receiver" error is ever logged. Unity reports one under RequireReceiver when
			// nothing in the hierarchy receives the message.
			foreach (var t in transform.GetComponentsInChildren(typeof(Transform))) ((Transform)t).gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
