/*
 * Shows a level-up popup for a cat. It replaces the background fade, registers HideMenu as the
 * back action, lists each property block with a positive upgrade amount, and spawns a fresh
 * preview of the cat under its new level label. ShowCat expects the cat's level from before the
 * change and adds _levelAdd itself.
 */
using Boo.Lang.Runtime;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CatLevelupPanel : BasePanel {
	public exSpriteFont tDescription;

	public PropertyGroup propertyGroup;

	public UnityEngine.GameObject preview;

	public exSpriteFont tLevel;

	public exSpriteFont tLevel2;

	public UnityEngine.Animator anim;

	public virtual void ShowCat(WeaponType _weapon, int _levelAdd)
	{
		gameObject.SetActive(true);
		anim.Play("UpgradePanel");
		if (bgFade != null)
		{
			bgFade.Hide();
		}
		bgFade = CameraController.Instance().ShowFade(transform.position.z + 5f);
		InputManager.Instance().AddBackFunction(new CallableAction(((CatLevelupPanel)this).HideMenu));
		string text = string.Empty;
		int i;
		// Each block whose pUpgrade is above zero adds one line: its name and, for example, +1.5
		// with one decimal.
		for (i = 0; i < propertyGroup.blocks.Count; i++)
		{
			if (propertyGroup.blocks[i].pUpgrade > 0)
			{
				text += string.Format("{0} +{1}\n", propertyGroup.blocks[i].tPropertyName.text, propertyGroup.blocks[i].pUpgrade.ToString("f1"));
			}
		}
		tDescription.text = text;
		// The old preview is destroyed first, so repeated calls keep a single preview child.
		if (preview != null)
		{
			UnityEngine.Object.Destroy(preview.gameObject);
		}
		WeaponManager weaponManager = WeaponManager.Instance();
		int newLevel = weaponManager.weapons[(int)_weapon].GetLevel() + _levelAdd;
		if (newLevel == weaponManager.catMaxLevel)
		{
			tLevel.text = "LV.MAX";
		}
		else
		{
			tLevel.text = string.Format("LV.{0}", newLevel);
		}
		tLevel2.text = tLevel.text;
		preview = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(weaponManager.weapons[(int)_weapon].GetPreview(), transform.position, UnityEngine.Quaternion.identity);
		preview.transform.parent = transform;
		preview.transform.localPosition = new UnityEngine.Vector3(0f, 100f, -5f);
		preview.transform.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1f);
	}

	/// <summary>
	/// Closing the panel advances the upgrade tutorial while it is active.
	/// </summary>
	public override void HideMenu()
	{
		base.HideMenu();
		if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
		{
			TutorialManager.Instance().curTutorial.NextStage();
		}
	}
}
