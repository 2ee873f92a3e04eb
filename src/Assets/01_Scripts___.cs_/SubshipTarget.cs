// Game class missing from the files (SubshipTarget): the place beside the Ship that a sub-ship holds; it puts the sub-ship given to it there.
using UnityEngine;

[System.Serializable]
public class SubshipTarget : MonoBehaviour {
	public Transform target;
	
	public virtual void SetTarget(Transform _target){
		target = _target;
		if(target != null)
			target.position = transform.position;
	}
}
