/*
 * One slot in the ship-skill selection bar. Start wires its button either to SelectBtn, which
 * opens the item panel, or to Select, which copies this slot's skill into the bar's itemSlot; both
 * then hide the bar. SetItem looks up the skill's sprite and count by using the enum value as an
 * index into Database.shipSkills. For None it hides the graphic and clears the count.
 */
using UnityEngine;

[System.Serializable]
public class ItemSelectSlot : MonoBehaviour {
	public CustomButton btn;
	
	public ShipSkillType item;
	
	public exSprite graphics;
	
	public ItemSelectBar selectBar;
	
	public exSpriteFont tCount;
	
	public exSpriteFont text;
	
	public bool isItemBtn;
	
	public virtual void SetItem(ShipSkillType _item)
	{
		if(_item != ShipSkillType.None)
		{
			var items = Database.Instance().shipSkills;
			item = _item;
			
			graphics.gameObject.SetActive(true);
			// Indexing shipSkills by the enum value requires the array order to match
			// ShipSkillType.
			graphics.SetSprite(items[(int)_item].graphics.atlas,items[(int)_item].graphics.index,true);
			
			tCount.text = string.Format("x{0}",items[(int)_item].count);
		}else
		{
			item = ShipSkillType.None;
			
			graphics.gameObject.SetActive(false);
			
			tCount.text = string.Empty;
		}
	}
	
	public	virtual void SetSlotAsBtn()
	{
		// The button slot carries None, so its count stays empty while its graphic is left as it
		// is.
		item = ShipSkillType.None;
		tCount.text = string.Empty;
	}
	
	public virtual void SelectBtn()
	{
		MenuSystem.Instance().itemPanel.ShowMenu();
		selectBar.HideBar();
	}
	
	public virtual void Select()
	{
		selectBar.itemSlot.SetItem(item);
		selectBar.HideBar();
	}
	
	public virtual void Start()
	{
		if(isItemBtn == true)
			btn.releaseFunc = new CallableAction(SelectBtn);
		else 
			btn.releaseFunc = new CallableAction(Select);
	}
}
