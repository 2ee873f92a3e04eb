/*
 * Holds one tip entry: dialog text plus the object and method its button calls.
 */
using UnityEngine;

[System.Serializable]
public class DialogInfo {
	
	public string catInfo;
	public string dialogInfo;
	public GameObject funcObj;
	public string funcName;
}
