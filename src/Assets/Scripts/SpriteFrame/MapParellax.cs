/*
 * Each frame, copies the target's local x, multiplied by factor, onto this object's local x; y and
 * z stay unchanged, and Reset caches the transform.
 */
using System;
using UnityEngine;

[Serializable]
public class MapParellax : MonoBehaviour 
{
	public Transform target;
	public Transform myTransform;
	public float factor;
	
	public MapParellax()
	{
		factor = 1;
	}
	
	virtual public void Reset()
	{
		myTransform = transform;
	}
	
	virtual public void Update()
	{
		var _x = target.localPosition.x * factor;
		
		var _localPosition = myTransform.localPosition;
		_localPosition.x = _x;
		myTransform.localPosition = _localPosition;
	}
}
