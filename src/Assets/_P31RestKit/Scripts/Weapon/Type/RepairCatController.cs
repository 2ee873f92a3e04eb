// Game class missing from the files (RepairCatController): the repair cat's weapon, a RepairRobotController of its own heal rate whose repair
// animation (RepairCatAnimation) picks a tool, plays the sound and says when it is ready again.
using UnityEngine;

[System.Serializable]
public class RepairCatController : RepairRobotController
{
	public GameObject[] tools;
	
	public RepairCatController () {
		weaponType = WeaponType.RepairCat;
	}
	
	// with its animation the sound and the next repair wait for the animation's events
	protected override void Repair (float _interval) {
		if(repairAnimation == null)
		{
			base.Repair(_interval);
			return;
		}
		ready = false;
		repairAnimation.Play();
		if(!cat.isCatPreview)
			PlayerController.Instance().Heal(GetHPS(cat.level) * _interval);
	}
	
	public virtual void Ready () {
		ready = true;
	}
	
	public virtual void SelectTool () {
		if(tools == null || tools.Length == 0)
			return;
		int pick = Random.Range(0, tools.Length);
		for(int i = 0; i < tools.Length; i++)
			tools[i].SetActive(i == pick);
	}
}
