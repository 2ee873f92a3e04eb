/*
 * Turns a horizontal swipe over the cat menu into a page change. Tap stores the press position and
 * the release callback sets releaseTap. The next Update measures the drag and moves curIndex by
 * one, and UpdateList then repositions catsList.
 */
using UnityEngine;

[System.Serializable]
public class CatsMenuController : CustomButton {
	public GameObject catsList;
	
	public Vector3 touchPos;
	public float MOVELIMIT = 30;
	
	public bool releaseTap;

	public CatMenuSlotList catsMenuSlotList;
	
	public int curIndex = 0;
	
	#region MonoBehaviour's methods
	public virtual void Start ()
	{
		touchPos = Vector3.one;
		releaseTap = false;
		
		releaseFunc = new CallableAction(ReleaseTap);
		
		if(catsMenuSlotList == null)
			catsMenuSlotList = (CatMenuSlotList)catsList.transform.parent.GetComponent(typeof(CatMenuSlotList));
		
		curIndex = 0;
	}
	
	public override void Update()
	{
		base.Update ();
		
		if(releaseTap)
		{
			catsMenuSlotList.SetMoveState(false);
			
			// Both points are mapped at the near clip plane, so the drag is compared with
			// MOVELIMIT in world units; dragging left gives a negative distance and moves to the
			// next cat.
			Vector3 temp1 = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, Camera.main.nearClipPlane));
			Vector3 temp2 = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
			
			float dis = 0;
			
			dis = temp2.x - temp1.x;
			
			if(Mathf.Abs(dis) > MOVELIMIT)
			{
				if(dis < 0)
				{
					curIndex++;
					UpdateList();
				}
				else
				{
					curIndex--;
					UpdateList();
				}
			}
			
			releaseTap = false;
		}
	}
	
	public virtual bool IsSwithCatInCatMenuController()
	{
		return releaseTap;	
	}
	
	public virtual void ReleaseTap ()
	{
		releaseTap = true;
	}
	
	public override void Tap()
	{
		base.Tap();
		
		touchPos = Input.mousePosition;
	}
	#endregion
	
	/// <summary>
	/// Clamps curIndex to 0..14 and slides the list 220 per step from x 200, e.g. index 3 gives
	/// -460; from index 9 on, the list stays at -1780.
	/// </summary>
	public virtual void UpdateList ()
	{
		Vector3 tempPos = new Vector3();
		tempPos = catsList.transform.localPosition;
		
		if(curIndex < 0)
			curIndex = 0;
		
		if(curIndex > 14)
			curIndex = 14;
		
		catsMenuSlotList.catsInfoList[curIndex].ShowUpgrade();
		
		if(curIndex <= 9)
		{
			tempPos.x = 200 - curIndex * 220;
			catsList.transform.localPosition = tempPos;
		}
		else
		{
			tempPos.x = -1780;
			catsList.transform.localPosition = tempPos;
		}
	}
}
