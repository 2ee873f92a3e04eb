/*
 * Forwards fire calls to the controller's beam weapons, either one chosen by index or every one in
 * array order.
 */
using UnityEngine;

public class BeamAnimationReceiver : MonoBehaviour
{
	public BeamWeaponController bwc;
	
	public virtual void Fire(int _index)
	{
		bwc.beamWeapons[_index].Fire();
	}
		
	public virtual void AllFire ()
	{
		for(int i=0;i<bwc.beamWeapons.Length;i++)
			bwc.beamWeapons[i].Fire();
	}
}
