/*
 * Shows the bag boards, rebuilding them on each show, and refreshes the ready menu's buttons on
 * hide.
 */
using UnityEngine;
[System.Serializable]
public class BagPanel : BasePanel
{
	public BagBoardManager bagPanel;//main bag chane Manager
	public override void Start ()
	{
		base.Start();
	}
	public override void ShowMenu()
	{
		base.ShowMenu ();
		bagPanel.Show();
	}
	public override void HideMenu()
	{
		base.HideMenu ();
		MenuSystem.Instance().readyMenu.UpdateAllButtons();
	}
	public virtual void SlideToReadyMenu()
	{
			
	}
	/// <summary>
	/// The reset happens between a full rebuild and a hide.
	/// </summary>
	public virtual void ResetAllBagItemInfos()
	{
		ShowMenu();
		bagPanel.ResetAllBagItemInfos();
		HideMenu();
	}
}
