/*
 * One entry in the cats menu grid shows a cat as owned or still locked. Locked cats appear
 * darkened, with a fossil progress count, and a redeem marker once enough fossils are held.
 * OnEnable sets the look, and Update keeps the mood face, fossil count and redeem marker current
 * every frame. A tap selects the cat in catMenuSlotList and opens the detail menu, choosing
 * between the redeem button and the slot button. RedeemCat asks for confirmation, then unlocks the
 * cat, spends its fossils and switches the card to its owned look.
 */
using UnityEngine;

public class CatUpgradeSlot : MonoBehaviour {

	public WeaponType weapon;
	public exSprite graphic;
	public CustomButton btn;
	
	private WeaponManager wm;
	private Database data;
	
	public GameObject textNew;
	public exSpriteAnimation face;
	public exSpriteFont unknown;
	public CatMenuSlotList catMenuSlotList;
	public SelectUI selectUI;
	public int catIndex;
	
	public GameObject redeemObj;
	
	public virtual void Awake () {
		wm = WeaponManager.Instance();
		data = Database.Instance();
	}
	
	public virtual void OnEnable () {
		graphic.SetSprite(wm.weapons[(int)weapon].GetAvatar().atlas, wm.weapons[(int)weapon].GetAvatar().index, true);
		
		if (wm.weapons[(int)weapon].itemState != ItemState.Bought)
		{
			// Locked cats become a black silhouette at 40% alpha. Color.black is set first, so
			// only the alpha is changed afterwards.
			graphic.color = Color.black;
			float newAlpha = 0.4f;
			Color origColor = graphic.color;
			origColor.a = newAlpha;
			graphic.color = origColor;

			unknown.gameObject.SetActive(true);
			face.gameObject.SetActive(false);
			
			HideNew();
		}
		else
		{
			graphic.color = Color.white;
			unknown.gameObject.SetActive(false);
			if (WeaponManager.Instance().catsMoodOn)
			{
				face.gameObject.SetActive(true);
				face.SetFrame("CatFace", WeaponManager.Instance().weapons[(int)weapon].mood);
			}
			else
				face.gameObject.SetActive(false);
			// A newGet value of exactly 1 marks a recently obtained cat, which shows the "new"
			// label.
			if (wm.weapons[(int)weapon].newGet == 1)
				ShowNew();
			else
				HideNew();
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		btn.releaseFunc = new CallableAction(ShowUpgrade);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if (WeaponManager.Instance().catsMoodOn && wm.weapons[(int)weapon].itemState == ItemState.Bought)
		{
			face.gameObject.SetActive(true);
			face.SetFrame("CatFace", WeaponManager.Instance().weapons[(int)weapon].mood);
		}
		else
			face.gameObject.SetActive(false);
		
		if (wm.weapons[(int)weapon].itemState != ItemState.Bought)
		{
			// Shows held and required fossils, for example "3/10".
			unknown.text = string.Empty + ItemManager.Instance().GetFossilNumFromCatType(weapon) + "/" + ItemManager.Instance().GetFossilRedeemNumFromCatType(weapon);
		
			// Once shown, the redeem marker stays on while the cat is locked. It is turned off
			// only after the cat is bought.
			if (ItemManager.Instance().GetFossilNumFromCatType(weapon) >= ItemManager.Instance().GetFossilRedeemNumFromCatType(weapon))
			{
				redeemObj.SetActive(true);
			}
		}
		else
			redeemObj.SetActive(false);
		
	}
	
	public virtual bool HasBought () {
		return wm.weapons[(int)weapon].itemState == ItemState.Bought;
	}
	
	public virtual void ShowUpgrade () {
		if (catMenuSlotList != null)
		{
			// Taps are ignored while the list is still settling after a release or has been
			// dragged, so a scroll does not open a cat.
			if (catMenuSlotList.isReleased && !catMenuSlotList.moveDone)
				return;
			if (catMenuSlotList.IsMoved())
				return;
			
		}
		
		catMenuSlotList.selectedCat = weapon;
		
		// The selection change is delivered by name through SendMessage, so the method name
		// "ChangeSelectCat" must exist on that object.
		catMenuSlotList.SendMessage("ChangeSelectCat");
		
		
		if (wm.weapons[(int)weapon].itemState == ItemState.Bought) {
			face.gameObject.SetActive(true);
			MenuSystem.Instance().catsMenu.redeemBtn.gameObject.SetActive(false);
			MenuSystem.Instance().catsMenu.slotBtn.gameObject.SetActive(true);
			
			MenuSystem.Instance().catsMenu.SetCat(weapon);
			MenuSystem.Instance().catsMenu.SlideToCatsDetailMenu();
		}
		else {
			face.gameObject.SetActive(false);
			MenuSystem.Instance().catsMenu.SetCat(weapon);
			MenuSystem.Instance().catsMenu.SlideToCatsDetailMenu();
			// The redeem button replaces the slot button only when enough fossils are held. It is
			// rewired to this card's RedeemCat each time.
			if (ItemManager.Instance().GetFossilNumFromCatType(weapon) >= ItemManager.Instance().GetFossilRedeemNumFromCatType(weapon)) {
				MenuSystem.Instance().catsMenu.redeemBtn.releaseFunc = new CallableAction(RedeemCat);
				MenuSystem.Instance().catsMenu.redeemBtn.gameObject.SetActive(true);
				MenuSystem.Instance().catsMenu.slotBtn.gameObject.SetActive(false);
				
			}
			else {
				MenuSystem.Instance().catsMenu.redeemBtn.gameObject.SetActive(false);
				MenuSystem.Instance().catsMenu.slotBtn.gameObject.SetActive(true);
			}
				
		}
		
		// The menu controller is looked up on the list's parent transform. When it is found, its
		// current index follows this card.
		CatsMenuController parent = catMenuSlotList.gameObject.transform.parent.GetComponent(typeof(CatsMenuController)) as CatsMenuController;
		if (parent != null)
			parent.curIndex = catIndex;
	}
	
	public virtual void RedeemCat () {
		// The fossil count is checked again at the time of redeeming, because it may have changed
		// since the button was shown.
		if (ItemManager.Instance().GetFossilNumFromCatType(weapon) >= ItemManager.Instance().GetFossilRedeemNumFromCatType(weapon)) {
			MessageManager.Instance().AddYNMessage(Language.Get("Redeem", "Menu"), Language.Get("CanRedeem", "Tip"),
				new CallableAction(() => {
				Database.Instance().CatUnlock(weapon);
				// Removes exactly the required number of fossils, so any extra ones stay in the
				// bag.
				ItemManager.Instance().DeleteMultiItemsFromBag(ItemManager.Instance().GetItemInfoFromCatType(weapon), ItemManager.Instance().GetFossilRedeemNumFromCatType(weapon));
				catMenuSlotList.selectedCat = weapon;
				catMenuSlotList.SendMessage("ChangeSelectCat");
				MenuSystem.Instance().catsMenu.SetCat(weapon);
				MenuSystem.Instance().catsMenu.SlideToCatsDetailMenu();
				
				// Repeats the owned-cat look from OnEnable, so the card updates without being
				// re-enabled.
				graphic.color = Color.white;
				unknown.gameObject.SetActive(false);
				if (WeaponManager.Instance().catsMoodOn)
				{
					face.gameObject.SetActive(true);
					face.SetFrame("CatFace", WeaponManager.Instance().weapons[(int)weapon].mood);
				}
				else
					face.gameObject.SetActive(false);
				if (wm.weapons[(int)weapon].newGet == 1)
					ShowNew();
				else
					HideNew();
			}), new CallableAction(() => {
				
			}));
		}
	}
	
	public virtual void ShowNew () {
		textNew.gameObject.SetActive(true);
	}
	
	public virtual void HideNew () {
		textNew.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Unlocks the cat, marks it as new and saves the database right away, unlike RedeemCat.
	/// </summary>
	public virtual void Unlock () {
		this.graphic.gameObject.SetActive(true);
		Database.Instance().CatUnlock(this.weapon);
		ShowNew();
		Database.Instance().Save();
	}
}
