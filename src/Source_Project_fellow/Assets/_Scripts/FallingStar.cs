/*
 * Animates a falling star that streaks diagonally down-left at a random speed of 500–799. Once it
 * drops below local y −1000, it respawns at a random local point inside the spawn box.
 */
using UnityEngine;

[System.Serializable]
public class FallingStar : MonoBehaviour {
	
	public Transform myTransform;
	
	public Vector3 spawnAreaStart;
	public Vector3 spawnAreaEnd;
	public TrailRenderer trail;
	
	public float speed;

	public virtual void Awake() {
		Reset();
	}
	
	public virtual void Reset() {
		// A trail time of 0 gives the trail no length while the star jumps to its new position.
		trail.time = 0;
		
		float x = Random.Range(spawnAreaStart.x, spawnAreaEnd.x);
		myTransform.localPosition = new Vector3(x, myTransform.localPosition.y, myTransform.localPosition.z);
		
		float y = Random.Range(spawnAreaStart.y, spawnAreaEnd.y);
		myTransform.localPosition = new Vector3(myTransform.localPosition.x, y, myTransform.localPosition.z);
		
		speed = Random.Range(500, 800);
	}

	public virtual void Update () {
		
		// The check uses local y while the movement uses world position. Equal x and y steps give
		// a 45° down-left path.
		if(myTransform.localPosition.y < -1000) {
			Reset();
		} else {
			
			trail.time = Random.Range(0.2f, 0.3f);
			
			
			float x = myTransform.position.x - speed * TimerController.deltaTime;
			myTransform.position = new Vector3(x, myTransform.position.y, myTransform.position.z);
			
			float y = myTransform.position.y - speed * TimerController.deltaTime;
			myTransform.position = new Vector3(myTransform.position.x, y, myTransform.position.z);
			
		}		
		
	}
}
