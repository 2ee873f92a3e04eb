/*
 * Runs one slot in an item purchase screen for ship skills. Update runs every frame: it reads the
 * bag count for keyID from ItemManager and refreshes the count, price label and selection mark.
 * Keys ITEM_0 and ITEM_1 are bought with fish after a confirmation dialog, and they count as
 * selected whenever the bag holds any. Every other key toggles its item in or out of
 * ItemManager.itemsUsedInLevel on tap, and BuyItem charges coins for those keys. Start loads
 * itemData for keyID before the first tap.
 */
using System;

[System.Serializable]
public class ShipSkillPurchaseSlot :  UnityEngine.MonoBehaviour {
	public CustomButton btn;
	public exSprite graphics;
	public exSpriteFont tValue;
	public exSpriteFont tNum;
	public exSpriteFont tName;
	public string keyID;
	public UnityEngine.GameObject numberObj;
	public UnityEngine.GameObject selectedObj;
	public exSpriteFont tDescription;
	public ItemData itemData;
	public bool isSelected;
	/// <summary>
	/// Price text shown for a key other than ITEM_0 or ITEM_1 when none is in the bag.
	/// </summary>
	private int ITEM_VALUE = 500;
	public virtual void Start() {
		isSelected = false;
		btn.releaseFunc = new CallableAction(Select);
		itemData = Database.Instance().GetItemData(keyID);
	}
	public virtual void Update() {
		// For these two keys, selection mirrors the bag: any count above zero means selected.
		if (keyID == "ITEM_0" || keyID == "ITEM_1"){
			numberObj.SetActive(true);
			tNum.text = ItemManager.Instance().GetItemNumInBag(keyID).ToString();
			if(ItemManager.Instance().GetItemNumInBag(keyID) > 0){
				isSelected = true;
			}else{
				isSelected = false;
			}
		}else{
			if(ItemManager.Instance().GetItemNumInBag(keyID) > 0){
				numberObj.SetActive(true);
				tValue.text = Language.Get("FREE", "Menu");
				// While selected, one item is counted as going into the level. For example, with 3
				// in the bag the label shows 2.
				if(isSelected){
					tNum.text = (ItemManager.Instance().GetItemNumInBag(keyID) - 1).ToString();
				}else{
					tNum.text = ItemManager.Instance().GetItemNumInBag(keyID).ToString();
				}
			}else{
				numberObj.SetActive(false);
				tValue.text = ITEM_VALUE.ToString();
			}
		}
		if (selectedObj != null){
			if(isSelected){
				selectedObj.SetActive(true);
			}else{
				selectedObj.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Shows the sprite and localized description of the player's current ShipSkillType, indexing
	/// shipSkills by its int value. None hides the sprite and clears the text.
	/// </summary>
	public virtual void SetGraphics() {
		var skillData = Database.Instance().shipSkills;
		var itemID = (int)Database.Instance().player.item;
		var timer = tDescription.gameObject.GetComponent("WrapText") as WrapText;
		if(itemID != (int)ShipSkillType.None) {
			graphics.gameObject.SetActive(true);
			graphics.SetSprite(skillData[itemID].graphics.atlas, skillData[itemID].graphics.index, true);
			tDescription.text = Language.Get(skillData[itemID].type.ToString(), "Item");
			if (timer != null) {
				timer.Wrap();
			}
		}else{
			graphics.gameObject.SetActive(false);
			tDescription.text = String.Empty;
		}
		var am = AudioManager.Instance();
	}
	public virtual void Select() {
		// For these keys, the dialog always uses the BuyShipSkill_2 text, filled with the shown
		// price and the item name, and confirming runs BuyItem.
		if (keyID == "ITEM_0" || keyID == "ITEM_1"){
			var name = Language.Get("BUY", "Menu");
			var message = String.Empty;
			if(keyID != "ITEM_0" && keyID != "ITEM_1"){
				message = String.Format(Language.Get("BuyShipSkill_1", "Menu"), tValue.text, itemData.name);
			}else{
				message = String.Format(Language.Get("BuyShipSkill_2", "Menu"), tValue.text, itemData.name);
			}
			MessageManager.Instance().AddMessage(name, message, new CallableAction(BuyItem));
		}else{
			// Selecting adds itemData.item to itemsUsedInLevel once, with Contains guarding
			// against duplicates. Deselecting removes it.
			isSelected = !isSelected;
			if(isSelected){
				itemData = Database.Instance().GetItemData(keyID);
				if(itemData != null){
					if(!ItemManager.Instance().itemsUsedInLevel.Contains( itemData.item )){
						ItemManager.Instance().itemsUsedInLevel.Add( itemData.item );
					}
				}
			}else{
				itemData = Database.Instance().GetItemData(keyID);
				if(itemData != null){
					if(ItemManager.Instance().itemsUsedInLevel.Contains( itemData.item )){
						ItemManager.Instance().itemsUsedInLevel.Remove( itemData.item );
					}
				}
			}
		}
	}
	
	public virtual void BuyItem() {
		var coins = itemData.item.coins;
		var fish = itemData.item.fish;
		// These keys pay in fish. isSelected is cleared here, but the next Update sets it again
		// from the bag count, which now includes the item just added.
		if (keyID == "ITEM_0" || keyID == "ITEM_1"){
			if(Database.Instance().player.GetFish() >= fish){
				Database.Instance().AddFish(-fish);
				isSelected = false;
				if(itemData != null){
					ItemManager.Instance().AddItemToBag(itemData.item);
					if(!ItemManager.Instance().itemsUsedInLevel.Contains( itemData.item )){
						ItemManager.Instance().itemsUsedInLevel.Add( itemData.item );
					}
				}
			}else{
				isSelected = false;
				MessageManager.Instance().AddMessage(Language.Get("Fail", "Menu"), Language.Get("UpsightNotEnoughFish", "Tip"));
			}
		}else{
			// Other keys pay in coins, stay selected, and have their item added to the bag and
			// marked for the level.
			if(Database.Instance().player.GetCoins() >= coins){
				Database.Instance().AddCoins(-coins);
				isSelected = true;
				itemData = Database.Instance().GetItemData(keyID);
				if(itemData != null){
					ItemManager.Instance().AddItemToBag(itemData.item);
					if(!ItemManager.Instance().itemsUsedInLevel.Contains( itemData.item )){
						ItemManager.Instance().itemsUsedInLevel.Add( itemData.item );
					}
				}
			}else{
				isSelected = false;
				MessageManager.Instance().AddMessage(Language.Get("Fail", "Menu"), Language.Get("Insufficient coins.", "Tip"));
			}
		}
	}
	
	/// <summary>
	/// Stores the chosen skill on the player. UpdateSlot is empty in this class.
	/// </summary>
	public virtual void SetItem(ShipSkillType _item) {
		Database.Instance().player.item = _item;
		UpdateSlot();
	}
	public virtual void UpdateSlot() {
	}
}
