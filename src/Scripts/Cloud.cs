/*
 * Moves this object sideways every frame by speed times the game's frame time. When it loops, it
 * wraps between the x positions of start and end. Without looping, it destroys itself once it
 * passes end's x.
 */
using UnityEngine;

public class Cloud : MonoBehaviour 
{
	public float 						speed;
	public Transform 					start;
	public Transform 					end;
	public bool 						loop;
	
	/// <summary>
	/// When set, Awake shifts speed once by a random amount in [-randomRange, randomRange]. For
	/// example, speed 10 with range 2 gives a fixed speed between 8 and 12.
	/// </summary>
	public bool							randomSpeed					= false;
	public float						randomRange					= 0;
	
	public Transform					myTransform;
	
	public void Awake()
	{
		myTransform = transform;
		
		if (randomSpeed)
			speed += UnityEngine.Random.Range(-randomRange, randomRange);
	}
	
	public void Start()
	{
	}
	
	// Update is called once per frame
	public void Update () 
	{
		myTransform.position = new Vector3((float)(myTransform.position.x + speed * TimerController.deltaTime),
		                                   (float)(myTransform.position.y),
		                                   (float)(myTransform.position.z));
		
		// A leftward (negative speed) cloud that passes start's x jumps to end's x, but only when
		// looping. A non-looping cloud that moves left is not removed by either check.
		if (myTransform.position.x < start.position.x && loop)
			myTransform.position = new Vector3((float)(end.position.x),
			                                   (float)(myTransform.position.y),
			                                   (float)(myTransform.position.z));
		
		if (myTransform.position.x > end.position.x)
		{
			if (loop)
				myTransform.position = new Vector3((float)(start.position.x),
				                                   (float)(myTransform.position.y),
				                                   (float)(myTransform.position.z));
			else
				Destroy(this.gameObject);
		}
	}
}
