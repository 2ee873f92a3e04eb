/*
 * A level card in LevelList showing one level's name. Tapping a card that is not centred scrolls
 * the list to it. Tapping the centred card makes it the current stage, saves, and opens the ready
 * panel.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class LevelItem : MonoBehaviour
{
	public exSprite preview;
	public exSpriteFont tLevelName;
	public int levelIndex = 0;
	public CustomButton btn;	
	public LevelList list;
	
	public virtual void UpdateLevelInfo(int _levelIndex)
	{
		var _em = EnemyManager.Instance();
		levelIndex = _levelIndex;
		tLevelName.text = _em.levels[levelIndex].name;
	}
	
	public virtual void Start()
	{
		btn.releaseFunc = new CallableAction(Select);
	}
	
	public virtual void Select()
	{
		// curIndex holds a level index, not a list position, so it compares directly with
		// levelIndex.
		if(list.curIndex == levelIndex)
		{
			var menu = MenuSystem.Instance();
			Database.Instance().SetCurStage(levelIndex);
			Database.Instance().Save();
			menu.readyPanel.ShowMenu();
		}
		else
		{
			list.MoveToLevel(levelIndex);
		}
	}
	
	public virtual void Update(){}
	
	public virtual void Main(){}
}
