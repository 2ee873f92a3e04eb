/*
 * Places a help button at each friend's position and links it to that friend's data and the shared
 * FriendShip. Reset destroys every existing help button at once, resets the ship, then places the
 * buttons again.
 */
using System;
using UnityEngine;

[Serializable]
public class FriendInfo
{
	public Vector3 pos;
	public WeaponType type;
}

[Serializable]
public class FriendShipManager : MonoBehaviour
{
	public float distance;
	public GameObject helpBtn;
	public FriendShip friendShip;
	public FriendInfo[] friends;

	public virtual void SetHelp ()
	{
		for (int i=0; i<friends.Length; i++) {
			HelpButton temp = ((GameObject)GameObject.Instantiate (helpBtn, friends [i].pos, Quaternion.identity)).GetComponent (typeof(HelpButton)) as HelpButton;
			temp.friend = friends [i];
			temp.friendShip = friendShip;
		}
	}

	public virtual void Reset ()
	{
		// clear all help buttons
		HelpButton[] helpButtons = (HelpButton[])FindObjectsOfType (typeof(HelpButton));
		for (int i = 0; i < helpButtons.Length; i++)
			DestroyImmediate (helpButtons [i].gameObject);

		friendShip.Reset ();
		SetHelp ();
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
	}
}
