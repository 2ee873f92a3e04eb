/*
 * A ready panel whose play button goes straight to GoToGame without buying items. ShowMenu loads
 * the level for the saved stage index, with its mission, team and skill slot, then slides the
 * panel to local y -1500 and hides the cat select bar. HideMenu slides to y -300 and lets iTween
 * call Hide to deactivate the panel, and HideImmediately jumps to that same spot. GoToGame needs
 * enough cats for the current ship before it sets up the level and team and slides to play.
 */
using UnityEngine;

[System.Serializable]
public class ReadyPanelGlobal : ReadyPanel
{
	public override void Start ()
	{
		base.Start ();		
		
		float z = -0.01f;
		Vector3 v = missionBoard.transform.localPosition;
		missionBoard.transform.localPosition = new Vector3( v.x , v.y, z );
		
		playBtn.releaseFunc = new CallableAction(GoToGame);
		
		// Nothing runs after the cat select bar hides on this panel.
		catSelectBar.afterHideFunc = delegate
		{
		};
	}
	
	public override void ShowMenu ()
	{
        base.ShowMenu ();
		
		EnemyManager em = EnemyManager.Instance();
		Database data = Database.Instance();
		WeaponManager wm = WeaponManager.Instance();
		GameManager gm = GameManager.Instance();
		
		gameObject.SetActive(true);

		ShowReadyPanel();
		// The level comes from the saved stage index, and LoadMission runs before
		// UpdateMissionText reads the current mission.
		curLevel = em.levels[Database.Instance().GetCurStageIndex()];
		MissionManager.Instance().LoadMission(curLevel);
		gm.SetupLevel( curLevel );
		
		catTeamBar.SetLock( false );
		catTeamBar.UpdateTeam( Database.Instance().GetCurTeam() );		
		skillSlot.UpdateSlot();
		
		if( TutorialManager.Instance().InTutorial(TutorialStage.UnlockEndless) )
			TutorialManager.Instance().curTutorial.NextStage();
		
		InputManager.Instance().AddBackFunction( new CallableAction(HideMenu) );
		
		UpdateMissionText();
		
		// Only the local z of the mission board changes, matching Start.
		float z = -0.01f;
		Vector3 v = missionBoard.transform.localPosition;
		missionBoard.transform.localPosition = new Vector3( v.x , v.y, z );
		
		if( data.GetPlayerLevel() < 3 )
			subshipIcon.gameObject.SetActive(false);
		else
			subshipIcon.gameObject.SetActive(false);
		
		catSelectBar.gameObject.SetActive(false);
	}
	
	private void ShowReadyPanel()
	{
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"y",-1500,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		if(bgFade!=null) bgFade.Hide();
		// Any earlier fade is hidden first, so a single fade stays at the panel's z plus 5.
		bgFade = cc.ShowFade( transform.position.z + 5 );
		am.PlaySound( am.menuPull );
	}
	
	public override void UpdateMissionText()
	{
		base.UpdateMissionText();
		
		textMission.text = MissionManager.Instance().GetCurMissionDescription();
		textReward.text = string.Format("+{0} {1}", MissionManager.Instance().GetCurMission().exp, Language.Get("EXP","Menu"));
		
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
		// When the slide to y -300 ends, iTween calls Hide, which deactivates the panel.
		iTween.MoveTo(gameObject, iTween.Hash("islocal",true,"y",-300,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad, "oncompletetarget", gameObject, "oncomplete", "Hide"));
		
		am.PlaySound( am.menuPush );
		
		if(bgFade!=null) bgFade.Hide();
		InputManager.Instance().RemoveBackFunction( new CallableAction(HideMenu) );
		
		catSelectBar.gameObject.SetActive(false);
	}
	
	public override void Hide()
	{
		base.Hide ();
		gameObject.SetActive(false);
	}
	
	public override void HideImmediately()
	{
		base.HideImmediately();
		// Matches the end position of HideMenu, so the next ShowMenu slides in from the same
		// place.
		int hidePos = -300;
		transform.localPosition = new Vector3(transform.localPosition.x, hidePos, transform.localPosition.z);		
		if(bgFade!=null) bgFade.Hide();
		gameObject.SetActive(false);
		
		InputManager.Instance().RemoveBackFunction( new CallableAction(HideMenu) );
	}
	
	protected override void GoToGame ()
	{
		base.GoToGame ();
		AudioManager am = AudioManager.Instance();
		WeaponManager wm = WeaponManager.Instance();
		MessageManager mm = MessageManager.Instance();
		Database d = Database.Instance();
		// Refused when the owned cats are fewer than the cats value of the current ship; the
		// message offers the slot screen of the cats menu.
		if(wm.GetCatCount() < d.GetCurShip().cats)
		{
			am.PlaySound( am.errorClip );
			mm.AddMessage(Language.Get("Message","Menu"), Language.Get("NotEnoughCat","Tip"), new CallableAction(MenuSystem.Instance().catsMenu.SlideToSlotMenu));
			mm.SetYNDisplay( Language.Get("GotoSlot","Menu"), Language.Get("I SEE","Menu") );
			return;
		}
		
		// curLevel is read again from the stage index, so the level set up matches the current
		// stage even if it changed after ShowMenu.
		curLevel = EnemyManager.Instance().levels[Database.Instance().GetCurStageIndex()];
		
		EnemyManager em = EnemyManager.Instance();
		em.SetupCurLevel( curLevel );
		
		GameManager.Instance().SetupTeam( catTeamBar.catTeam );
		GameManager.Instance().SlideToPlay();
	}
}
