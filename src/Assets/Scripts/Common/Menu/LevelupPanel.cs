/*
 * Shows the level-up reward popup that ResultMenu opens while it counts experience. ShowBonus
 * fills the level, fish, coin and stamina texts from the database's bonus for that level, lists
 * ships unlocked at exactly that level, and restarts the LevelUp animation. HideMenu closes it.
 * The result menu's counting coroutine waits until this panel's object is no longer active in the
 * hierarchy and then carries on.
 */
using UnityEngine;

[System.Serializable]
public class LevelupPanel : BasePanel
{
	public exSpriteFont textFish;
	public exSpriteFont textCoins;
	public exSpriteFont textStamina;
	public exSpriteFont textLevel;
	public ResultMenu resultMenu;
	public CustomButton shareBtn;
	public exSpriteFont textMsg;
	public GameObject  facebookIcon;
	public GameObject  weChatIcon;
	public Animator anim;
	
	public override void Start()
	{
		base.Start();
		shareBtn.releaseFunc = new CallableAction(MenuSystem.Instance().sharePanel.ShowMenu);	
	}
	
	public virtual void ShowBonus(int _level)
	{
		this.gameObject.SetActive(true);
		var app_url = PlayerPrefs.GetString("app_url", "0");
		if(app_url == "0")
			shareBtn.gameObject.SetActive(false);
		else 
			shareBtn.gameObject.SetActive(true);
		
		facebookIcon.SetActive(false);
		weChatIcon.SetActive(false);
		
		shareBtn.gameObject.SetActive(false);
		shareBtn.gameObject.SetActive(false);
		
		textMsg.text = string.Empty;
		
		if(bgFade != null)
			bgFade.Hide();
		// Any earlier fade is hidden first, so several level-ups in one count don't stack fades.
		// The new fade is placed at the panel's z plus 5.
		bgFade = cc.ShowFade(this.transform.position.z + 5);
		
		am.PlaySound(am.menuPull);
		InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
		
		var levelBonus = Database.Instance().GetLevelBonus(_level);
		
		textLevel.text = string.Format("LV.{0}", _level);
		textFish.text = string.Format("+{0}", levelBonus.fish);
		textCoins.text = string.Format("+{0:n0}", levelBonus.coins);
		
		textStamina.text = string.Format("MAX", levelBonus.stamina);
		
		var title = Language.Get("ShareLevelup_title", "Share");
		
		var msg = string.Format(Language.Get("ShareLevelup_description", "Share"), 
								_level, PlayerPrefs.GetString("app_url"));	
		
		CheckUnlock(_level);
		// With the share button hidden, the back button is centred at x 0. Otherwise it moves to x
		// 213 to sit beside the share button.
		if(!shareBtn.gameObject.activeInHierarchy)
			backBtn.transform.localPosition = backBtn.transform.localPosition.SetX(0f);
		else
			backBtn.transform.localPosition = backBtn.transform.localPosition.SetX(213);

		
		// Layer 0 and normalized time 0 restart the clip from its first frame, even if it already
		// played for an earlier level.
		anim.Play("LevelUp", 0, 0);
	}
	
	public override void HideMenu()
	{
		// The result menu gets a ContinueCounting call only while it is on screen.
		if(resultMenu.gameObject.activeInHierarchy)
			resultMenu.ContinueCounting();
		
		base.HideMenu();
	}
	
	public virtual void CheckUnlock(int _level)
	{
		string str = string.Empty;
		
		Database data = Database.Instance();
		EnemyManager em = EnemyManager.Instance();
		// A ship is listed and flagged newGet only when its requireLevel equals this exact level.
		// Each match adds one localized line, so two ships that both require level 5 give two
		// lines.
		for(int i = 0; i < data.ships.Length; i++)
		{
			if(data.ships[i].requireLevel == _level)
			{
				str += string.Format(Language.Get("unlock_ship", "Menu") + "\n", 
					Language.Get(data.ships[i].name, "Ships"));
				data.ships[i].newGet = true;
			}
		}

		textMsg.text = str;
	}
}
