/*
 * A ready panel whose play button first checks, buys and bags ITEM_3 and ITEM_2 before starting a
 * level. CheckSkills uses CheckItem on each item and CanAffordItems on their combined price, then
 * PrepareItem spends coins and adds each item to the bag before GoToGame. GoToGame needs enough
 * cats for the current ship, reloads the level through UpdateLevel and slides to play. ShowMenu
 * slides the panel to local y -1500 with a background fade, while HideMenu and HideImmediately
 * move it to y 1200 and deactivate it.
 */
using UnityEngine;

[System.Serializable]
public class ReadyPanelChina : ReadyPanel
{
	public override void Start ()
	{
		base.Start ();		
		
		// Only local z changes, so the mission board keeps its x and y; ShowMenu and UpdateLevel
		// apply the same value.
		float z = -0.01f;
		Vector3 v = missionBoard.transform.localPosition;
		missionBoard.transform.localPosition = new Vector3( v.x , v.y, z );
		
		playBtn.releaseFunc = new CallableAction(CheckSkills);
		// After the cat selection bar hides, the subship icon is refreshed with the current ship.
		catSelectBar.afterHideFunc = delegate
		{
			subshipIcon.ShowSubship( Database.Instance().GetCurShip() );
		};
	}
	
	public virtual void CheckSkills()
	{
	    // Passing CheckItem on each item is not enough. With ITEM_3 at 300, ITEM_2 at 200, both
	    // used in the level, none in the bag and 400 coins, both single checks pass but the
	    // combined 500 fails, so the error message shows.
	    if(CheckItem("ITEM_3") && CheckItem("ITEM_2") && CanAffordItems("ITEM_3", "ITEM_2"))
		{
			// CanAffordItems has covered both prices, so the second PrepareItem still finds enough
			// coins after the first one spends.
			PrepareItem("ITEM_3");
			PrepareItem("ITEM_2");
	        GoToGame();
		}
		
		else
		{
			am.PlaySound( am.errorClip );
			// The confirm action of this message opens the coin panel.
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), Language.Get("Insufficient coins.","Menu"), new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
			MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );
		}
	}
	
	public override void ShowMenu ()
	{
        base.ShowMenu ();
		
		EnemyManager em = EnemyManager.Instance();
		Database data = Database.Instance();
		WeaponManager wm = WeaponManager.Instance();

		gameObject.SetActive(true);
		
		UpdateLevel();
		ShowReadyPanel();
				
		
		if( TutorialManager.Instance().CheckTutorialSelectNewCat() )
		{
		}
		
		if( TutorialManager.Instance().InTutorial(TutorialStage.Departure) )
			TutorialManager.Instance().curTutorial.NextStage();
		
		InputManager.Instance().AddBackFunction( new CallableAction(HideMenu) );
		
		UpdateMissionText();
		
		float z = -0.01f;
		Vector3 v = missionBoard.transform.localPosition;
		missionBoard.transform.localPosition = new Vector3( v.x , v.y, z );
	}
	
	private void ShowReadyPanel()
	{
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"y",-1500,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		if(bgFade!=null) bgFade.Hide();
		bgFade = cc.ShowFade( transform.position.z + 5 );
		am.PlaySound( am.menuPull );
	}
	
	private void UpdateLevel()
	{
		EnemyManager em = EnemyManager.Instance();
		Database data = Database.Instance();
		WeaponManager wm = WeaponManager.Instance();
		
		// The level is picked by the saved stage index, then its mission is loaded and the game
		// manager is set up with it, in that order.
		curLevel = em.levels[Database.Instance().GetCurStageIndex()];
		MissionManager.Instance().LoadMission(curLevel);
		GameManager.Instance().SetupLevel( curLevel );
		
		catTeamBar.SetLock( false );
		
		catTeamBar.UpdateTeam( Database.Instance().GetCurTeam() );		
		
		if( TutorialManager.Instance().InTutorial(TutorialStage.UnlockEndless) )
			TutorialManager.Instance().curTutorial.NextStage();
		
		InputManager.Instance().AddBackFunction( new CallableAction(HideMenu) );
		
		UpdateMissionText();
		
		float z = -0.01f;
		Vector3 v = missionBoard.transform.localPosition;
		missionBoard.transform.localPosition = new Vector3( v.x , v.y, z );
		
		if( data.GetPlayerLevel() < 3 )
			subshipIcon.gameObject.SetActive(false);
		else
			subshipIcon.gameObject.SetActive(false);
	}
	
	public override void UpdateMissionText()
	{
		base.UpdateMissionText();
		
		textMission.text = MissionManager.Instance().GetCurMissionDescription();
		textReward.text = string.Format("+{0} {1}", MissionManager.Instance().GetCurMission().exp, Language.Get("EXP","Menu"));
		
		// The old icon is destroyed before the new one is made, so repeated calls keep one icon.
		// With an exp of 50 the reward reads +50 followed by the localized EXP label.
		if(missionIcon!=null)
			Destroy(missionIcon);
		GameObject m = MissionManager.Instance().GetCurMissionIcon();
		if(m!=null)
		{
			missionIcon = (GameObject)Instantiate( m );
			missionIcon.transform.localScale = new Vector3( 1.3f, 1.3f, 1 );
			missionIcon.transform.parent = textMission.transform.parent;
			missionIcon.transform.localPosition = new Vector3( -378, 83, -0.01f );
		}
	}
	
	public override void HideMenu()
	{
		base.HideMenu ();
		// When the slide to y 1200 ends, iTween calls Hide on this object, which deactivates it.
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"y",1200,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad, "oncompletetarget", gameObject, "oncomplete", "Hide"));
		
		am.PlaySound( am.menuPush );
		if(bgFade!=null) bgFade.Hide();
		InputManager.Instance().RemoveBackFunction( new CallableAction(HideMenu) );
	}
	
	public override void Hide()
	{
		base.Hide ();
		gameObject.SetActive(false);
	}
	
	public override void HideImmediately()
	{
		base.HideImmediately();
		
		// Same y as the target of HideMenu, so the next ShowMenu slides in from the same place.
		int hidePos = 1200;
		transform.localPosition = new Vector3(transform.localPosition.x, hidePos, transform.localPosition.z);		
		if(bgFade!=null) bgFade.Hide();
		gameObject.SetActive(false);
		
		InputManager.Instance().RemoveBackFunction( new CallableAction(HideMenu) );
	}
	
	protected override void GoToGame ()
	{
        // base.GoToGame runs before the cat check, so it runs even when the start is refused
        // below.
        base.GoToGame ();		
		AudioManager am = AudioManager.Instance();
		WeaponManager wm = WeaponManager.Instance();
		MessageManager mm = MessageManager.Instance();
		Database d = Database.Instance();
		// The level starts only when the owned cats reach the cats value of the current ship;
		// otherwise the message offers to slide to the cat slot menu.
		if(wm.GetCatCount() < d.GetCurShip().cats)
		{
			am.PlaySound( am.errorClip );
			mm.AddMessage(Language.Get("Message","Menu"), Language.Get("NotEnoughCat","Tip"), new CallableAction(MenuSystem.Instance().readyMenu.SlideToCatSlotMenu));
			mm.SetYNDisplay( Language.Get("GotoSlot","Menu"), Language.Get("I SEE","Menu") );
			return;
		}
		
		// Reloads the level and mission from the stage index, so curLevel is current before
		// EnemyManager sets it up.
		UpdateLevel();
		
		EnemyManager em = EnemyManager.Instance();
		em.SetupCurLevel( curLevel );
		
		GameManager.Instance().SetupTeam( catTeamBar.catTeam );
		GameManager.Instance().SlideToPlay();
	}
    bool CheckItem(string _itemID)
    {
        ItemManager im = ItemManager.Instance();
        Database data = Database.Instance();
        ItemData idata = data.GetItemData(_itemID);

        // False only when the level uses the item, none is in the bag and coins are below its
        // price; an item the level does not use, or one already in the bag, always passes.
        return !(im.itemsUsedInLevel.Contains(idata.item) && im.GetItemNumInBag(idata.item) == 0
            && data.player.GetCoins() < idata.item.coins);
        
    }

    private bool CanAffordItems(string _itemA, string _itemB)
    {
        ItemManager im = ItemManager.Instance();
        Database data = Database.Instance();
        ItemData a = data.GetItemData(_itemA);
        ItemData b = data.GetItemData(_itemB);
        // An item counts its price only if the level uses it and the bag has none; otherwise it
        // adds 0.
        var costA = (im.itemsUsedInLevel.Contains(a.item) && im.GetItemNumInBag(a.item) == 0) ? a.item.coins : 0;
        var costB = (im.itemsUsedInLevel.Contains(b.item) && im.GetItemNumInBag(b.item) == 0) ? b.item.coins : 0;
        return data.player.GetCoins() >= costA + costB;
    }

    void PrepareItem(string _itemID)
    {
        Database data = Database.Instance(); 
        ItemManager im = ItemManager.Instance();
        ItemData idata = data.GetItemData(_itemID);

        // Same condition as CheckItem plus the coin check, so an item already in the bag or not
        // used in the level is never bought.
        if (im.itemsUsedInLevel.Contains(idata.item) && im.GetItemNumInBag(idata.item) == 0
            && data.player.GetCoins() >= idata.item.coins)
        {
            data.AddCoins(-idata.item.coins);
            im.AddItemToBag(idata.item);
        }
    }
}
