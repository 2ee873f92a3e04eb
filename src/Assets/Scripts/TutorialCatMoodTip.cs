/*
 * Popup that opens with a menu sound and a 0.2 s spring scale from 0.8 to full size. Update counts
 * game time and arms the close after tapInterval seconds, showing the tap hint. The next mouse
 * release hides the popup and logs an analytics event.
 */
using UnityEngine;

[System.Serializable]
public class TutorialCatMoodTip : MonoBehaviour
{
	public bool							skip						= false;	
	public GameObject					tap;
	public float 						tapToggle					= 0;
	public float						tapInterval;
	public AudioManager					am;
	
	public TutorialManager				tm;
	
	public virtual void ShowMenu()
	{
		gameObject.SetActive(true);
		am.PlaySound(am.menuPull);
		transform.localScale	= new Vector3(0.8f, 0.8f, transform.localScale.z);
		iTween.ScaleTo(gameObject, iTween.Hash(
			"ignoretimescale", true, "x", 1, "y", 1, "time", 0.2f, "easetype", iTween.EaseType.spring));
	}
	
	public virtual void HideMenu()
	{
		Stats.Analytics.LogEvent("System Tutorial Finished");	
		gameObject.SetActive(false);
	}
	
	public virtual void Update()
	{
		// Neither tapToggle nor skip is reset by ShowMenu, so once armed, a later showing closes
		// on the first mouse release.
		if(tapToggle >= tapInterval)
		{
			skip				= true;
			tap.SetActive(true);
		}
		else
			tapToggle			+= TimerController.deltaTime;
		
		if(skip && Input.GetMouseButtonUp(0) )
			HideMenu();
	}
}
