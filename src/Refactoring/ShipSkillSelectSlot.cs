/*
 * Shows the ship skill currently chosen for the player and lets the player change it. Tapping
 * moves selectBox onto this slot and opens selectBar. SetItem stores the new ShipSkillType on the
 * player and calls UpdateSlot, which sets the count text and passes SetGraphics to door.CloseOpen
 * so that the sprite and description are redrawn.
 */
using System;

[System.Serializable]
public class ShipSkillSelectSlot :  UnityEngine.MonoBehaviour {
	public CustomButton btn;
	public exSprite graphics;
	public CatDoor door;
	public exSpriteFont tCount;
	public exSpriteFont tDescription;
	public AlphaChange selectBox;
	public ItemSelectBar selectBar;
	public virtual void Start() {
		btn.releaseFunc = new CallableAction(Select);
	}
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
		selectBox.gameObject.SetActive(true);
		// Placed at this slot's position, pushed 0.1 along z.
		selectBox.transform.position = this.transform.position + new UnityEngine.Vector3(0, 0, 0.1f);
		selectBar.ShowBar();
	}
	public virtual void SetItem(ShipSkillType _item) {
		Database.Instance().player.item = _item;
		UpdateSlot();
	}
	public virtual void UpdateSlot() {
		var skillData = Database.Instance().shipSkills;
		if(Database.Instance().player.item != ShipSkillType.None) {
			// A skill with a count of 0 is reset to None, so SetGraphics then hides the sprite. A
			// count of 3 shows "x3".
			if(skillData[(int)Database.Instance().player.item].count == 0) {
				Database.Instance().player.item = ShipSkillType.None;
				tCount.text = String.Empty;
			}else{
				tCount.text = String.Format("x{0}", skillData[(int)Database.Instance().player.item].count);
			}
		}else{
			tCount.text = String.Empty;
		}
		door.CloseOpen(new CallableAction(SetGraphics));
	}
}
