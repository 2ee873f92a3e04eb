/*
 * Slides up a horizontal bar for choosing a ship skill for itemSlot. ShowBar dims the background,
 * places the bar below view, rebuilds its slots through UpdateBar and tweens it up. The back key
 * and the back area both call HideBar, which tweens the bar down; AfterHideBar then deactivates
 * it. UpdateBar builds a button slot, one slot per owned skill and a final None slot, 210 units
 * apart, and sizes the scrolling list to whatever extends past the visible width.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSelectBar : MonoBehaviour {
	
	private BGFade bgFade;
	
	public ItemSelectSlot selectSlotObj;
	public ItemSelectSlot selectBtnObj; 
	
	public List<ItemSelectSlot> selectSlots;
	
	public CustomButton backArea; 
	
	public ScrollingList list;
	
	public ShipSkillSelectSlot itemSlot;
	
	public virtual void Start()
	{
		backArea.releaseFunc = new CallableAction(HideBar);
		backArea.gameObject.SetActive(false);
	}
	public virtual void UpdateBar()
	{
		var items = Database.Instance().shipSkills;
		
		// Old slots are destroyed and the list is cleared on each rebuild, so the slots follow the
		// current skill counts.
		for(var i=0; i < selectSlots.Count; i++)
			Destroy(selectSlots[i].gameObject);
		selectSlots.Clear();
		
		var btnSlot = GameObject.Instantiate(selectBtnObj,transform.position,Quaternion.identity) as ItemSelectSlot;
		btnSlot.transform.parent = list.target;
		Vector3 btnPos = btnSlot.transform.localPosition;
		btnPos.x = 0;
		btnPos.y = 0;
		btnPos.z = 0;
		btnSlot.transform.localPosition = btnPos;
		
		btnSlot.selectBar = this;
		btnSlot.SetSlotAsBtn();
		selectSlots.Add(btnSlot);
		
		for(var i=0; i < items.Length; i++)
		{
			// Skills with no count, or of type None, are skipped; None gets its own slot at the
			// end.
			if(items[i].count <= 0 || items[i].type == ShipSkillType.None ) 
				continue;
			
			var slot = GameObject.Instantiate(selectSlotObj,transform.position,Quaternion.identity) as ItemSelectSlot;
			slot.transform.parent = list.target;
			Vector3 slotPos = slot.transform.localPosition;
			// x is 210 times the number of slots already added. With the button at 0 and two
			// skills, the skills sit at 210 and 420 and None at 630.
			slotPos.x = 210*selectSlots.Count;
			slotPos.y = 0;
			slotPos.z = 0;
			slot.transform.localPosition = slotPos;
			
			slot.selectBar = this;
			slot.SetItem(items[i].type);
			selectSlots.Add(slot);
		}
		
		var noneSlot = GameObject.Instantiate(selectSlotObj,transform.position,Quaternion.identity) as ItemSelectSlot;
		noneSlot.transform.parent = list.target;
		Vector3 nonePos = noneSlot.transform.localPosition;
		nonePos.x = 210*selectSlots.Count;
		nonePos.y = 0;
		nonePos.z = 0;
		noneSlot.transform.localPosition = nonePos;
		
		noneSlot.selectBar = this;
		noneSlot.SetItem(ShipSkillType.None);
		selectSlots.Add(noneSlot);
		
		// The visible strip runs from 6% to 94% of the viewport width along the top edge,
		// converted to world x.
		var start = Camera.main.ViewportToWorldPoint(new Vector3(0.06f,1,Camera.main.nearClipPlane));
			
		var end = Camera.main.ViewportToWorldPoint(new Vector3(0.94f,1,Camera.main.nearClipPlane));
		
		var width = end.x - start.x;
		
		// The scroll size is the span from the first to the last slot origin minus the visible
		// width, floored at zero. With 4 slots the span is 630, so a width of 500 leaves 130 to
		// scroll.
		var size = 210*(selectSlots.Count-1) - width;
		
		if(size < 0)
			size = 0;
		
		Vector3 targetPos = list.target.localPosition;
		targetPos.x = start.x;
		list.target.localPosition = targetPos;
		list.end = end.x;
		list.UpdateSize(size);
		
	}
	
	public virtual void ShowBar()
	{
		var cc = CameraController.Instance();
		var am = AudioManager.Instance();
		
		gameObject.SetActive(true);
		backArea.gameObject.SetActive(true);
		
		
		// The fade sits 5 units behind the bar on z.
		bgFade = cc.ShowFade(transform.position.z+5);
		am.PlaySound(am.menuPull);
		
		Vector3 barPos = transform.localPosition;
		// The bar starts at y -800 and rises to -550; HideBar sends it to -1000.
		barPos.y = -800;
		transform.localPosition = barPos;
		UpdateBar();
		
		iTween.MoveTo(gameObject,iTween.Hash("islocal",true,
                					"y", -550,
                                     "time",0.5f));
		
		InputManager.Instance().AddBackFunction(new CallableAction(HideBar));
	}	
	
	public virtual void HideBar()
	{
		var am = AudioManager.Instance();
		
		// Hides the selection box on the slot being filled.
		itemSlot.selectBox.gameObject.SetActive(false);
		
		if(bgFade != null) 
			bgFade.Hide();
		
		am.PlaySound(am.menuPush);
		
		
		iTween.MoveTo(gameObject,iTween.Hash("islocal",true,
              				"y", -1000,
                           "time",0.5f,
                           "oncomplete","AfterHideBar",
                           "oncompletetarget",gameObject
                           ));
		
		// Unregisters the back handler added in ShowBar by passing a new CallableAction for the
		// same method.
		InputManager.Instance().RemoveBackFunction(new CallableAction(HideBar));
	}
	
	public virtual void AfterHideBar()
	{
		backArea.gameObject.SetActive(false);
		gameObject.SetActive(false);
	
	}
}
