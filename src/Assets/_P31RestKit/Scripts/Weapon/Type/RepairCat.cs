/*
 * Forwards the Ready, SelectTool and PlaySound animation events to the assigned
 * RepairCatController, when one is set.
 */
using UnityEngine;

[System.Serializable]
public class RepairCatAnimation : MonoBehaviour
{
	public RepairCatController repairCat;
	public virtual void Ready () {
		if(repairCat!=null) repairCat.Ready();
	}
	
	public virtual void SelectTool () {
		if(repairCat!=null) repairCat.SelectTool();
	}
	
	public virtual void PlaySound () {
		if(repairCat!=null) repairCat.PlaySound();
	}
}
