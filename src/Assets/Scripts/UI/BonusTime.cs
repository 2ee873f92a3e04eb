/*
 * Runs a timed alert overlay. Each entry method shows the object, plays the alert sound and makes
 * each equipped slot's cat show text. Update then pulses the background alpha until interval
 * seconds of TimerController time pass, and hides the object. StartBonusTime also stops the music
 * and swaps its clip to the boss track, which Update plays when a bonus-type alert ends.
 */
using UnityEngine;

[System.Serializable]
public class BonusTime : MonoBehaviour
{
	public exSprite bonusBG;
	private int stage;
	private float toggle;
	public float interval;
	public bool isAlerting;
    public Animator anim;
	public int alertType;
	
	public BonusTime ()
	{
		interval = 3f;
	}
	
	public void NormalAlert () 
	{
		alertType = 0;
		gameObject.SetActive(true);
		// alertType is set and the object shown before this guard, so a call during a running
		// alert changes the type but does not restart the timer.
		if (!isAlerting)
			isAlerting = true;
		else return;
		toggle = 0;
		AudioManager.Instance().PlaySFX(AudioManager.Instance().alertClip);
		InputManager im = InputManager.Instance();
		for(int i=0;i<im.equipSlots.Length;i++)
			if(im.equipSlots[i].cat != null)
				im.equipSlots[i].cat.ShowText(">.<", 5f, true);
	}
	
	public void StartBonusTime () 
	{
		alertType = 1;
		gameObject.SetActive(true);
        anim.Play("WarningBoard");
		if (!isAlerting)
			isAlerting = true;
		else return;
		toggle = 0;
		AudioManager.Instance().PlaySFX(AudioManager.Instance().alertClip);
		InputManager im = InputManager.Instance();
		for(int i=0;i<im.equipSlots.Length;i++)
			if(im.equipSlots[i].cat != null)
				im.equipSlots[i].cat.ShowText(">.<", 5f, true);
        GameManager.Instance().bgm.Stop();
        GameManager.Instance().bgm.clip = GameManager.Instance().bossBGM;
	}
	
	public void OnDisable () 
	{
		isAlerting = false;
		Color color = bonusBG.color;
		color.a = 0;
		bonusBG.color = color;
	}
	
	public void Update () 
	{
		if(isAlerting)
		{
			if(toggle < interval)
			{
				toggle += TimerController.deltaTime;
				// PingPong over 0.5 makes alpha rise and fall once per second; at toggle 0.7 the
				// alpha is 0.3.
				float opacity = Mathf.PingPong(toggle, 0.5f);
				Color color = bonusBG.color;
				color.a = opacity;
				bonusBG.color = color;
			}
			else 
			{
				Color color = bonusBG.color;
				color.a = 0;
				bonusBG.color = color;
				isAlerting = false;
				gameObject.SetActive(false);
				if(alertType == 0)
					return;
				else if(alertType == 1)
					GameManager.Instance().bgm.Play();
			}
		}
	}
}
