using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class CustomButton : MonoBehaviour
{
	//ray tracing detection for touchable button
	public int layerMask;
	Ray ray;
	RaycastHit hit;

    public ICallable tapFunc;//call when tap
    public ICallable releaseFunc;//call when release

	//state storage
	public int stage=0;
	public bool alive = true;
	public Color disableColor=Color.gray;

	//storage of original color
	public exSprite graphics;
	public Color normalColor;

	public ICallable enableFunc;//attach function call when set enable
	public ICallable disableFunc;// attach function call when set disabled
	public bool timeLimit;//call with interval
	public float interval=0.5f;//call interval
	private float toggle;
	public Vector2 tapPos = new Vector2(0, 0);
	public bool moveCancel;

	public bool callRelease;//call realsed
	
	public AudioClip tapClip;//music in tap
	public AudioClip releaseClip;//music in release

	public bool block;
	public bool moveOutArea;
	public virtual void Awake()
	{
		if(graphics != null)
			normalColor = graphics.color;
	}
	public virtual void Update()
	{
		if(!alive)//button is unable
			return;
		InputManager input = InputManager.Instance();	
		if(stage == 1)//tapped, start from stage 1
        {
            if(input.mouseDown)//mouse down
            {
            	if(moveCancel)
            	{
            		// Dragging more than 20 pixels from tapPos cancels the press. The squared
            		// length is compared with 400 to avoid a square root.
            		if((input.mousePos - tapPos).sqrMagnitude > 20*20)
            			stage = 0;
            	}
				ray = Camera.main.ScreenPointToRay(input.mousePos);//shoot ray
				// This is overwritten every frame, so only colliders on layer 8 are hit, whatever
				// value is set in the inspector.
				layerMask = 1 << 8;
				if (Physics.Raycast (ray, out hit, 1000.0f, layerMask)) 
				{	
					if(hit.collider.gameObject != this.gameObject)//not hit
						moveOutArea = true;
					else
						moveOutArea = false;
				}
				else
					moveOutArea = true;
            }
            else//mouse up
            {                
				toggle = 0;//reset elapsed time
				// With callRelease set, release fires wherever the touch ends.
				if(callRelease)//call realse
					Release();
				else
				{			
					ray = Camera.main.ScreenPointToRay(input.mousePos);
					layerMask = 1 << 8;
					// A sphere of radius 50 is cast from 500 units back along +z, so touches
					// slightly off the collider still count.
					if (Physics.SphereCast (ray.origin + new Vector3(0.0f, 0.0f, -500.0f), 50.0f, new Vector3(0.0f, 0.0f, 1.0f), out hit, 2500.0f, layerMask)) 
					{	
						if(hit.collider.gameObject == this.gameObject)
						{
							Release();
						}
						else
							stage = 0;
					}	
					else
						stage = 0;
				}
	
			}
		}
	}

	public virtual void Tap()//first stage reached when tapped 
	{
		AudioManager am = AudioManager.Instance();
		if(alive)
		{
			if(tapClip != null)
				am.PlaySound(tapClip);//playing sound if clip exist
		}
		else
		{
			// A disabled button plays the error clip and stays at stage 0.
			am.PlaySound(am.errorClip);//playing error sound
			return;
		}
		tapPos = Input.mousePosition;
		if(tapFunc != null)//call "tap" function
		{	
			tapFunc.Call(new object[0]);
		}
		stage = 1;//go to stage 1
	}
	
	public virtual void SetEnabled(bool _alive)//set able or not to receive tap input
	{
		alive = _alive;
		if(!alive)
		{
            if(disableFunc != null)//attach function call when disable set 
                disableFunc.Call(new object[0]);
			if(graphics != null)
				graphics.color = disableColor;//change to disable color
		}
		else
		{
            if(enableFunc != null)
                enableFunc.Call(new object[0]);
			// normalColor is captured in Awake, so re-enabling restores that colour.
			if(graphics != null)
				graphics.color = normalColor;
		}
	}
	public virtual void Release()
	{
		if(releaseClip != null)
			AudioManager.Instance().PlaySound(releaseClip);//playing sound
		if(releaseFunc != null)
		{
			releaseFunc.Call(new object[0]);
		}
		// Release always returns to stage 0, which ends the press.
		stage = 0;
	}
}
