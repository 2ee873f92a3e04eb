// Stand-in for the Unity engine (UnityEngine.SystemInfo, AndroidJavaObject, AndroidJavaClass): device facts and an Android bridge that records calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// A GUID kept in <data>/device_id, so the id stays the same for one data folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "device_id");
				if (File.Exists(path)) { var s = File.ReadAllText(path).Trim(); if (s.Length > 0) return s; }
				var id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, id);
				return id;
			}
		}
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public class AndroidJavaObject : IDisposable
	{
		// Every call made through any Java bridge object: class name, method, arguments.
		public static readonly List<string> Calls = new List<string>();
		public string className { get; private set; }
		public AndroidJavaObject(string className, params object[] args) : this(className) { Record("new", args); }
		internal AndroidJavaObject(string className) { this.className = className; }
		void Record(string method, object[] args) { Calls.Add(className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")"); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
