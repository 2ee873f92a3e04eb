/*
 * Serializable container that groups an array of background GameObjects.
 */
using System;
using UnityEngine;
		
[Serializable]
public class Background
{
	public GameObject[] bg;
}
