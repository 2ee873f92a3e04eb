// Game class missing from the files (ShopConfig): the shop packs' config (ShopConfigData per product), versioned, saved through XmlSaver.
using System;

[Serializable]
public class ShopConfig
{
	public float version;
	public ShopConfigData[] configData;

	public virtual ShopConfigData GetShopConfigData(string _product)
	{
		for (int i = 0; i < configData.Length; i++)
		{
			if (configData[i].product == _product)
				return configData[i];
		}
		return null;
	}
}
