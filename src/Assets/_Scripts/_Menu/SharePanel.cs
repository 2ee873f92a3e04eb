/*
 * Holds share content for two targets, friends and timeline. Start wires the two buttons to
 * ShareToFriend and ShareToTimeline. Each Set*Message call stores its own title and message and
 * also shows that message in tContent, so whichever setter ran last decides the visible text.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class SharePanel : BasePanel
{
	public CustomButton shareBtn;
	public CustomButton timelineBtn;
	public exSpriteFont tContent;
	private string friendsMessage;
	private string timelineMessage;
	private string friendsTitle;
	private string timelineTitle;
	public Texture2D shareTexture;
	public string shareText;
	
	public virtual void Start ()
	{
		base.Start();
		shareBtn.releaseFunc = new CallableAction(ShareToFriend);
		timelineBtn.releaseFunc = new CallableAction(ShareToTimeline);
	}
	
	public virtual void ShareToTimeline ()
	{
	}
	
	public virtual void ShareToFriend ()
	{
	}
	
	public virtual void SetFriendsMessage (string _title, string _msg)
	{
		friendsTitle = _title;
		friendsMessage = _msg;
		tContent.text = _msg;
	}
	
	public virtual void ShowMenu ()
	{
	}
	
	public virtual void SetTimelineMessage (string _title, string _msg)
	{
		timelineTitle = _title;
		timelineMessage = _msg;
		tContent.text = _msg;
	}
	
	/// <summary>
	/// Only stores the texture; nothing else in this class reads it.
	/// </summary>
	public virtual void SetShareTexture (Texture2D _tex)
	{
		shareTexture = _tex;
	}
}
