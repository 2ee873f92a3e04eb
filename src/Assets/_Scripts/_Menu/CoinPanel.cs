/*
 * Shows the three coin packs stored at shopPacks indices 4 to 6. ShowMenu hides the super pack
 * button, binds each of the first three shopItemBtns to its pack's Buy, and then calls RefreshMenu
 * to fill the labels. BuySuperCoinsPack works apart from the pack list: it builds a product table
 * by hand and starts a deal with it.
 */
using System;
using Boo.Lang;
using UniParseJSON;
using UnityEngine;
using Object = UnityEngine.Object;
using Hashtable = System.Collections.Hashtable;
[Serializable]
public class CoinPanel : ShopPackPanel
{
	public CustomButton[] shopItemBtns;
	public exSprite[] iconPay;
	public exSpriteFont[] textPay;
	public exSprite[] iconGet;
	public exSpriteFont[] textGet;
	public CustomButton superPackBtn;
	
	public override void ShowMenu ()
	{
		base.ShowMenu();
		superPackBtn.gameObject.SetActive(false);
		int i = 0;
		ShopPack shopPack = null;
		for (i = 0; i < 3; i++)
		{
			// Offset 4 maps button i to pack i+4, so i=0..2 reads packs 4, 5 and 6, and shopPacks
			// needs at least seven entries.
			shopPack = ShopManager.Instance().shopPacks[i + 4];
			shopItemBtns[i].releaseFunc = new CallableAction(shopPack.Buy);
		}
		RefreshMenu();
	}
	
	public virtual void BuySuperCoinsPack ()
	{
		ShopIAPItem sipaItem = new ShopIAPItem();
		// The per-carrier codes are JSON-encoded into one string, and that string becomes the
		// productid field of the second table.
		Hash hash = new Hash();
		hash.Add("cm", "012");
		hash.Add("unicom", "140403031188");
		hash.Add("telcom", "136481");
		hash.Add("telcomAlter", "137380");
		string productString = JSONHelper.JsonEncode(hash);
		Hash hash2 = new Hash();
		hash2.Add("type", "iapsuperpackcoins");
		hash2.Add("coins", 100000);
		hash2.Add("productname", "超值金币包");
		hash2.Add("price", "10");
		hash2.Add("productid", productString);
		sipaItem.SetProduct(hash2);
		sipaItem.RequestDeal();
	}
	
	public virtual void RefreshMenu ()
	{
		int i = 0;
		for (i = 0; i < 3; i++)
		{
			// Uses the same i+4 offset as ShowMenu, so each label row matches the button bound to
			// that pack.
			ShopPack shopPack = ShopManager.Instance().shopPacks[i + 4];
			int _selectedObj = 0;
			textPay[i].transform.localPosition = new Vector3(_selectedObj, textPay[i].transform.localPosition.y, textPay[i].transform.localPosition.z);
			textGet[i].text = shopPack.coins.ToString();
			textPay[i].text = shopPack.payFish.ToString();
		}
	}
}
