/*
 * Runs the result screen after a daily level. ShowResult records the player's fish and coins,
 * waits for the mission board to finish counting, and saves scores. It then animates both labels
 * from the recorded totals up to the new ones through AddFish and AddCoins. totalFish and
 * totalCoins hold the values currently on screen, and ShowResult and both counting coroutines
 * share them. OK and back both slide to the base, and the buy button runs the level panel's reward
 * purchase.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DailyLevelResultMenu : MonoBehaviour
{
	public exSpriteFont tFish;
	public exSpriteFont tCoins;
	public CustomButton bOK;
	public CustomButton bBuy;
	public MissionBoard missionBoard;
	public exSpriteFont tRemains;
	
	private int totalFish;
	private int totalCoins;
	private GameObject rewardPreview;
	public GameObject buttons;
	
	public virtual void Start()
	{
		bOK.releaseFunc = new CallableAction(GameManager.Instance().SlideToGotobase);
		bBuy.releaseFunc = new CallableAction(MenuSystem.Instance().levelPanel.PurchaseReward);
	}
	
    public virtual void Update()
    {
	    MenuSystem ms = MenuSystem.Instance();
	    // Refreshed every frame, so the remains label follows the level panel without any other
	    // caller updating it.
	    tRemains.text = ms.levelPanel.GetRemainsText();      
	}
	
	public virtual IEnumerator ShowResult()
	{

		ScoreManager sm = ScoreManager.Instance();
		// Back input is cleared for the whole count and added again only at the end, so the player
		// cannot leave before the fish total finishes animating.
		InputManager.Instance().ClearBackFunction();
		
		// Destroys the preview from an earlier showing so repeated calls keep at most one copy on
		// the buy button.
		if(rewardPreview!=null)
			Destroy(rewardPreview);
		// The buttons start below the view and slide to local y 0 once the fish count is done.
		int hidePos = -400;
		buttons.transform.position = new Vector3( buttons.transform.position.x, hidePos, buttons.transform.position.z );
		GameObject rewardObj = MenuSystem.Instance().levelPanel.GetRewardPreview();
		if(rewardObj!=null)
		{
			rewardPreview = (GameObject)Instantiate(rewardObj);
			rewardPreview.transform.parent = bBuy.transform;
			rewardPreview.transform.localPosition = new Vector3(-200, 16, -5);
			
			// X is set to 1.6 and then copied into y, so the preview ends up at 1.6 on both axes
			// with z unchanged.
			float scaleFactor = 1.6f;
			rewardPreview.transform.localScale = new Vector3(scaleFactor, rewardPreview.transform.localScale.y, rewardPreview.transform.localScale.z);
			scaleFactor = rewardPreview.transform.localScale.x;
			rewardPreview.transform.localScale = new Vector3( rewardPreview.transform.localScale.x, scaleFactor, rewardPreview.transform.localScale.z );
		}
		

		gameObject.SetActive(true);
		
		Database data = Database.Instance();
		// Recorded before the mission board counts, so the later difference is whatever changed in
		// between.
		totalFish = data.player.GetFish();
		totalCoins = data.player.GetCoins();
		
		tCoins.text = data.player.GetCoins().ToString( "n0" );
		tFish.text = data.player.GetFish().ToString();
			
		missionBoard.UpdateMissionText();
		StartCoroutine( missionBoard.CountResult() );
		while(!missionBoard.finished)
			yield return null;
		
		sm.Save();
		// Example: 1200 coins before and 1350 now give coinsAdd 150, and the label counts from
		// 1200 up to 1350.
		int fishAdd = data.player.GetFish() - totalFish;
		int coinsAdd = data.player.GetCoins() - totalCoins;
		
		// Fish is awaited but coins is not, so the coin count and the button slide run at the same
		// time.
		yield return StartCoroutine( AddFish(fishAdd) );
		StartCoroutine( AddCoins(coinsAdd) );
		
		iTween.MoveTo(buttons,iTween.Hash("y",0,"islocal",true,"time",0.5f));
		
		if( Stats.Analytics.ShowAds(Stats.ECBLocation.Menu_ResultTime) )
		{
		}
		
	    InputManager.Instance().AddBackFunction( new CallableAction(GameManager.Instance().SlideToGotobase) );
	}
	
	public virtual IEnumerator AddFish(int _fish)
	{	    
		if(_fish==0)
			yield break;
		
		float lerpValue = 0;
		AudioManager am = null;
		while(lerpValue<1)
		{
			lerpValue += TimerController.deltaTime;
			// Grows with the summed TimerController.deltaTime. With totalFish 100, _fish 50 and
			// lerpValue 0.5 it shows 125, and the cast truncates. The loop always runs at least
			// once, so am is set before rankUp plays.
			int tmpFish = (int)(totalFish + _fish * lerpValue);
			tFish.text = tmpFish.ToString();
			am = AudioManager.Instance();
			am.PlaySound( am.dong );
			yield return new WaitForEndOfFrame();
		}
		// lerpValue usually passes 1 on the last step, so the exact final total is written after
		// the loop.
		totalFish += _fish;
		tFish.text = totalFish.ToString();		
		am.PlaySFX( am.rankUp );
		iTween.ScaleFrom(tFish.gameObject,iTween.Hash("x",2,"y",2,"time",0.3f,"easeType",iTween.EaseType.easeOutBack));		
	}
	
	public virtual IEnumerator AddCoins(int _coins)
	{	    
		if(_coins==0)
			yield break;
	
		float lerpValue = 0;
		AudioManager am = AudioManager.Instance();
		while(lerpValue<1)
		{
			lerpValue += TimerController.deltaTime;
			int tmpCoins = (int)(totalCoins + _coins * lerpValue);
			tCoins.text = tmpCoins.ToString();
			am.PlaySound( am.dong );
			yield return new WaitForEndOfFrame();
		}
		totalCoins += _coins;
		tCoins.text = totalCoins.ToString();		
		am.PlaySFX( am.rankUp );
		iTween.ScaleFrom(tCoins.gameObject,iTween.Hash("x",2,"y",2,"time",0.3f,"easeType",iTween.EaseType.easeOutBack));		
	}
}
