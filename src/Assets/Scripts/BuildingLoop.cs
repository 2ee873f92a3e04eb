/*
 * Scrolling scenery piece that wraps back to the right once it passes a left boundary. Init must
 * run before Reset or Update because it caches the transform and starting position.
 */
using UnityEngine;

[System.Serializable]
public class BuildingLoop : MonoBehaviour {
	public bool loop;
	public Transform start;
	public Transform end;
	public Transform myTransform;
	public Vector3 initPos;
	public virtual void Init () {
		myTransform = transform;
		initPos = myTransform.position;
	}
	
	public virtual void Reset () {
		Vector3 pos = myTransform.position;
		pos.x = initPos.x;
		myTransform.position = pos;
	}

	public virtual void Update () {
		if (myTransform.position.x < start.position.x) {
			if (loop) {
				Vector3 pos = myTransform.position;
				// Jumps forward by the span between the markers, e.g. start at 0, end at 1000 and
				// x at -5 gives 995.
				pos.x += end.position.x - start.position.x;
				myTransform.position = pos;
			}
		}		
	}
}
