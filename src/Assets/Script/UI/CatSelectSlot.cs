/*
 * A single card in the cat selection strip shows a cat's avatar, its level and, when moods are on,
 * its mood face. On tap it finishes the new-cat tutorial if that is active. It then hands its cat
 * to setCatFunc, or to the team bar's current team slot, and closes the selection bar.
 */
using UnityEngine;

public class CatSelectSlot : MonoBehaviour {

	public WeaponType weapon;
	
	public CustomButton btn;
	public exSprite graphics;
	public CatSelectBar catSelectBar;
	
	public exSpriteFont levelText;
	
	public exSpriteAnimation face;
	
	public delegate void CatFunction (WeaponType _type);
	public CatFunction setCatFunc;
	
	public virtual void SetCat (WeaponType _type) {
		WeaponManager wm = WeaponManager.Instance();
		
		weapon = _type;
		
		// Indexes wm.weapons by the enum value, so the weapons array order must match WeaponType.
		CatController controller = wm.weapons[(int)weapon].prefab.GetComponent(typeof(CatController)) as CatController;
		graphics.SetSprite(controller.avatar.atlas, controller.avatar.index, true);
		
		// The level is shown one-based, so GetLevel 0 displays "Lv.1".
		levelText.text = string.Format("Lv.{0}", wm.GetWeapon(_type).GetLevel() + 1);
		
		if (WeaponManager.Instance().catsMoodOn)
			{
				face.gameObject.SetActive(true);
				face.SetFrame("CatFace", WeaponManager.Instance().weapons[(int)weapon].mood);
			}
		else
			face.gameObject.SetActive(false);
		
	}
	
	public virtual void Select () {
		if (TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat)) {
			TutorialSelectNewCat curTutorial = TutorialManager.Instance().curTutorial as TutorialSelectNewCat;
			curTutorial.FinishTutorial();
			curTutorial.SaveFinish();	
		}
		
		if (setCatFunc != null) {
			setCatFunc(weapon);
		}
		else if (catSelectBar.catTeamBar != null)
			catSelectBar.catTeamBar.teamSlot.SetCat(weapon);
		catSelectBar.HideBar();
	}
	
	// Use this for initialization
	public virtual void Start () {
		btn.releaseFunc = new CallableAction(Select);
	}
}
