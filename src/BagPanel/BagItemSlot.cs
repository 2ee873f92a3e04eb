using UnityEngine;
[System.Serializable]
public class BagItemSlot : MonoBehaviour
{
	public BagBoard bagBoard;
	public exSprite icon;//current item icon
	public exSpriteBorder selectedFrame;//hightlight frame on selected item
	public CustomButton btn;//click on this btn for selecting this item
	public exSpriteFont tNum;//show current item number
	public Item itemInfo;//current itemInfo
	public bool isSelected;	//flag for current item selected
	public GameObject newFlag;//flag for new item
	public GameObject redeemFlag;//flag for redeem
	public virtual void Start()
	{
		btn.releaseFunc = new CallableAction(SelectItem);//attach coresponding function - select item
		isSelected = false;
	}
	
	public virtual void Update()
	{
		
	}
	public virtual void ResetItemInfo()//reset all item info in this slot
	{
		Item item = new Item();
		// The slot gets a clone of a blank Item. Visibility is not changed here, so callers hide
		// the slot themselves.
		itemInfo = ItemManager.Instance().cloneItem(item);
	}
	public virtual void SelectItem()
	{		
		isSelected = true;
		// Dispatch is by method name, so renaming UpdateBagBoard is not caught at compile time.
		bagBoard.SendMessage("UpdateBagBoard", this);
	}
	public virtual void ShowItem(bool show)
	{
		ShowIcon(show);
		ShowFrame(show);
		ShowNumber(show);		
	}

	public virtual void ShowIcon(bool show)
	{
		icon.gameObject.SetActive(show);
	}
	public virtual void ShowFrame(bool show)
	{
		selectedFrame.gameObject.SetActive(show);		
	}
	public virtual void ShowNumber(bool show)//use this function for colord number
	{
		tNum.gameObject.SetActive(show);
	}
	public virtual void Main()
	{
				
	}
}
