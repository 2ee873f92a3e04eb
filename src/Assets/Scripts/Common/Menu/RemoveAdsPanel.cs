/*
 * Panel whose shop button opens MenuSystem's fish panel, after base panel setup.
 */
using UnityEngine;

[System.Serializable]
public class RemoveAdsPanel : BasePanel
{	
	public CustomButton bShop;
	public override void Start()
	{
		base.Start();
		bShop.releaseFunc = new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu);

	}
}
