/*
 * Makes an object draggable through a stage flag and pluggable callbacks. Tap runs tapFunc and
 * sets stage 1; each frame while the mouse stays down, the optional dragGraphics follows the
 * pointer, and a sphere cast marks any DragItem under it as hovered. On mouse up the graphics
 * scale is reset and Release runs releaseFunc and returns to stage 0. Each frame, hoverFunc or
 * normalFunc fires depending on the hover flag, which is then cleared, so hover lasts only while
 * something keeps setting it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class DragItem : MonoBehaviour
{
	private InputManager im;
	public int layerMask;
	public Ray ray;
	public RaycastHit hit;
	public int stage;
	public DragCat dragGraphics;
	public ICallable tapFunc;
	public ICallable releaseFunc;
	public ICallable hoverFunc;
	public ICallable normalFunc;
	public bool hover;
	public bool empty;
	
	public virtual void Awake()
	{
		im = InputManager.Instance();
	}
	
	public virtual void Start(){}
	
	public virtual void Update()
	{
		// hover holds whatever was set since this item's last Update, either by itself while
		// dragged or by another item's cast.
		if(hover)
		{
			if(!object.ReferenceEquals(hoverFunc, null)) hoverFunc.Call(new object[0]);
		}
		else
		{
			if(!object.ReferenceEquals(normalFunc, null)) normalFunc.Call(new object[0]);
		}
		hover = false;
												
		if(stage == 0) return;
		
		if(stage == 1)
		{		
			// The item being dragged counts as hovered itself.
			hover = true;
			if(im.mouseDown)
			{
				ray = Camera.main.ScreenPointToRay(im.mousePos);
				if(dragGraphics != null && dragGraphics.drag)
				{
					// The drag graphic sits 100 units above the pointer ray's origin, 1 unit
					// deeper, and at 1.5x scale.
					dragGraphics.transform.position = ray.origin + new Vector3(0,100,1);
					dragGraphics.transform.localScale = new Vector3(1.5f,1.5f,1);
				}
				
				// Only colliders on layer 8 are tested.
				layerMask = 1 << 8;
				// The cast starts 100 up (matching the graphic offset) and 500 toward negative z,
				// then sweeps a 50-radius sphere along +z for up to 2500 units.
				if(Physics.SphereCast(ray.origin + new Vector3(0,100,-500),50,new Vector3(0,0,1),out hit,2500,layerMask))
				{
					if(hit.collider.CompareTag("DragItem"))
					{
						var _dragItem = hit.collider.gameObject.GetComponent(typeof(DragItem)) as DragItem;
						_dragItem.hover = true;
					}
				}
			}
			else
			{
				if(dragGraphics != null)
				{
					dragGraphics.transform.localScale = new Vector3(1,1,1);
				}
				// Releasing the mouse ends the drag through the normal Release path.
				Release();
			}
		}
	}
	
	public virtual void Tap()
	{
		if(!object.ReferenceEquals(tapFunc, null)) tapFunc.Call(new object[0]);
		stage = 1;
	}
	
	public virtual void Release()
	{
		if(!object.ReferenceEquals(releaseFunc, null)) releaseFunc.Call(new object[0]);
		stage = 0;
	}
	
	public virtual void Main(){}
}
