/*
 * Shows a preview of one weapon type inside an equipment slot. SetCat builds the preview as a
 * child of the slot and hides the select UI. It rebuilds only when the type differs from the
 * current weapon. WeaponType.None removes the preview and shows the select UI's empty state.
 */
using UnityEngine;

[System.Serializable]
public class EquipSlotPreview : CustomButton {

	public SelectUI		selectUI;
	
	private GameObject	weaponObj;
	private Weapon		weapon;
	
	public virtual void SetCat(WeaponType _weaponType)
	{
		WeaponManager manager	= WeaponManager.Instance();
		
		if(_weaponType != WeaponType.None)
		{
			// Setting the same type again keeps the existing preview instead of creating a new
			// copy.
			if(weapon == null || weapon.type != _weaponType)
			{
				// The weapons array is indexed by the enum's integer value, so its order must
				// follow WeaponType.
				weapon			= manager.weapons[(int)_weaponType];
				if(weaponObj != null)
					Destroy(weaponObj);
				weaponObj		= Instantiate(weapon.GetPreview()) as GameObject;
				weaponObj.transform.parent		= transform;
				// The preview sits at local z -2, just in front of the slot, and copies the slot's
				// scale.
				weaponObj.transform.localPosition	= new Vector3(0, 0, -2);
				weaponObj.transform.localScale	= transform.localScale;
				
				Hide();
			}
		}
		else
		{
			if(weaponObj != null)
                Destroy(weaponObj);
			weapon	= null;
			Show();
		}
	}
	
	private void Show()
	{
		if(selectUI != null)
		{
			selectUI.ShowEmpty();
			selectUI.Show();
		}
	}
	
	private void Hide()
	{
		if(selectUI != null)
		{
			selectUI.Hide();
			selectUI.HideEmpty();
		}
	}
}
