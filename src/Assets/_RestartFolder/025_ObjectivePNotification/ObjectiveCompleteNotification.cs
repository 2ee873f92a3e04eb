/*
 * Shows queued messages one at a time by sliding this object between hidden and visible local
 * positions with iTween. ShowNotification only queues a message. While ingame is set, Update takes
 * the oldest message once the previous one has finished. The tween chain runs show, then hide
 * after displayTime, then FinishedDisplay, which clears showingNotification so the next message
 * can start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveCompleteNotification : MonoBehaviour 
{
    static ObjectiveCompleteNotification instance;
    public List<string> notificationList;
    public Vector3 hiddenPosition;
    public Vector3 visiblePosition;
    public float moveTime;
    public float displayTime;
    public iTween.EaseType easeType;
    public exSpriteFont messageText;
    public bool showingNotification;
	public bool ingame;

    public static ObjectiveCompleteNotification Instance()
    {
        if(instance == null)
            instance = FindObjectOfType(typeof(ObjectiveCompleteNotification)) as ObjectiveCompleteNotification;

        return instance;
    }

    // Use this for initialization
    public virtual void Awake () 
    {
        // Each start replaces any inspector-set list with an empty queue.
        notificationList = new List<string>();
    }
    
    // Update is called once per frame
    public virtual void Update () 
    {
		// Outside a game, messages stay queued until ingame is set again.
		if(ingame)
		{
	        if(showingNotification == false && notificationList.Count > 0)
	        {
	            showingNotification = true;
	            string message = notificationList[0];
	
	            notificationList.RemoveAt(0);
	            DoShowNotification(message);
	        }
		}
    }
    
    public virtual void ShowNotification(string _message)
    {
        notificationList.Add(_message);
    }

    public virtual void DoShowNotification(string _message)
    {  
        messageText.text = _message;
        
        // iTween sends the oncomplete callback by name to this GameObject, which starts the hide
        // tween.
        iTween.MoveTo(gameObject,
                        iTween.Hash("position", visiblePosition,
                                    "islocal", true,
                                    "time", moveTime,
                                    "easetype", easeType,
                                    "oncomplete", "DoHideNotification"));
    }

    public virtual void DoHideNotification()
    {
        // The delay keeps the message on screen for displayTime before it slides out.
        iTween.MoveTo(gameObject,
                        iTween.Hash("position", hiddenPosition,
                                    "islocal", true,
            						"delay", displayTime,
                                    "time", moveTime,
                                    "easetype", easeType,
                                    "oncomplete", "FinishedDisplay"));
    }

    public virtual void FinishedDisplay()
    {
        showingNotification = false;
    }

	public virtual  void Main (){}
}
