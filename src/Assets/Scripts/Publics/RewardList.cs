/*
 * RewardItem is one day's card in the daily reward strip. Its Set methods pick the character
 * frame, the icon and the count text for a reward type, and SetClear marks the day as past, today
 * or future. RewardList builds the cards once from DailyRewardManager.rewards, 300 units apart,
 * and later calls only refresh their clear states. Both paths centre today's card and show a
 * 1-based day label. Release snaps to the nearest card, and Update scales cards near the centre
 * like LevelList does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RewardItem : MonoBehaviour
{
	public exSprite graphics;
	public exSprite icon;
	public exSpriteFont tCount;
	public GameObject fade;
	public GameObject clearObj;
	public exSpriteAnimation character;
	public int dayIndex;
	public ShipSkillType item;
	
	/// <summary>
	/// Character frame 1 marks coins; N0 adds group separators, so 12000 shows as x12,000 (culture
	/// formatting).
	/// </summary>
	public virtual void SetCoins(int _count)
	{
		var data = Database.Instance();
		fade.SetActive(true);
		character.SetFrame("EnemyCharacter",1);
		icon.gameObject.SetActive(true);
		icon.SetSprite(data.ui_Coins.atlas,data.ui_Coins.index);
		tCount.text = string.Format("x{0:N0}",_count);
	}
	
	public virtual void SetFish(int _count)
	{
		var data = Database.Instance();
		fade.SetActive(true);
		character.SetFrame("EnemyCharacter",0);
		icon.gameObject.SetActive(true);
		icon.SetSprite(data.ui_Fish.atlas,data.ui_Fish.index);
		tCount.text = string.Format("x{0}",_count);
	}
	
	public virtual void SetItem(ShipSkillType _item, Item _itemInfo, int _count)
	{
		this.item = _item;
		var data = Database.Instance();
		fade.SetActive(true);
		// If no item data is found, the card keeps its prefab sprite; the icon is hidden because
		// the item's own sprite is shown instead.
		var d = data.GetItemData(_itemInfo.itemID);
		if(!object.ReferenceEquals(d, null))
		{
			graphics.SetSprite(d.graphics.atlas,d.graphics.index);
		}
		icon.gameObject.SetActive(false);
		var name = Language.Get(_itemInfo.itemID,"Item");
		// The name comes before the count, e.g. a localized name followed by x3.
		tCount.text = string.Format("{0}x{1}",name,_count);
	}
	
	public virtual void SetStamina(int _count)
	{
		var data = Database.Instance();
		fade.SetActive(true);
		character.SetFrame("EnemyCharacter",2);
		icon.gameObject.SetActive(true);
		icon.SetSprite(data.ui_Stamina.atlas,data.ui_Stamina.index);
		tCount.text = string.Format("x{0}",_count);
	}
	
	public virtual void SetFood()
	{
		fade.SetActive(false);
	}
	
	/// <summary>
	/// 0 is a future day (half-transparent black), 1 is today (white), and 2 is a past day (clear
	/// marker shown, colour untouched).
	/// </summary>
	public virtual void SetClear(int _clear)
	{
		if(_clear == 0)
		{
			graphics.color = Color.white;
			graphics.color = new Color(0f,0f,0f,0.5f);
			clearObj.SetActive(false);
		}
		else if(_clear == 1)
		{
			graphics.color = Color.white;
			clearObj.SetActive(false);
		}
		else if(_clear == 2)
		{
			clearObj.SetActive(true);
		}
	}
	
	public virtual void Main(){}
}

[Serializable]
public class RewardList : ScrollingList
{
	public new List<RewardItem> items;
	public GameObject itemObj;
	public exSpriteFont tDay;
	
	public virtual void Start()
	{
		base.Start();
		releaseFunc = new CallableAction(EndScrolling);
	}
	
	public virtual void ShowItems(int _index)
	{
		var manager = DailyRewardManager.Instance();
		var i = 0;
		// Cards are built only while the list is empty; later calls index items by reward
		// position, so they rely on the same rewards array.
		if(items.Count == 0)
		{
			for (i = 0; i < manager.rewards.Length; i += 1) 
			{
				// A reward type not matched below leaves the card as the prefab made it.
				var _item = ((GameObject)UnityEngine.Object.Instantiate(itemObj,new Vector3(0,0,0),Quaternion.identity)).GetComponent(typeof(RewardItem)) as RewardItem;
				_item.transform.parent = target;
				_item.dayIndex = i;
				if(manager.rewards[i].rewardType == ERewardType.Coins)
				{
					_item.SetCoins(manager.rewards[i].amount);
				}
				else if(manager.rewards[i].rewardType == ERewardType.Fish)
				{
					_item.SetFish(manager.rewards[i].amount);
				}
				else if(manager.rewards[i].rewardType == ERewardType.Item)
				{
					_item.SetItem(manager.rewards[i].item, manager.rewards[i].itemInfo, manager.rewards[i].amount);
				}
				else if(manager.rewards[i].rewardType == ERewardType.Stamina)
				{
					_item.SetStamina(manager.rewards[i].amount);
				}
				var x = i * 300;
				var pos = _item.transform.localPosition;
				pos.x = x;
				pos.y = 0;
				pos.z = 0;
				_item.transform.localPosition = pos;
				
				// With _index 2, days 0 and 1 show as cleared, day 2 as today, and the rest as
				// future.
				if(i < _index)
				{
					_item.SetClear(2);
				}
				else if(i > _index)
				{
					_item.SetClear(0);
				}
				else if(i == _index)
				{
					_item.SetClear(1);
				}
				
				items.Add(_item);
			}
			
			UpdateSize((manager.rewards.Length - 1) * 300);
			var targetPos = target.localPosition;
			// Centres today's card: _index 3 moves target to x -900.
			targetPos.x = -_index * 300;
			target.localPosition = targetPos;
		}
		else
		{
			for (i = 0; i < manager.rewards.Length; i += 1) 
			{
				if(i < _index)
				{
					items[i].SetClear(2);
				}
				else if(i > _index)
				{
					items[i].SetClear(0);
				}
				else if(i == _index)
				{
					items[i].SetClear(1);
				}
			}
			
			var targetPos = target.localPosition;
			targetPos.x = -_index * 300;
			target.localPosition = targetPos;
		}
		
		// The tip shows the day 1-based, so _index 0 reads as day 1.
		tDay.text = string.Format(Language.Get("DailyRewardTip2","Tip"),_index + 1);
	}
	
	public virtual void EndScrolling()
	{
		var index = 0;
		for (var i = 0; i < items.Count; i += 1) 
		{
			if(Mathf.Abs(items[i].transform.position.x) < Mathf.Abs(items[index].transform.position.x))
			{
				index = i;
			}
		}
		iTween.MoveTo(target.gameObject,iTween.Hash("islocal",true,"x",-items[index].transform.localPosition.x,"time",0.1f,"easetype",iTween.EaseType.easeOutQuad));
		// The list position equals the day index because cards are added in reward order.
		tDay.text = string.Format(Language.Get("DailyRewardTip2","Tip"),index+1);
	}
	
	public virtual void Update()
	{
		base.Update();
		var i = 0;
		for (i = 0; i < items.Count; i += 1) 
		{
			// Same centre emphasis as LevelList: full 1.3x scale and z -1 at the centre, fading
			// out by 300 units away.
			var t = Mathf.InverseLerp(300,0,Mathf.Abs(items[i].transform.position.x));
			var s = Mathf.Lerp(1,1.3f,t);
			var scale = items[i].transform.localScale;
			scale.x = s;
			items[i].transform.localScale = scale;
			scale = items[i].transform.localScale;
			scale.y = items[i].transform.lossyScale.x;
			items[i].transform.localScale = scale;
			var z = Mathf.Lerp(0,-1,t);
			var pos = items[i].transform.localPosition;
			pos.z = z;
			items[i].transform.localPosition = pos;
		}
	}
	
	
}
