/*
 * Lets an animation start the guard's attack by asking the linked cat controller to launch a
 * shell.
 */
using UnityEngine;

public class RichCatGuardAnimation : MonoBehaviour
{
	public RichCatController cat;
	
	public virtual void Attack ()
	{
		cat.LaunchShell();
	}
}
