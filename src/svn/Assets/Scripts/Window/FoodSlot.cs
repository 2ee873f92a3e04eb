/*
 * Plays the feeding animation in the cats menu. SlotFood picks a food and drops it in with iTween,
 * whose completion calls ShowFood. ShowFood removes the matching item from the bag, shows the
 * experience and name texts and a burst effect, and sets stage 1. Update waits two seconds or a
 * click, then at stage 2 hides the menu and adds mood points. The stage field (0 dropping, 1
 * showing, 2 closing) is the state that the three methods share.
 */
using UnityEngine;

//食物
[System.Serializable]
public class FoodSlot{
	public int exp;
	public GameObject food;
	public string foodName;
}

[System.Serializable]
public class FoodSlotMenu : MonoBehaviour {
	public FoodSlot[] food;
	
	public int stage;
	
	public float toggle;
	public float interval;
	public GameObject boom;
	
	/// <summary>
	/// Index into food; the random pick and ShowFood use indices 0 to 2, so food needs at least
	/// three entries.
	/// </summary>
	public int foodIndex; 
	
	public AlphaChange textExp; 
	public AlphaChange textName;
	public LightGlow lightGlow; 
	
	public CatsMenu catMenu;
	
	
	public virtual void SlotFood()
	{
		var am = AudioManager.Instance();
		gameObject.SetActive(true);
		am.PlaySound(am.switchClip);
		stage = 0;
		for(var i=0; i < food.Length; i++)
			food[i].food.SetActive(false);
		
		// The tutorial forces food 0. Otherwise the cat menu's selected food is used if it has
		// food, and a random pick is made only when it has none.
		if(TutorialManager.Instance().InTutorial(TutorialStage.FeedCat))
			foodIndex = 0; 
		else if(catMenu.hasFood)
			foodIndex = catMenu.selectFoodPanel.selectIndex;
		else
		{	
			// r below 0.7 gives food 0 (70%), r from 0.7 to below 0.9 gives food 1 (20%), and the
			// rest gives food 2 (10%). For example, r = 0.85 selects index 1.
			var r = UnityEngine.Random.value;
			if(r < 0.7f) 
				foodIndex = 0; 
			else if(0.7f <= r && r < 0.9f)
				foodIndex = 1;  
			else
				foodIndex = 2; 
		}
		
		food[foodIndex].food.SetActive(true);
		
		Vector3 foodPos = food[foodIndex].food.transform.localPosition;
		// The food starts at local y 600 and x -70, then falls to y -130 in 0.3 s with an ease-in
		// curve.
		foodPos.y = 600;
		food[foodIndex].food.transform.localPosition = foodPos;
		foodPos = food[foodIndex].food.transform.localPosition;
		foodPos.x = -70;
		food[foodIndex].food.transform.localPosition = foodPos;
		iTween.MoveTo(food[foodIndex].food,iTween.Hash("islocal",true,
                					"y",-130,
                                     "time",0.3f,
                                     "oncompletetarget",gameObject,
                                     "oncomplete","ShowFood",
                                     "easetype",iTween.EaseType.easeInQuad));	
		
		textExp.gameObject.SetActive(false);
		textName.gameObject.SetActive(false);
		
		toggle = 0;
		
		// The tutorial stage advances as soon as the drop starts; Update checks the tutorial again
		// when the feeding closes.
		if(TutorialManager.Instance().InTutorial(TutorialStage.FeedCat))
		{
			TutorialManager.Instance().curTutorial.NextStage();
			TutorialManager.Instance().curTutorial.SaveFinish();
		}
		
	}
	
	public virtual void ShowFood()
	{
		var am = AudioManager.Instance();
		
		stage = 1;
		// Each index removes its own item: 0 removes ITEM_100, 1 removes ITEM_101 and 2 removes
		// ITEM_102. Only indices 1 and 2 also show a glow, small or big.
		if(foodIndex == 1)
		{
			lightGlow.ShowSmall();
			var i101 = Database.Instance().GetItemData("ITEM_101"); 
			if(i101 != null)
				ItemManager.Instance().DeleteItemFromBag(i101.item);
		}else if(foodIndex == 2)
		{
		    lightGlow.ShowBig();
			var i102 = Database.Instance().GetItemData("ITEM_102");
			if(i102 != null) 
				ItemManager.Instance().DeleteItemFromBag(i102.item);
		}else if(foodIndex == 0)
		{
			var i100 = Database.Instance().GetItemData("ITEM_100");
			if(i100 != null) 
				ItemManager.Instance().DeleteItemFromBag(i100.item);
		}
		
		am.PlaySound(am.explosion[0]);
		
		textExp.gameObject.SetActive(true);
		textName.gameObject.SetActive(true);
		
		textExp.exfont.text = "+"+food[foodIndex].exp + " PT.";
		textName.exfont.text = Language.Get(food[foodIndex].foodName,"Cats"); 
		textName.FadeIn(0.5f);
		textExp.FadeIn(0.5f);
		
		Vector3 namePos = textName.transform.localPosition;
		namePos.y = 0;
		textName.transform.localPosition = namePos;
		Vector3 expPos = textExp.transform.localPosition;
		expPos.y = 0;
		textExp.transform.localPosition = expPos;
		
		// Both texts start at y 0 and slide down over 0.5 s, with the experience text ending 70
		// units below the name.
		iTween.MoveTo(textName.gameObject,iTween.Hash("islocal",true,
                					"y",-250,
                                     "time",0.5f));	
        iTween.MoveTo(textExp.gameObject,iTween.Hash("islocal",true,
                					"y",-320,
                                     "time",0.5f));	
		// The burst spawns 5 units toward negative z from the food.
		GameObject.Instantiate(boom,food[foodIndex].food.transform.position + new Vector3(0,0,-5),Quaternion.identity);
		// Called after the item is removed, so the cat menu sees the updated bag.
		catMenu.CheckHasFood();
		
		toggle = 0;
		interval = 2.0f;
			
	}
	
	
	public virtual void Update()
	{
		// Stage 0 covers the drop, so Update waits until ShowFood sets stage 1.
		if(stage == 0)
			return;
		
		if(stage == 1)
		{
			// Stage 1 lasts interval seconds. Any overshoot past interval is kept in toggle, and a
			// left click skips the wait.
			if(toggle < interval)
			    toggle += TimerController.deltaTime;
			else
			{
				stage = 2;
				toggle += TimerController.deltaTime;
				toggle -= interval;
			}
			
			if(Input.GetMouseButtonDown(0))
				stage = 2;
		}else  if(stage == 2)
		{
			if(Stats.Analytics.DEBUG)
		    	Debug.Log(food[foodIndex].exp);
			lightGlow.Hide();
			// Deactivating the object stops Update, so this branch runs once per feeding.
			gameObject.SetActive(false);
			// exp is scaled down by 10000, so exp 500 adds 0.05 mood.
			catMenu.AddMoodPoint(food[foodIndex].exp*1.0f/10000);
			
			if(TutorialManager.Instance().InTutorial(TutorialStage.FeedCat))
				TutorialManager.Instance().curTutorial.NextStage();
		}
		
	}	
}
