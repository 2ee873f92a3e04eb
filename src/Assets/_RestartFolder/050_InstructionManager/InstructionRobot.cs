using UnityEngine;

public class InstructionRobot : MonoBehaviour 
{
	public Animator character;
    public float toggle = 0f;
    public float interval = 0f;

	// Use this for initialization
	public virtual  void Start () 
	{
	}
	
	// Update is called once per frame
	public virtual  void Update () 
	{
	    toggle += TimerController.deltaTime;
	    
		if( toggle >= interval)
		{
			character.Play("HelloAnimation_Talk");
	        // Subtracting keeps leftover time. The next talk comes after a random 2 to 4 seconds.
	        toggle -= interval;
			interval = Random.Range(2f,4f);
		}
	}
	
	public virtual  void Main (){}
}
