/*
 * Keeps an aim marker 20 units in front of a target (toward negative z) while the target's
 * collider is enabled. Setting a target pops the circle from double scale back to normal and plays
 * the lock-on sound.
 */
using UnityEngine;

[System.Serializable]
public class Aim : MonoBehaviour
{
		Transform myTransform;

		public Transform	target;
		public GameObject circle;	
		
		public Aim ()
		{
		}
		
		void Awake ()
		{
				myTransform = transform;
		}
		
		public virtual void SetTarget (Transform _target)
		{
				target = _target;
				circle.SetActive (true);
				
				Vector3 tempScale = circle.transform.localScale;
				tempScale.x = 2;
				tempScale.y = 2;
				circle.transform.localScale = tempScale;
				// The circle starts at scale 2 and tweens to 1 over half a second.
				iTween.ScaleTo(circle, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.5f));
				
				AudioManager am = AudioManager.Instance ();
				am.PlaySFX (am.lockonClip);
		}
		
		
		public virtual void Update ()
		{
				// A disabled collider or a destroyed target hides the circle but keeps the
				// reference.
				if (target != null && target.collider.enabled)
						myTransform.position = target.position + new Vector3 (0, 0, -20);
				else
						circle.SetActive (false);					
		}
}
