/*
 * Each time the object is enabled, the guard head frame is set from the level of weapon index 14.
 */
using UnityEngine;

public class RichCatPreview : MonoBehaviour
{
	public exSpriteAnimation guardHead;
	
	public virtual void OnEnable ()
	{
		var level = WeaponManager.Instance().weapons[14].GetLevel();
		
		// Level 2 or below shows frame 0, above 2 and under 7 (e.g. 5) frame 1, otherwise frame 2.
		if(level <= 2) 
			guardHead.SetFrame("Cat16_Guard",0);
		else if(level < 7)
			guardHead.SetFrame("Cat16_Guard",1);
		else
			guardHead.SetFrame("Cat16_Guard",2);
	}
}
