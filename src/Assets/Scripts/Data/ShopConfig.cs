/*
 * Shop entry pairing a product string with its detail, optionally copied from a ShopPack.
 */
using System;

[Serializable]
public class ShopConfigData
{
	public string product;
	public ShopIAPItem detail;
	
	public ShopConfigData()
	{
		
	}
	
	public ShopConfigData(ShopPack _shopPack)
	{
		product = _shopPack.product;
		detail = _shopPack.detail;
	}
}
