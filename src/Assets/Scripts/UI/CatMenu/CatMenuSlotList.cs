/*
 * Scrolling list of cat upgrade slots. After a drag is released, it springs a further
 * springDistance in the dirSign direction over about a sixth of a second, clamped to the scroll
 * range. A cat switch reported by the cats menu controller cancels the spring. ChangeSelectCat
 * highlights the slot whose weapon matches selectedCat and unselects the rest.
 */
using UnityEngine;

[System.Serializable]
public class CatMenuSlotList : ScrollingList
{
	public CatUpgradeSlot[] catsInfoList;
	public WeaponType selectedCat;
	public float springDistance;
	public bool isReleased;
	public Vector3 releasePos;
	public float tempTime;
	public bool moveDone;
	
	public CatsMenuController catsMenuController;
	
	public CatMenuSlotList ()
	{
		springDistance = 200;
	}
	
	
	
	public override void Start () 
	{
		base.Start ();
		SetMoveLimit(100);
		selectedCat = WeaponType.MachineGun;
		isReleased = false;
		// Start resets springDistance to 200, overriding any inspector value.
		springDistance = 200;
		releaseFunc = new CallableAction(ReleaseTapFinish);
	}
	public override void Update () 
	{
		base.Update();
		if(catsMenuController.IsSwithCatInCatMenuController())
		{
			isReleased = false;
			moveDone = true;
			tempTime = 0;
			return;
		}
		else if(isReleased)
		{
			tempTime += Time.deltaTime * 6;
			// Example: with releasePos.x -300, springDistance 200, dirSign true and tempTime 0.5,
			// posX is -200 before the clamp.
			float posX = Mathf.Lerp(releasePos.x, dirSign ? releasePos.x + springDistance: releasePos.x - springDistance, tempTime);
			target.transform.localPosition = new Vector3(posX, target.transform.localPosition.y, target.transform.localPosition.z);
			target.transform.localPosition = new Vector3(Mathf.Clamp(target.transform.localPosition.x, -start, -end), target.transform.localPosition.y, target.transform.localPosition.z);
			if(tempTime >= 1)
			{
				moveDone = true;
				isReleased = false;
			}
		}
		else 
		{
			tempTime = 0;
		}
	
	}
	
	
	public override void Tap ()
	{
		base.Tap();
		SetMoveState(false);
		moveDone = false;
		
		isReleased = false;
		releaseFunc = new CallableAction(ReleaseTapFinish);
	}
	
	public virtual void ReleaseTapFinish()
	{
		// A tap without movement starts no spring.
		if(!moved)
			return;
		isReleased = true;
		releasePos = target.transform.localPosition;
	}
	
	public virtual void ChangeSelectCat()
	{
		for(int i=0;i < catsInfoList.Length;i++)
		{
			CatUpgradeSlot catInfo = null;
			if(selectedCat == catsInfoList[i].weapon)
			{
				catInfo = catsInfoList[i].GetComponent(typeof(CatUpgradeSlot)) as CatUpgradeSlot;
				catInfo.selectUI.Select();
				// Clears the newly obtained flag when it is 1, and hides the new badge on the
				// selected slot.
				if(WeaponManager.Instance().weapons[(int)catInfo.weapon].newGet == 1)
					WeaponManager.Instance().weapons[(int)catInfo.weapon].newGet = 0;
				catInfo.HideNew();
			}
			else
			{
				catInfo = catsInfoList[i].GetComponent(typeof(CatUpgradeSlot)) as CatUpgradeSlot;
				catInfo.selectUI.Unselect();
			}
		}
	}
	
}
