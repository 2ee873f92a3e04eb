/*
 * Breaks an enemy into flying debris, then pulls the pieces into the mouth target until lifeTime
 * runs out. Awake launches or hides each part. Every Update then steers the shown parts, and
 * finally destroys the whole object.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDestroy : MonoBehaviour
{
	public Entity[] parts;
	public float toggle;
	public float lifeTime;
	

	public virtual void Awake ()
	{
		for (int i = 0; i < parts.Length; i++) {
			// About 70% of parts are launched upward with a random tilt and spin; the rest are
			// hidden.
			if (Random.value > 0.3f) {
				parts [i].velocity = new Vector3 (Random.Range (-300, 300), Random.Range (300, 500), 0);
				int rotate = Random.Range (0, 90);
				parts [i].transform.eulerAngles = new Vector3 (parts [i].transform.eulerAngles.x, parts [i].transform.eulerAngles.y, rotate);
				parts [i].rotateSpeed = Random.Range (150, 360);
			} else {
				parts [i].gameObject.SetActive (false);
			}
			parts [i].rotateOn = true;
		}
	}
		
	public virtual void Update ()
	{
		if (toggle < lifeTime) {
			toggle += TimerController.deltaTime;
			Transform mouthTarget = EnemyManager.Instance ().mouthTarget;
			if (mouthTarget != null) {
				for (int i = 0; i < parts.Length; i++) {
					Vector3 target = mouthTarget.position - parts [i].GetTransform ().position;
					// The squared distances are 300² and 100². Far parts accelerate toward the
					// mouth. Parts between 100 and 300 units keep their speed but are aimed
					// straight at it. Parts within 100 units on the XY plane stop updating and are
					// parented to the mouth.
					if (target.sqrMagnitude > 90000) {
						parts [i].acceleration = target.normalized * 100;
					} else if (target.sqrMagnitude <= 90000 && target.sqrMagnitude > 10000) {
						parts [i].acceleration = new Vector3 (0, 0, 0);
						parts [i].velocity = target.normalized * parts [i].velocity.magnitude;
					} else if (target.sqrMagnitude <= 10000 && Mathf.Pow (target.x, 2) + Mathf.Pow (target.y, 2) <= 10000) {
						parts [i].enabled = false;
						parts [i].GetTransform ().parent = mouthTarget;
					}
				}
			}
		} else {
			Destroy (this.gameObject);
		}
	}
}
