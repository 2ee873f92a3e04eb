/*
 * When released, the button activates friendShip, gives it the friend's type, starts its Battle,
 * and then destroys itself, so each button works only once.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class HelpButton : MonoBehaviour
{
	public FriendInfo friend;
	public CustomButton btn;
	public FriendShip friendShip;
	
	public virtual void Start()
	{
		btn.releaseFunc = new CallableAction(Action);
	}
	
	public virtual void Action()
	{
		friendShip.gameObject.SetActive(true);
		friendShip.type = friend.type;
		friendShip.Battle();
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void Update(){}
	
	public virtual void Main(){}
}
