/*
 * Serializable pair of a scene object and a float position value.
 */
using UnityEngine;

[System.Serializable]
public class HightlightInfo
{
	public GameObject obj;
	public float lastPos;
}
