/*
 * A horizontal carousel holding one card for each DailyLevel entry in EnemyManager.levels.
 * ShowItems rebuilds the cards 500 units apart and centres the card for the database's current
 * stage. Releasing a scroll snaps to the card nearest world x 0. Update enlarges and pulls forward
 * the cards near the centre. curIndex stores a level index, and GetIndex maps it back to a list
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelList : ScrollingList
{
	public new List<LevelItem> items;
	public GameObject itemObj;
	public int curIndex;
	public virtual void Start()
	{
		base.Start();
		releaseFunc = new CallableAction(EndScrolling);
		ShowItems();
	}
	
	/// <summary>
	/// Linear search; an unknown level index falls back to position 0, the first card.
	/// </summary>
	public virtual int GetIndex(int _levelIndex)
	{
		int i = 0;
		for (i = 0; i < items.Count; i += 1) 
		{
			if(items[i].levelIndex == _levelIndex)
			{
				return i;
			}
		}
		
		return 0;
	}
	
	public virtual void MoveToLevel(int _levelIndex)
	{
		curIndex = _levelIndex;
		// Moving target to the negative of a card's local x brings that card to target's origin,
		// easing over 0.1 s.
		iTween.MoveTo(target.gameObject,
									iTween.Hash("islocal",true,
															"x",-items[GetIndex(_levelIndex)].transform.localPosition.x,
															"time",0.1f,
															"easetype",iTween.EaseType.easeOutQuad));
	}
	
	public virtual void ShowItems()
	{
		int i = 0;
		// Old cards are destroyed first so that repeat calls do not stack duplicates.
		if(!object.ReferenceEquals(items, null))
		{
			for (i = 0; i < items.Count; i += 1) 
			{
				UnityEngine.Object.Destroy(items[i].gameObject);
			}
		}
		items = new List<LevelItem>();
		var _em = EnemyManager.Instance();
		i = 0;
		for (i = 0; i < _em.levels.Length; i += 1) 
		{
			var d = _em.levels[i];
			if(d.mode == GameMode.DailyLevel)
			{						
				var _item = ((GameObject)UnityEngine.Object.Instantiate(itemObj)).GetComponent(typeof(LevelItem)) as LevelItem;
				_item.UpdateLevelInfo(i);
				_item.transform.parent = target;
				// Spacing uses items.Count rather than i, so skipped non-daily levels leave no
				// gaps; the third daily card sits at x 1000.
				var x = 500 * items.Count;
				var pos = _item.transform.localPosition;
				pos.x = x;
				pos.y = 0;
				pos.z = 0;
				_item.transform.localPosition = pos;
				_item.list = this;
				items.Add(_item);
			}
		}
		
		i = 0;
		for (i = 0; i < items.Count; i += 1) 
		{
			var d = items[i];
			// If the current stage is not a daily level, neither target nor curIndex changes.
			if(Database.Instance().GetCurStageIndex() == d.levelIndex)
			{
				var targetPos = target.transform.localPosition;
				targetPos.x = -d.transform.localPosition.x;
				target.transform.localPosition = targetPos;
				curIndex = Database.Instance().GetCurStageIndex();
			}
		}
		
		// The scroll extent is the last card's x; with one card it is 0.
		UpdateSize((items.Count - 1) * 500);
	}
	
	public virtual void EndScrolling()
	{
		var index = 0;
		for (var i = 0; i < items.Count; i += 1) 
		{
			// Distance is measured in world x, so the centre is taken as world x 0; on a tie the
			// earlier card wins.
			if(Mathf.Abs(items[i].transform.position.x) < Mathf.Abs(items[index].transform.position.x))
			{
				index = i;
			}
		}
		MoveToLevel(items[index].levelIndex);
	}
	
	public virtual void Update()
	{
		base.Update();
		int i = 0;
		for (i = 0; i < items.Count; i += 1) 
		{
			// t is 1 at the centre and 0 at 300 or more away; at 150 away, scale is 1.15 and z is
			// -0.5.
			var t = Mathf.InverseLerp(300,0,Mathf.Abs(items[i].transform.position.x));
			var s = Mathf.Lerp(1,1.3f,t);
			var scale = items[i].transform.localScale;
			scale.x = s;
			items[i].transform.localScale = scale;
			scale = items[i].transform.localScale;
			// Local y takes the world-space x scale that results from the x just set.
			scale.y = items[i].transform.lossyScale.x;
			items[i].transform.localScale = scale;
			var z = Mathf.Lerp(0,-1,t);
			var pos = items[i].transform.localPosition;
			pos.z = z;
			items[i].transform.localPosition = pos;
		}
	}
}
