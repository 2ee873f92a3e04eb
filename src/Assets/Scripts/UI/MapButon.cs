/*
 * Drives one stage button on the stage map: OnEnable fills its labels from the stage record and
 * saved prefs, and a click selects the stage only when it is unlocked. A stage counts as unlocked
 * when its saved StageAvailable flag is 1 or the player level meets its required level. Otherwise
 * the unlock button is shown and wired to a purchase request. IsLevelUnlock toggles that button as
 * a side effect, so every unlock check also updates it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class MapButon : MonoBehaviour 
{
	public int stageIndex;
	public GameObject lockObj;
	private CustomButton btn;
	public MapPanel mapPanel;
	
	public exSpriteFont tRequireLevel;
	public exSpriteFont tName;
	public exSpriteFont tCoins;
	public exSpriteFont tExp;
	
	public GameObject selectObj;
	
	public exSpriteFont tMaxDistance;
	
	public GameObject sNew;
	
	public CustomButton unlockBtn;
	
	virtual public void Awake()
	{
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
	}
	
	virtual public void Start()
	{
		// btn is fetched in Awake, which Unity runs before Start, so it is set by the time it is
		// bound here.
		btn.releaseFunc = new CallableAction(Select);
	}
	
	virtual public void RequestUnlock()
	{
		ShopIAPItem shopIAPitem = new ShopIAPItem();
		
		Hash productIDIAP = new Hash();
		productIDIAP.Add("cm", "017");
		productIDIAP.Add("unicom", "140403031193");
		productIDIAP.Add("telcom", "136486");
		productIDIAP.Add("telcomAlter", "137385");
		
		// The product id table is sent as a JSON string nested inside the product info.
		string productIDIAPStr = UniParseJSON.JSONHelper.JsonEncode(productIDIAP);
		
		Hash productInfo = new Hash();
		productInfo.Add("type", "iapunlocklevel");
		productInfo.Add("level", this.stageIndex);
		productInfo.Add("productname", "解锁");
		productInfo.Add("price", "6");
		productInfo.Add("productid", productIDIAPStr);
		shopIAPitem.SetProduct(productInfo);
		
		shopIAPitem.RequestDeal();
	}
	
	virtual public void OnEnable()
	{
		Database data = Database.Instance();
		
		Level l = data.GetStage(stageIndex);
	
		if(IsLevelUnlock()){
			lockObj.SetActive(false);
		}else{
			lockObj.SetActive(true);
			string title = string.Format("{0}{1}", Language.Get("Level", "Menu"), l.requireLevel);
			tRequireLevel.text = string.Format(Language.Get("LockTip", "Tip"), title);
		}
		
		// The best distance for this stage defaults to 0 when never saved and is clamped to
		// 0..9999999 before the km suffix is added.
		float i = PlayerPrefs.GetFloat("LevelMaxDistance" + stageIndex, 0);
		i = Mathf.Clamp(i, 0, 9999999);
		
		tMaxDistance.text = string.Format("{0}{1}", i, "km");
		
		// Factors are multipliers, so subtracting 1 gives the bonus: a coinsFactor of 1.5 becomes
		// 0.5, which P0 shows as about 50%.
		float coinsFactor = l.coinsFactor - 1;
		float expFactor = l.expFactor - 1;
		
		tCoins.text = string.Format(Language.Get("CoinsFactor", "Tip"), coinsFactor.ToString("P0"));
		tExp.text = string.Format(Language.Get("ExpFactor", "Tip"), expFactor.ToString("P0"));
		
		tName.text = Language.Get(string.Format("Level{0}_Name", stageIndex), "Level");
		
		if(data.GetCurStageIndex() == stageIndex)
			selectObj.SetActive(true);
		else
			selectObj.SetActive(false);
		
		int _state = PlayerPrefs.GetInt("StageState" + stageIndex, 0);
		//current state   0 = normal, 1 new
		if(_state == 1)
			sNew.SetActive(true);
		else
			sNew.SetActive(false);
	}
	
	virtual public bool IsLevelUnlock()
	{
		Database data = Database.Instance();
		Level level = data.GetStage(stageIndex);
		// A saved flag of 1 unlocks the stage at any player level; a missing key reads as 0.
		int factor = PlayerPrefs.GetInt("StageAvailable" + stageIndex, 0);
		if(factor == 1){
			unlockBtn.gameObject.SetActive(false);
			return true;
		}else if(level.requireLevel <= Database.Instance().GetPlayerLevel()){
			unlockBtn.gameObject.SetActive(false);
			return true;
		}else{
			unlockBtn.gameObject.SetActive(true);
			unlockBtn.releaseFunc = new CallableAction(RequestUnlock);
			return false;
		}
	}
	
	virtual public void Select()
	{
		EnemyManager em = EnemyManager.Instance();
		AudioManager am = AudioManager.Instance();
		
		// An unlocked stage is stored as current, saved, and the map closes; a locked one plays
		// the error sound and punches the requirement label instead.
		if(IsLevelUnlock()){
			Database.Instance().SetCurStage(stageIndex);
			Database.Instance().Save();

			mapPanel.HideMenu();
		}else{
			am.PlaySound(am.errorClip);
			iTween.PunchScale(tRequireLevel.gameObject, new Vector3(1.1f, 1.1f, 1f), 1f);
		}
	}
}
