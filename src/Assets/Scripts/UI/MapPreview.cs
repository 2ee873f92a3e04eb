/*
 * Shows the name, coin and exp bonuses, and a preview sprite for the currently selected stage. It
 * refreshes on Start and on every language change, so the localized text is rebuilt.
 */
using System;
using UnityEngine;

[Serializable]
public class MapPreview : MonoBehaviour 
{
	public exSpriteFont tName;
	public exSpriteFont tCoins;
	public exSpriteFont tExp;
	public exSprite preview;
	
	virtual public void Start()
	{
		UpdatePreview();
	}
	
	virtual public void UpdatePreview()
	{
		Database data = Database.Instance();
		
		int curStageIndex = data.GetCurStageIndex();
		Level selectLevel = data.GetStage(curStageIndex);
		
		string title = string.Format("LV.{0}", selectLevel.requireLevel);

		float CoinsFactor = selectLevel.coinsFactor - 1;
		float ExpFactor = selectLevel.expFactor - 1;

		tCoins.text = string.Format(Language.Get("CoinsFactor", "Tip"), CoinsFactor.ToString("P0"));
		tExp.text = string.Format(Language.Get("ExpFactor", "Tip"), ExpFactor.ToString("P0"));
		
		tName.text = Language.Get(string.Format("Level{0}_Name", curStageIndex), "Level");
		
		//Preview
		int _cIndex = curStageIndex;
		// The stage index is clamped into the preview array, so indexes past its end reuse the
		// last sprite: index 7 with 5 previews shows entry 4.
		_cIndex = Mathf.Clamp(_cIndex, 0, EnemyManager.Instance().levelPreview.Length-1);
		var _preview = EnemyManager.Instance().levelPreview[_cIndex];

		preview.SetSprite(_preview.atlas, _preview.index, true);
	}
	
	virtual public void ChangedLanguage(LanguageCode _code)
	{
		UpdatePreview();
	}
}
