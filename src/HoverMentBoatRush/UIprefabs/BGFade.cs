/*
 * Fades the alpha of the exSprite in `fade` each frame at `speed` units per second of
 * TimerController.realDeltaTime. A positive speed stops the fade at maxAlpha, and a negative speed
 * stops it at zero and then destroys the whole GameObject. Show starts a fade-in from zero,
 * ShowImmediately jumps straight to maxAlpha, and Hide starts the fade-out; the collider is
 * enabled while shown and disabled on hide.
 */
using UnityEngine;

[System.Serializable]
public class BGFade : MonoBehaviour
{
		public exSprite		fade;
		public float			maxAlpha;
		
		public float			speed;
		
		public bool				fading;
	
		public BGFade ()
		{
				maxAlpha = 0.8f;
				speed = 1f;
		}
		

		void Start()
		{

		}
		
		void Update()
		{
				if (fading)
				{
						// The sign of speed sets the direction: with speed 1.5 and a 0.02 s real
						// frame, alpha moves up by 0.03, and with -1.5 it moves down by 0.03.
						float newAlpha = fade.color.a + speed*TimerController.realDeltaTime;
						Color tempColor = fade.color;
						tempColor.a = newAlpha;
						fade.color = tempColor;
				}
				// The last step usually overshoots, for example 0.79 + 0.03 = 0.82, so alpha is
				// clamped back to maxAlpha and speed is zeroed to stop the fade.
				if(fade.color.a >= maxAlpha && speed > 0)
				{
						speed = 0;
						fading = false;
						float tempAlpha = Mathf.Clamp(fade.color.a, 0, maxAlpha);
						Color tempColor = fade.color;
						tempColor.a = tempAlpha;
						fade.color = tempColor;											
				}
				if(fade.color.a <= 0 && speed < 0)
				{
						speed = 0;
						fading = false;
						float tempAlpha = Mathf.Clamp(fade.color.a, 0, maxAlpha);
						Color tempColor = fade.color;
						tempColor.a = tempAlpha;
						fade.color = tempColor;	
						
						// Hide always ends here once alpha reaches zero, so an instance cannot be
						// shown again after hiding.
						Destroy(this.gameObject);
						
				}
		}
		
		public virtual void Show(float _z)
		{
						int fadeTo = 0;
						Color tempColor = fade.color;
						tempColor.a = fadeTo;
						fade.color = tempColor;
						speed = 1.5f;
						fading = true;
						float temp_Z = _z;
						Vector3 tempPosition = this.transform.position;
						tempPosition.z = temp_Z;
						this.transform.position = tempPosition;
						this.collider.enabled = true;		
		}
		
		public virtual void ShowImmediately(float _z)
		{
						float fadeTo = maxAlpha;
						Color tempColor = fade.color;
						tempColor.a = fadeTo;
						fade.color = tempColor;
						
						fading = false;
						float temp_Z = _z;
						Vector3 tempPosition = this.transform.position;
						tempPosition.z = temp_Z;
						this.transform.position = tempPosition;
						this.collider.enabled = true;			
				
		}
		
		public virtual void Hide()
		{
				speed = -1.5f;
						fading = true;
						this.collider.enabled = false;		
		}					
}
