/*
 * Collects exception reports from Unity's log while the component is enabled. HandleLog ignores
 * every other log type. It splits each exception message with the configurable regex, then appends
 * a BugReportData to bugReport.reports with UTC time, device identifier and uploaded set to false.
 * Instance finds and caches the scene's manager, and Awake keeps it alive across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class BugReportData
{
	public DateTime time;
	public string errorClass;
	public string errorMessage;
	public string stackTrace;
	public string device;
	public bool uploaded = false;
}

[Serializable]
public class BugReport
{
	public List<BugReportData> reports;
}

[Serializable]
public class BugReportManager : MonoBehaviour
{
	[System.NonSerialized]
	private static BugReportManager instance = null;
	public string regexString ;
	public BugReport bugReport;
	public bool reportBug;
	
	/// <summary>
	/// The first call searches the scene and caches the result; it returns null when no manager
	/// exists.
	/// </summary>
	public static BugReportManager Instance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(BugReportManager)) as BugReportManager;
		}
		return instance;
	}
	
	public virtual void OnEnable()
	{
        // RegisterLogCallback holds a single handler, so enabling this replaces any other, and
        // OnDisable removes it.
        Application.RegisterLogCallback(HandleLog);

	}
	
	public virtual void OnDisable()
	{
        Application.RegisterLogCallback(null);

	}
	
	public virtual void HandleLog(string logString, string stackTrace, LogType type)
	{
			if(type == LogType.Exception)
			{
				string errorClass =null;
				string message=null;
				// The pattern is built on each exception and must define the named groups
				// errorClass and message. When it does not match, the whole log line becomes
				// errorClass and the message stays null.
				Regex reg = new Regex(regexString); 
				Match m = reg.Match(logString);
				if(m.Success)
				{
					errorClass = m.Groups["errorClass"].Value;
    				message = m.Groups["message"].Value.Trim();
				}
				else
					errorClass = logString;
				
				var report = new BugReportData();
				report.errorClass = errorClass;
				report.errorMessage = message;
				report.stackTrace = stackTrace;
				report.time = DateTime.UtcNow;
				report.uploaded = false;
				report.device = SystemInfo.deviceUniqueIdentifier;
					
				// Reports only accumulate here; nothing in this class removes or uploads them.
				bugReport.reports.Add(report);
				
			}
				
	}
	
	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	public virtual void Start()
	{
	}
}
