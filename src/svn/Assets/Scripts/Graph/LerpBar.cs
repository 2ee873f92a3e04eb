/*
 * Component whose Start and Update are empty, so it adds no behavior.
 */
using UnityEngine;

[System.Serializable]
public class LerpBar : MonoBehaviour {

	public virtual void Start()
	{
	
	}
	
	public virtual void Update()
	{
	
	}
}
