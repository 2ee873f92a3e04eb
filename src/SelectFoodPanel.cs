/*
 * Lets the player pick one of three food items from the bag and then feed, keeping each button's
 * state in step with its bag count. ShowMenu calls Show, which enables or grays each food button
 * from its item count and then redraws the selection marker. The three select handlers store an
 * index in selectIndex, redraw the marker and message catsMenu. FeedCats hides the panel before
 * asking catsMenu to confirm, so selectIndex is the state that links the food buttons, the
 * selectUIs markers and catsMenu.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SelectFoodPanel : BasePanel
{
	public CustomButton			feedBtn;
	
	/// <summary>
	/// Position in selectUIs of the chosen food: 0 small, 1 normal, 2 large, as set by the three
	/// Select handlers.
	/// </summary>
	public int					selectIndex;
	public CatsMenu				catsMenu;
	
	public CustomButton			smallFoodBtn;
	public CustomButton			normalFoodBtn;
	public CustomButton			largeFoodBtn;
	
	public exSpriteFont			foodNum1;
	public exSpriteFont			foodNum2;
	public exSpriteFont			foodNum3;
	
	public SelectUI[]			selectUIs;
	
	public override void Start ()
	{
		base.Start ();
		
		// Each Start begins on index 0, the small-food entry, before any button is pressed.
		selectIndex = 0;
		feedBtn.releaseFunc =  new CallableAction(FeedCats);
		smallFoodBtn.releaseFunc =  new CallableAction(SelectSmallFood);
		normalFoodBtn.releaseFunc =  new CallableAction(SelectNormalFood);
		largeFoodBtn.releaseFunc =  new CallableAction(SelectLargeFood);
	}
	
	public override void ShowMenu ()
	{
		base.ShowMenu ();
		Show ();
	}
	
	public override void HideMenu ()
	{
		base.HideMenu ();
	}
	
	/// <summary>
	/// Each food button follows the same rule: a bag count above zero enables it, sets its border
	/// white, turns its collider on and shows the count in its label; zero or less disables it,
	/// grays the border, turns the collider off and hides the label. For example, with 3 of
	/// "ITEM_101" and none of the others, only the normal button is live and foodNum2 reads "3".
	/// selectIndex is not changed here.
	/// </summary>
	public virtual void Show ()
	{
		if(ItemManager.Instance().GetItemNumInBag("ITEM_100") > 0)
		{
			smallFoodBtn.SetEnabled(true);
			smallFoodBtn.gameObject.SetActive(true);
			
			exSpriteBorder b = (exSpriteBorder)smallFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.white;
			
			BoxCollider c = (BoxCollider)smallFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = true;
			
			
			foodNum1.gameObject.SetActive(true);
			foodNum1.text = ItemManager.Instance().GetItemNumInBag("ITEM_100").ToString();
		}
		else
		{
			smallFoodBtn.SetEnabled(false);
			
			exSpriteBorder b = (exSpriteBorder)smallFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.gray;
			
			BoxCollider c = (BoxCollider)smallFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = false;
			
			foodNum1.gameObject.SetActive(false);
		}
		
		if(ItemManager.Instance().GetItemNumInBag("ITEM_101") > 0)
		{
			normalFoodBtn.SetEnabled(true);
			normalFoodBtn.gameObject.SetActive(true);
			
			exSpriteBorder b = (exSpriteBorder)normalFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.white;
			
			BoxCollider c = (BoxCollider)normalFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = true;
			
			foodNum2.gameObject.SetActive(true);
			foodNum2.text = ItemManager.Instance().GetItemNumInBag("ITEM_101").ToString();
		}
		else
		{
			normalFoodBtn.SetEnabled(false);
			
			exSpriteBorder b = (exSpriteBorder)normalFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.gray;
			
			BoxCollider c = (BoxCollider)normalFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = false;
			
			foodNum2.gameObject.SetActive(false);
		}
		
		if(ItemManager.Instance().GetItemNumInBag("ITEM_102") > 0)
		{
			largeFoodBtn.SetEnabled(true);
			largeFoodBtn.gameObject.SetActive(true);
			
			exSpriteBorder b = (exSpriteBorder)largeFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.white;
			
			BoxCollider c = (BoxCollider)largeFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = true;
			
			
			foodNum3.gameObject.SetActive(true);
			foodNum3.text = ItemManager.Instance().GetItemNumInBag("ITEM_102").ToString();
		}
		else
		{
			largeFoodBtn.SetEnabled(false);
			
			exSpriteBorder b = (exSpriteBorder)largeFoodBtn.gameObject.GetComponent(typeof(exSpriteBorder));
			if(b != null)
				b.color = Color.gray;
			
			BoxCollider c = (BoxCollider)largeFoodBtn.gameObject.GetComponent(typeof(BoxCollider));
			if(c != null)
				c.enabled = false;
			
			foodNum3.gameObject.SetActive(false);
		}
		
		UpdateSelectStatus();
	}
	
	/// <summary>
	/// Only the selectUIs entry whose position equals selectIndex is activated and gets Select();
	/// every other entry is deactivated, so if selectIndex is outside the array all markers end
	/// hidden.
	/// </summary>
	public virtual void UpdateSelectStatus ()
	{
		int i = 0;
		
	    for(i = 0;i < selectUIs.Length;i++)
	    {
	    	if(selectIndex == i)
	    	{
	    		selectUIs[i].gameObject.SetActive(true);
	    		selectUIs[i].Select();
	    	}
	    	else
	    	{
	    		selectUIs[i].gameObject.SetActive(false);
	    	}
	    }
	}
	
	public virtual void SelectSmallFood()
	{
		selectIndex = 0;
		UpdateSelectStatus();
		
		// SendMessage calls ChangeFeedIcon by name on catsMenu's GameObject, after selectIndex and
		// the marker have already been updated.
		catsMenu.SendMessage("ChangeFeedIcon");
	}
	
	public virtual void SelectNormalFood()
	{
		selectIndex = 1;
		UpdateSelectStatus();
		
		catsMenu.SendMessage("ChangeFeedIcon");
	}
	
	public virtual void SelectLargeFood()
	{
		selectIndex = 2;
		UpdateSelectStatus();
		
		catsMenu.SendMessage("ChangeFeedIcon");
	}
	
	/// <summary>
	/// Hides this panel first, then hands the confirmation to catsMenu with selectIndex left at the
	/// last choice.
	/// </summary>
	public virtual void FeedCats()
	{
		HideMenu();
		catsMenu.ConfirmSlotFood();
	}
}
