/*
 * One seat in a cat team shows the assigned cat, or an empty label, behind an optional animated
 * door. SetCat writes the cat into the owning bar's catTeam.weapons at index id and swaps the
 * visuals. When a door is present, the avatar is applied through the door's close-open callback.
 * Select ignores locked or dead slots. Otherwise it runs releaseFunc, or it highlights itself,
 * records itself as the bar's teamSlot and opens the selection bar.
 */
using UnityEngine;

public class CatTeamSlot : MonoBehaviour {
	
	public CustomButton btn;
	
	public WeaponType weapon;
	public exSprite graphics;
	public CatTeamBar catTeamBar;
	public int id;
	
	/// <summary>
	/// Optional. When present, graphics change through its close-open animation instead of at once.
	/// </summary>
	public CatDoor door;
	/// <summary>
	/// Dead slots keep their face and level hidden and never change the team. CatTeamBar sets this
	/// to true on the slots it builds.
	/// </summary>
	public bool alive = false;
	
	public exSpriteAnimation face;
	public exSpriteFont tEmpty;
	
	public bool locked = false;
	public GameObject lockObj;
	
	public delegate void CatTeamSlotFunction(CatTeamSlot _catTeamSlot);
	public CatTeamSlotFunction releaseFunc;
	
	public exSpriteFont levelText;
	
	public virtual void SetLock (bool _locked) {
		locked = _locked;
		
		if (locked)
		{
			if (lockObj != null)
				lockObj.SetActive(true);
		}
		else {
			if (lockObj != null)
				lockObj.SetActive(false);
		}
	}
	
	public virtual void SetCat (WeaponType _type) {
		// Face and level start hidden on every call. SetGraphics shows them again only when moods
		// are on and the slot is unlocked.
		if (face != null)
			face.gameObject.SetActive(false);
		
		if (levelText != null)
			levelText.gameObject.SetActive(false);
		
		if (!alive)
			return;
		
		// The bar's team array is shared, so this assignment changes the team itself and not a
		// copy.
		catTeamBar.catTeam.weapons[id] = _type;
		weapon = _type;
		
		if (_type != WeaponType.None) {
			if (door != null)
				door.CloseOpen(new CallableAction(SetGraphics));
			else 
				SetGraphics();
			
			tEmpty.gameObject.SetActive(false);
			graphics.gameObject.SetActive(true);
		}
		else {
			if (door != null)
				door.CloseOpen();
			
			tEmpty.gameObject.SetActive(true);
			graphics.gameObject.SetActive(false);
		}
		
		if (catTeamBar.selectBox != null)
			catTeamBar.selectBox.gameObject.SetActive(false);
		
		if (TutorialManager.Instance().InTutorial(TutorialStage.Departure)) {
			TutorialDeparture curTutorial = TutorialManager.Instance().curTutorial as TutorialDeparture;
			curTutorial.SelectCatTeam();	
		}
		
		if (catTeamBar.shipBoard != null)
			catTeamBar.shipBoard.RefreshShip();
	}
	
	public virtual void SetGraphics () {
		WeaponManager wm = WeaponManager.Instance();
		
		CatController controller = wm.weapons[(int)weapon].prefab.GetComponent(typeof(CatController)) as CatController;
		graphics.SetSprite(controller.avatar.atlas, controller.avatar.index, true);
		
		// The level text and mood frame are updated even for locked slots. Only their visibility
		// depends on locked.
		if (WeaponManager.Instance().catsMoodOn)
		{
			if (!locked)
			{
				levelText.gameObject.SetActive(true);
				face.gameObject.SetActive(true);
			}
			
			levelText.text = string.Format("Lv.{0}", wm.GetWeapon(weapon).GetLevel() + 1);
			
			face.SetFrame("CatFace", wm.weapons[(int)weapon].mood);
			
		}
	}
	
	public virtual void UpdateCatFace () {
		WeaponManager wm = WeaponManager.Instance();
		
		if (weapon != WeaponType.None)
			face.SetFrame("CatFace", wm.weapons[(int)weapon].mood);
	}
	
	public virtual WeaponType GetWeapon () {
		return weapon;
	}
	
	public virtual void Select () {
		if (locked)
			return;
		
		if (!alive)
			return;
		if (releaseFunc != null) {
			releaseFunc(this);
			
		}
		else {
			
			// The highlight box is placed at this slot, 0.1 units further along z.
			if (catTeamBar.selectBox != null) {
				catTeamBar.selectBox.gameObject.SetActive(true);
				catTeamBar.selectBox.transform.position = transform.position + new Vector3(0, 0, 0.1f);
			}
			
			// Recording this slot lets CatSelectSlot.Select write the chosen cat back here when no
			// setCatFunc is wired.
			catTeamBar.teamSlot = this;
			
			catTeamBar.catSelectBar.SetTeam(catTeamBar.catTeam);
			catTeamBar.catSelectBar.ShowBar();
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		btn.releaseFunc = new CallableAction(Select);
	}
	
	public virtual void Selected () {
	}
	
	public virtual void Unselected () {
	}
}
