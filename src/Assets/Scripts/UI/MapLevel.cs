/*
 * Shows one stage marker tinted white when the player level reaches the stage's required level,
 * and gray with a lock otherwise. IsLevelUnlock also caches the stage record and refreshes the
 * level and coin labels.
 */
using System;
using UnityEngine;

[Serializable]
public class MapLevel : MonoBehaviour 
{
	public int stageIndex;
	public GameObject lockObj;
	
	public Level levelInfo;
	
	private MissionManager mm;
	
	public exSprite graphics;
	
	public exSpriteFont tLevel;
	public exSpriteFont tCoinsFactor;
	
	virtual public void Awake()
	{
		mm = MissionManager.Instance();
	}
	
	virtual public void OnEnable()
	{		
		if(IsLevelUnlock()){
			graphics.color = Color.white;
			lockObj.SetActive(false);
		}else{
			graphics.color = Color.gray;
			lockObj.SetActive(true);
		}
	}
	
	virtual public bool IsLevelUnlock()
	{
		Database data = Database.Instance();
		levelInfo = data.GetStage(stageIndex);
		string title = string.Format("LV.{0}", levelInfo.requireLevel);
		tLevel.text = string.Format(Language.Get("LockTip", "Tip"), title);
		tCoinsFactor.text = string.Format("x{0}", levelInfo.coinsFactor);
		
		int playerLevel = Database.Instance().GetPlayerLevel();
		// Equal levels count as unlocked: requireLevel 5 with player level 5 returns true.
		return !(levelInfo.requireLevel > playerLevel);
	}
	
	
	virtual public int GetStageIndex()
	{
		return stageIndex;
	}
}
