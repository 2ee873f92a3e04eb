/*
 * Fills a ship's detail view from a ShipData and a pending level-up count: the HP bar with the HP
 * gained, the capacity number, the localized name, stars by ship id and a level label. A null
 * ShipData leaves every field as it was.
 */
using System;
using UnityEngine;
[Serializable]
public class ShipDetailPanel : MonoBehaviour
{
	public PropertyBlock pointHP;
	public PropertyBlock pointDamage;
	public PropertyBlock pointSlot;
	public UICount levelStar;
	public exSpriteFont textName;
	public exSpriteFont textLevel;
	
	public virtual void UpdateDetail (ShipData _shipData, int _levelUp)
	{
		Database data = Database.Instance();
		bool isUpgradeObj = false;
		// Any nonzero _levelUp, negative included, marks the HP row as an upgrade preview.
		if (_levelUp != 0)
		{
			isUpgradeObj = true;
		}
		if (_shipData != null)
		{
			// The gained HP is per-level HP times _levelUp; for example, levelHP 50 with _levelUp
			// 2 adds 100.
			pointHP.SetValueField(Language.Get("HP", "Ships"), _shipData.GetHP(), _shipData.GetLevelupShip().levelHP * _levelUp, _shipData.GetHPByLevel(_shipData.GetMaxLevel()), data.GetMaxShipHP(), isUpgradeObj);
			pointSlot.SetNumField(Language.Get("CAPACITY", "Ships"), _shipData.GetCapacity());
			textName.text = Language.Get(_shipData.name, "Ships");
			// Ids outside 100000 to 100005 leave the star display unchanged.
			switch (_shipData.id)
			{
			case 100000:
			case 100001:
				levelStar.ShowGameObejct(1);
				break;
			case 100002:
			case 100003:
				levelStar.ShowGameObejct(2);
				break;
			case 100004:
			case 100005:
				levelStar.ShowGameObejct(3);
				break;
			}
			if (_shipData.itemState == ItemState.Bought)
			{
				textLevel.gameObject.SetActive(true);
				if (_shipData.GetLevel() + _levelUp >= _shipData.GetMaxLevel())
				{
					textLevel.text = "LV.MAX";
				}
				else
				{
					// The label is one more than current level plus pending levels; for example,
					// level 2 with 1 pending shows LV.4.
					textLevel.text = string.Format("LV.{0}", (_shipData.GetLevel() + _levelUp + 1));
				}
			}
			else if (_shipData.itemState == ItemState.OnSale)
			{
				textLevel.gameObject.SetActive(false);
			}
			else if (_shipData.itemState == ItemState.Locked)
			{
				textLevel.gameObject.SetActive(false);
			}
		}
	}
}
