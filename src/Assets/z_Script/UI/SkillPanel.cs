using System;
using UnityEngine;

[Serializable]
public class SkillPanel : BasePanel {

	public ItemList itemList;

	/// <summary>
	/// Each showing collapses every row and selects the first.
	/// </summary>
	public override void ShowMenu () {
        base.ShowMenu();
        itemList.ShowList();
	}
	
}
