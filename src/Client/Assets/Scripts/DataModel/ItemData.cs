/*
 * LoadConfigData takes the first config record whose itemID equals id and leaves item unchanged
 * when none matches.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemData{
	public string name;
	public string id;
	public Item item;
	
	public exSprite graphics;
	
	public GameObject skillObj;
	public GameObject preview;
	
	public virtual void LoadConfigData(ItemConfig _cfg){
		int i;
		i = default(int);
		i = 0; while (i < _cfg.configData.Length){
			if (_cfg.configData[i].itemID == id){
				item = _cfg.configData[i];
				break;
			}
			i += 1;
		}
	}
}
