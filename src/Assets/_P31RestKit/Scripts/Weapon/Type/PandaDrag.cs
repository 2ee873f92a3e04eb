/*
 * Forces the panda's fly animation every frame while enabled.
 */
using UnityEngine;

[System.Serializable]
public class PandaDrag : MonoBehaviour
{
	public Animator pandaAnimator;
	
	public virtual void Update () {
		pandaAnimator.Play("CAT13_fly");	
	}

}
