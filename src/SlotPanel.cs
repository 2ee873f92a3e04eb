/*
 * Presents a single reward (a cat, an item, coins, fish or a ship) by dropping its preview into
 * the panel, then revealing the effect, glow and buttons once the drop finishes. Each Show method
 * destroys the old preview, rebinds the back handler through SetBackBtnFunc, hides the buttons,
 * instantiates the preview 1000 units above centre and tweens it down in 0.3 s, then sets the
 * texts, shows the fade and plays the SlotPanel animation. The tween's oncomplete calls ShowCat
 * for cats or ShowItem for the rest, by name on this GameObject. In ten-draw mode, times counts
 * the remaining shows and the back button steps to the next result until the count runs out.
 * HideMenu then drops the slot machine, advances the tutorial and runs afterHideMenuFunc once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SlotPanel : BasePanel
{
	/// <summary>
	/// The one reward object on screen; each Show method destroys the previous one before creating
	/// the next, so previews do not pile up.
	/// </summary>
	private GameObject preview;
	
	public exSpriteFont tDescription;
	public exSpriteFont tName;
	
	/// <summary>
	/// Set to 0 by HideButtons and to 1 whenever buttons are shown.
	/// </summary>
	private int stage;
	
	public GameObject boom;
	
	public CustomButton shareBtn;
	public GameObject facebookIcon;
	public GameObject weChatIcon;
	
	public GameObject glow;
	
	public Animator anim;
	
	/// <summary>
	/// When true, SetBackBtnFunc decrements times on every Show call and leaves ten-draw mode when
	/// it reaches zero. With the default of 11, shows 1 to 10 chain the back button to the next
	/// result and show 11 closes the panel.
	/// </summary>
	public bool isTenGacha;
	public int times = 11;
	
	/// <summary>
	/// Callback the back button uses to present the next result in ten-draw mode; when null,
	/// catSlotMenu.GetCat is used instead.
	/// </summary>
	public Boo.Lang.ICallable showNewItemFunc;
	
	/// <summary>
	/// One-shot callback run at the end of HideMenu and then cleared, so it fires once per
	/// assignment.
	/// </summary>
	public Boo.Lang.ICallable afterHideMenuFunc;
	
	public override void Start ()
	{
		// In ten-draw mode the base Start is skipped; the share button is bound to the share panel
		// either way.
		if(!isTenGacha)
			base.Start ();
		shareBtn.releaseFunc =  new CallableAction(MenuSystem.Instance().sharePanel.ShowMenu);
	}
	
	public virtual void ShowFade()
	{
		// Any previous fade is hidden first so repeated Show calls do not stack fades. The new one
		// is reparented to the panel at local z 1, while the preview sits at z -5 and the effect
		// at -8.
		if(this.bgFade != null)
			this.bgFade.Hide();
		this.gameObject.SetActive(true);
		bgFade = cc.ShowFade(this.transform.position.z + 1);
		bgFade.transform.parent = this.transform;
		bgFade.transform.localPosition = new Vector3(0, 0, 1);
	}
	
	public virtual void HideFade()
	{
		if(this.bgFade != null)
			this.bgFade.Hide();
	}
	
	public virtual void ShowNewCat(WeaponType _weapon)
	{
		WeaponManager w = WeaponManager.Instance();
		
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		// The preview starts 1000 units above the centre at scale 1.5; the tween slides it to y 0
		// in 0.3 s with an overshooting ease and then calls ShowCat on this GameObject.
		preview = (GameObject)Instantiate(w.weapons[(int)_weapon].GetPreview(), transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowCat", "easetype", iTween.EaseType.easeOutBack));
		
		this.gameObject.SetActive(true);
		
		tDescription.text = Language.Get("GetCatTip", "Tip");
		tName.text = Language.Get(w.weapons[(int)_weapon].name + "_Name", "Cats");
		
		String _title = Language.Get("ShareNewCat_title", "Share");
		// The share description is the localized format filled with the cat's display name and the
		// app_url stored in PlayerPrefs; the timeline message receives the same two strings in the
		// opposite argument order.
		String _des = string.Format(Language.Get("ShareNewCat_description", "Share"), tName.text, PlayerPrefs.GetString("app_url"));
				
		MenuSystem.Instance().sharePanel.SetFriendsMessage(_title, _des);
		MenuSystem.Instance().sharePanel.SetTimelineMessage(_des, _title);
		
		ShowFade();
		// Restarts the SlotPanel state from its beginning on layer 0, even if it is already
		// playing.
		anim.Play("SlotPanel", 0, 0);
	}
	
	/// <summary>
	/// Matches the one-argument version, except that isOwn appends a second line to the name, and
	/// that line also flows into the share description built from tName.text.
	/// </summary>
	public virtual void ShowNewCat(WeaponType _weapon, bool isOwn)
	{
		WeaponManager w = WeaponManager.Instance();
		
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		preview = (GameObject)Instantiate(w.weapons[(int)_weapon].GetPreview(), transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowCat", "easetype", iTween.EaseType.easeOutBack));
		
		this.gameObject.SetActive(true);
		
		tDescription.text = Language.Get("GetCatTip", "Tip");
		tName.text = Language.Get(w.weapons[(int)_weapon].name + "_Name", "Cats");
		
		if(isOwn)
			tName.text = tName.text + "\n" + Language.Get("RedeemCatToFossil", "Tip");
		
		String _title = Language.Get("ShareNewCat_title", "Share");
		String _des = string.Format(Language.Get("ShareNewCat_description", "Share"), tName.text, PlayerPrefs.GetString("app_url"));
				
		MenuSystem.Instance().sharePanel.SetFriendsMessage(_title, _des);
		MenuSystem.Instance().sharePanel.SetTimelineMessage(_des, _title);
		
		ShowFade();
		anim.Play("SlotPanel", 0, 0);
	}
	
	/// <summary>
	/// Tween callback for cats. With a preview present, the boom effect spawns at local z -8, in
	/// front of the preview; the glow is then turned on and both share and back buttons are
	/// offered.
	/// </summary>
	public virtual void ShowCat()
	{
		if(preview != null)
		{
			am.PlaySound(am.explosion[0]);
			GameObject b = (GameObject)Instantiate(boom, preview.transform.position, Quaternion.identity);
			b.transform.parent = this.transform;
			b.transform.localPosition = new Vector3(0, 0, -8);
		}
		
		glow.SetActive(true);
		ShowAllButtons();
	}
	
	/// <summary>
	/// Tween callback for non-cat rewards: the same effect as ShowCat, but the glow is turned off
	/// and only the centred back button is offered.
	/// </summary>
	public virtual void ShowItem()
	{
		if(preview != null)
		{
			am.PlaySound(am.explosion[0]);
			GameObject b = (GameObject)Instantiate(boom, preview.transform.position, Quaternion.identity);
			b.transform.parent = this.transform;
			b.transform.localPosition = new Vector3(0, 0, -8);
		}
		
		am.PlaySound(am.explosion[0]);
		glow.SetActive(false);
		ShowOKButton();
	}
	
	/// <summary>
	/// Runs while the preview is still dropping, so neither button appears until the tween
	/// callback.
	/// </summary>
	public virtual void HideButtons ()
	{
		stage = 0;
		
		shareBtn.gameObject.SetActive(false);
		backBtn.gameObject.SetActive(false);
	}
	
	public virtual void ShowOKButton()
	{
		stage = 1;
		
		shareBtn.gameObject.SetActive(false);
		backBtn.gameObject.SetActive(true);
		
		// Centres the back button horizontally, keeping its y and z.
		backBtn.transform.localPosition = backBtn.transform.localPosition = new Vector3(0, backBtn.transform.localPosition.y, backBtn.transform.localPosition.z);
	}
	
	public virtual void ShowAllButtons()
	{
		// The share button's parent is activated first so activeInHierarchy below is not held
		// false by that parent. A missing app_url key yields the default "0". With the share
		// button active the two buttons sit at x -200 and 200; otherwise the back button is
		// centred at x 0.
		shareBtn.transform.parent.gameObject.SetActive(true);
		stage = 1;
		shareBtn.gameObject.SetActive(true);
		backBtn.gameObject.SetActive(true);
		
		String _url = PlayerPrefs.GetString("app_url", "0");
		if(_url == "0")
			shareBtn.gameObject.SetActive(false);
		else
			shareBtn.gameObject.SetActive(true);
		
		facebookIcon.SetActive(false);
		weChatIcon.SetActive(false);
		
		shareBtn.gameObject.SetActive(false);
		shareBtn.gameObject.SetActive(false);
		
		if(shareBtn.gameObject.activeInHierarchy)
		{
			shareBtn.transform.localPosition = shareBtn.transform.localPosition = new Vector3(-200, shareBtn.transform.localPosition.y, shareBtn.transform.localPosition.z);
			backBtn.transform.localPosition = backBtn.transform.localPosition = new Vector3(200, backBtn.transform.localPosition.y, backBtn.transform.localPosition.z);
		}
		else
		{
			backBtn.transform.localPosition = backBtn.transform.localPosition = new Vector3(0, backBtn.transform.localPosition.y, backBtn.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Closing order: remove the fade, drop the slot machine matching the current language (CN uses
	/// slotMachineChina), advance the tutorial if it is at the SlotCat stage, unregister the back
	/// handler and deactivate the panel. afterHideMenuFunc is cleared after its call so a later
	/// close does not rerun it.
	/// </summary>
	public override void HideMenu ()
	{
		HideFade();
		
		if(Language.CurrentLanguage() == LanguageCode.CN)
			MenuSystem.Instance().catSlotMenu.slotMachineChina.Drop();
		else
			MenuSystem.Instance().catSlotMenu.slotMachine.Drop();
		
		if(TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
			TutorialManager.Instance().curTutorial.NextStage();
		
		InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
		this.gameObject.SetActive(false);
		
		if (afterHideMenuFunc != null) {
			afterHideMenuFunc.Call(null);
			afterHideMenuFunc = null;
		}
	}
	
	/// <summary>
	/// Ship-skill rewards always show a count of 2. Unlike the other reward overloads, this one
	/// also registers HideMenu as a back function directly, on top of what SetBackBtnFunc
	/// registers.
	/// </summary>
	public virtual void ShowNewItem(ShipSkillType _shipSkill)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
		
		preview = (GameObject)Instantiate(Database.Instance().shipSkills[(int)_shipSkill].preview, transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		tName.text = string.Format("{0} x{1}", Language.Get(_shipSkill.ToString(), "Item"), 2);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	/// <summary>
	/// Shows a fixed count of 1; the overload below takes the count as _count instead.
	/// </summary>
	public virtual void ShowNewItem(ItemData _item)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		
		preview = (GameObject)Instantiate(_item.graphics.gameObject, transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		tName.text = string.Format("{0} x{1}", _item.name, 1);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	public virtual void ShowNewItem(ItemData _item, int _count)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		
		preview = (GameObject)Instantiate(_item.graphics.gameObject, transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		tName.text = string.Format("{0} x{1}", _item.name, _count);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	/// <summary>
	/// Coin and fish previews are scaled 4 rather than 1.5; the label is the localized COINS name
	/// followed by _num, so _num 500 gives "&lt;name&gt; x500".
	/// </summary>
	public virtual void ShowNewCoins(int _num)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		
		preview = (GameObject)Instantiate(Database.Instance().ui_Coins.gameObject, transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(4, 4, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		tName.text = string.Format("{0} x{1}", Language.Get("COINS", "Menu"), _num);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	/// <summary>
	/// Same flow as ShowNewCoins, using the fish preview and the localized fish label.
	/// </summary>
	public virtual void ShowNewFish(int _num)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		
		preview = (GameObject)Instantiate(Database.Instance().ui_Fish.gameObject, transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(4, 4, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		tName.text = string.Format("{0} x{1}", Language.Get("fish", "Menu"), _num);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	/// <summary>
	/// Ship previews are scaled 0.5. Indices 0 to 5 each pick a localized ship name with count 1;
	/// any other index still shows the preview but leaves tName with its previous text.
	/// </summary>
	public virtual void ShowNewShip(int _index)
	{
		if(preview != null)
			Destroy(preview.gameObject);
		
		SetBackBtnFunc();
		HideButtons();
		
		this.gameObject.SetActive(true);
		
		preview = (GameObject)Instantiate(Database.Instance().shipPreview[_index], transform.position, Quaternion.identity);
		preview.transform.parent = this.transform;
		preview.transform.localPosition = new Vector3(0, 1000, -5);
		preview.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		
		iTween.MoveTo(preview, iTween.Hash("islocal", true, "y", 0, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "ShowItem", "easetype", iTween.EaseType.easeOutBack));
		
		tDescription.text = Language.Get("GetItemTip", "Tip");
		
		if(_index == 0)
			tName.text = string.Format("{0} x{1}", Language.Get("Angry George", "Ships"), 1);
		else if(_index == 1)
			tName.text = string.Format("{0} x{1}", Language.Get("Pretty Gill", "Ships"), 1);
		else if(_index == 2)
			tName.text = string.Format("{0} x{1}", Language.Get("Master Roshi", "Ships"), 1);
		else if(_index == 3)
			tName.text = string.Format("{0} x{1}", Language.Get("Bino jr.", "Ships"), 1);
		else if(_index == 4)
			tName.text = string.Format("{0} x{1}", Language.Get("Ghost", "Ships"), 1);
		else if(_index == 5)
			tName.text = string.Format("{0} x{1}", Language.Get("Iron", "Ships"), 1);
		
		ShowFade();
		anim.Play("SlotPanel");
	}
	
	/// <summary>
	/// Rebinds both the on-screen back button and the input back handler before each result is
	/// shown, first removing the old releaseFunc from InputManager. Outside ten-draw mode both
	/// close the panel. In ten-draw mode each call uses up one of times: while some remain, the
	/// button shows the next result (showNewItemFunc, or catSlotMenu.GetCat when that is null) and
	/// the input handler is a no-op, so only the button advances. When times hits 0, both switch to
	/// HideMenu and ten-draw mode ends; times is not reset here.
	/// </summary>
	void SetBackBtnFunc()
	{
		if(this.backBtn != null)
		{
			if(isTenGacha)
			{
				times--;
				if(times == 0)
				{
					InputManager.Instance().RemoveBackFunction(backBtn.releaseFunc);
					backBtn.releaseFunc = new CallableAction(HideMenu);
					InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
					isTenGacha = false;
				}
				else
				{
					InputManager.Instance().RemoveBackFunction(backBtn.releaseFunc);
					if (showNewItemFunc != null) {
						backBtn.releaseFunc = showNewItemFunc;
					} else {
						backBtn.releaseFunc = new CallableAction(MenuSystem.Instance().catSlotMenu.GetCat);
					}
					InputManager.Instance().AddBackFunction(new CallableAction(EmptyBackFunc));
				}
			}
			else
			{
				InputManager.Instance().RemoveBackFunction(backBtn.releaseFunc);
				backBtn.releaseFunc =  new CallableAction(HideMenu);
				InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
			}
		}
	}
	
	/// <summary>
	/// Registered as the input back handler during ten-draw mode so the back key does nothing
	/// between results.
	/// </summary>
	void EmptyBackFunc()
	{
		
	}
}
