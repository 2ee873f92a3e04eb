/*
 * A cat body that falls once its drag flag is off. With drop set, it falls faster and faster.
 * Otherwise, its first update plays a coin sound, bursts coins above it, opens its balloon and
 * pushes it down, after which it slows and floats upward. It destroys itself when it leaves the
 * vertical band or falls too far left of the camera.
 */
using UnityEngine;

public class DragCat : MonoBehaviour 
{
	public float						dropSpeed					= 0;
	private Transform 					myTransform;

	public bool							drag						= false;

	public float						rotationSpeed				= 0;
	public bool							gravityOff					= false;

	public exSprite						ballon;

	private Animator					anim;
	private bool						open						= false;

	public bool							drop						= false;

	public void Awake()
	{
		myTransform = transform;

		anim = ballon.gameObject.GetComponent("Animator") as Animator;
	}

	public void Start()
	{
		rotationSpeed = UnityEngine.Random.Range(-0.3f, 1.0f);

		// The balloon gets a random hue at fixed saturation 0.6 and full brightness.
		HSBColor ballonColor = new HSBColor(UnityEngine.Random.value, 0.6f, 1.0f);
		ballon.color = ballonColor.ToColor();
		
		// Flattens depth to 0 whatever z the body was spawned at.
		transform.position = new Vector3(transform.position.x,
		                                  transform.position.y,
		                                  0);
	}

	// Update is called once per frame
	public void Update () 
	{
		if (drag)
		{
		}
		else
		{
			// Drop Cat Downward
			if (drop)
			{
				// Speed decreases by 1250 per second, so starting from 0 the body is falling at
				// 1250 after one second.
				dropSpeed -= 1250 * TimerController.deltaTime;
				
				if (!gravityOff)
				{
					myTransform.position = new Vector3(myTransform.position.x,
					                                   myTransform.position.y + dropSpeed * TimerController.deltaTime,
					                                   myTransform.position.z);
				}
			}
			// Take Down To Earth
			else 
			{
				// Break
				if (!open)
				{
					Database d = Database.Instance();
					
					// Play Sound
					AudioManager am = AudioManager.Instance();
					am.PlaySFX(am.moneyClip[0]);
					
					Instantiate(d.boomCoins, transform.position + new Vector3(0, 90, 0), Quaternion.identity);
					
					// Starting at -500 and gaining 1250 per second, the downward push stops after
					// 0.4 seconds, about 100 units below the start, and the body rises after that.
					dropSpeed = -500;
					anim.SetTrigger("Open");
					
					open = true;
				}
				
				dropSpeed += 1250 * TimerController.deltaTime;
				
				// With gravityOff, the speed keeps changing but the position stays fixed.
				if (!gravityOff)
				{
					myTransform.position = new Vector3(myTransform.position.x,
					                                   myTransform.position.y + dropSpeed * TimerController.deltaTime,
					                                   myTransform.position.z);
				}
			}
			
			// The body stays only within y -1000 to 1000 and no more than 1200 left of the camera.
			// Dragged bodies skip this check.
			if (myTransform.position.y >= -1000 && myTransform.position.y <= 1000 && 
			    (myTransform.position.x - Camera.main.transform.position.x) >= -1200)
			    {
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
	}
}
