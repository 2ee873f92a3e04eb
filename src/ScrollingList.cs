using UnityEngine;
[System.Serializable]
public class ScrollingList: CustomButton
{
    public Transform target;//game object
    public float start;//end position
    public float end;//start position
    protected float MOVE_LIMIT;
    private Vector3 touchPos;//store touchPos
    private Vector3 initPos;//store init pos before move
    protected bool moved;//flag for moved
    public ScrollingDirection direction;//horizontal for bag, vertical for menus
    public bool dirSign;//move direction
    public ScrollingList()
    {
    	// MOVE_LIMIT is protected, so Unity does not serialize it. The value 60 holds until
    	// SetMoveLimit changes it.
    	MOVE_LIMIT = 60;
    }
    public virtual void Reset()
	{
		// Collapses the range to the target's current position, which pins it there. Unity also
		// calls Reset when the component is reset in the editor.
		if(direction==ScrollingDirection.Vertical)//vertical
		{
			end = target.localPosition.y;
			start = end;
		}
		else if(direction==ScrollingDirection.Horizontal)//horizontal
		{
			end = target.localPosition.x;
			start = end;
		}
		moved = false;
	}    
	public virtual void Start()
	{
		moved = false;
	}
    public override void Tap()
    {        
        base.Tap();//CustomButton.tap()
        touchPos = Input.mousePosition;//store touch position
        initPos = target.transform.localPosition;//store init pos before move
    }
    public override void Release()//called when release
    {
        if(releaseClip != null)
			AudioManager.Instance().PlaySound(releaseClip);//playing sound
        // A tap without a drag past MOVE_LIMIT never calls releaseFunc.
        if(releaseFunc!=null && moved)
		{
		    releaseFunc.Call(new object[0]);
		}
		stage = 0;
		moved = false;
    }
    public virtual bool IsMoved()
    {
    	return moved;
    }
    public virtual void SetMoveLimit(float _val)//set move limit in 
    {
        MOVE_LIMIT = _val;
    }
	public virtual void SetMoveState(bool _isMoved)
	{
		moved = _isMoved;
	}
	public virtual void SetOriginPos()//set origin pos	
	{
		if(direction== ScrollingDirection.Vertical)//vertical
		{	
			float y = end;	
			Vector3 tPos = target.transform.localPosition;
			tPos.y = y;
			target.transform.localPosition = tPos;	                  
		}
		else if(direction == ScrollingDirection.Horizontal)//horizontal
		{	
			float x = end;	
			Vector3 tPos = target.transform.localPosition;
			tPos.x = x;
			target.transform.localPosition = tPos;	                  
		}
	}
	public override void Update()
	{
		// The base runs first. If it releases this frame, stage is already 0 and no drag is
		// applied.
		base.Update();//call CustomButton.update()
		if(stage==1)
		{
			Vector3 startPos = Camera.main.ScreenToWorldPoint(new
			Vector3(touchPos.x,touchPos.y,Camera.main.nearClipPlane));
			Vector3 current = Camera.main.ScreenToWorldPoint(new
			Vector3(Input.mousePosition.x,Input.mousePosition.y,Camera.main.nearClipPlane));
			float offset=0;//moved offset
			if(direction== ScrollingDirection.Vertical)//vertical
			{					
				// The offset is in world units at the near clip plane, not pixels, so MOVE_LIMIT
				// is compared in world units.
				offset = current.y - startPos.y;
				//Value for filtering mouse sensor error
				if(Mathf.Abs(offset)>MOVE_LIMIT)//over the limit
					moved = true;
				// Once set, moved stays true until Release, Reset or SetMoveState clears it.
				if(moved)
				{
					float value=initPos.y + offset;				
					Vector3 tPos = target.transform.localPosition;
					tPos.y = value;
					target.transform.localPosition = tPos;	
					// The vertical position is kept within [end, start].
					float newValue = Mathf.Clamp(target.transform.localPosition.y,end,start);	
					tPos = target.transform.localPosition;
					tPos.y = newValue; 
					target.transform.localPosition = tPos;	
				}
			}
			else if(direction== ScrollingDirection.Horizontal)//horizontal
			{					
				offset = current.x - startPos.x;
				//Value for filtering mouse sensor error
				if(Mathf.Abs(offset)>MOVE_LIMIT)//over the limit
					moved = true;
				if(moved)
				{
					float value=initPos.x + offset;					
					Vector3 tPos = target.transform.localPosition;
					tPos.x = value;
					target.transform.localPosition = tPos;	
					// The horizontal range is mirrored: with end 0 and start 300, x stays within
					// [-300, 0].
					float newValue = Mathf.Clamp(target.transform.localPosition.x,-start,-end);	
					tPos = target.transform.localPosition;
					tPos.x = newValue; 
					target.transform.localPosition = tPos;	
				}
			}
			// A zero offset counts as false.
			if(offset>0)
				dirSign = true;
			else
				dirSign = false;
		}
	}
	public virtual void UpdateSize(float _size)
	{
		// A size of zero or below collapses the range so the target cannot move. For example, end
		// 0 and size 300 give start 300.
		if(_size <= 0)
			start = end;
		else
			start = end + _size;
	}
}
