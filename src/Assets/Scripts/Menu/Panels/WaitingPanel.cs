/*
 * Shows a "connecting" message with an animated row of dots, and reveals a close button after
 * `interval` seconds of real time (10 by default). Closing it while the config helper's date-time
 * check is unfinished stops that request and clears its in-progress and done flags.
 */
using System;
using UnityEngine;

[Serializable()]
public class WaitingPanel : BasePanel
{
	public exSpriteFont msg;
	private float waitingCounter;
	
	private float toggle;
	public float interval;
	
	public WaitingPanel()
	{
		interval = 10;
	}
	
	public override void ShowMenu()
	{
		// ShowMenu may be called while the panel is already open; then only the close-button timer
		// is restarted and the button hidden again.
		if(!this.gameObject.activeInHierarchy)
			base.ShowMenu();
		
		toggle = 0;
		
		backBtn.releaseFunc = new CallableAction(HideMenu);
		backBtn.gameObject.SetActive(false);
	}
	
	public virtual void ShowCloseBtn()
	{
		backBtn.gameObject.SetActive(true);
	}
	
	public override void HideMenu()
	{
		base.HideMenu();
		if(!ConfigHelper.Instance().checkDateTimeDone)
		{
			ConfigHelper.Instance().requestStop = true;
			ConfigHelper.Instance().requestingDateTime = false;
			ConfigHelper.Instance().checkDateTimeDone = false;
		}
	}
	
	public virtual void Update()
	{
		// The count uses real time, so it advances regardless of the game's time scale. Once it
		// passes the interval, ShowCloseBtn runs every frame.
		if((toggle < interval))
			toggle += TimerController.realDeltaTime;
		else
			ShowCloseBtn();
		
		// The dots grow at 3 per second and restart after passing 11. For example, 2 s after a
		// reset the counter is 6, giving six dots, so each cycle lasts about 3.7 s.
		waitingCounter+= 3 * TimerController.realDeltaTime;
		
		if(waitingCounter > 11)
			waitingCounter = 0;
		
		string waitingStr = string.Empty;
		for(int i = 0; i < Mathf.Floor(waitingCounter); i++)
		{
			waitingStr += ".";
		}
		
		msg.text = string.Format("{0}{1}", Language.Get("ConnectingTip", "Tip"), waitingStr);
	}
}
