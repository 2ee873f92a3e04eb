/*
 * Queues dialog requests and feeds them one at a time to a single shared MessageBox. Each Add
 * method builds a MessageData with a box type, title, text and button callbacks. It appends that
 * entry to msgs and at once writes default button labels onto the box. Update shows the oldest
 * queued message whenever the box is inactive, so a new message appears only after the previous
 * one is closed.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;

using UnityEngine;

[Serializable]
public class MessageData {
	public MessageBoxType type;
	public string title;
	public string message;

	/// <summary>
	/// Button callbacks; each Add overload fills only the ones its box type uses and leaves the
	/// rest null.
	/// </summary>
	public ICallable yesFunc;
	public ICallable noFunc;
	public ICallable okFunc;
	public ICallable midFunc;
}

[Serializable]
public class MessageManager : MonoBehaviour {

	

	[NonSerialized]
	private static MessageManager instance;
	
	public MessageBox box;
	public System.Collections.Generic.List<MessageData> msgs;

	public static MessageManager Instance (){
		if (instance == null)
			instance = FindObjectOfType(typeof(MessageManager)) as MessageManager;
		
		return instance;	
	}

	public void  SetYNDisplay (string _yesDisplay, string _noDisplay){
		box.textYes.text = _yesDisplay;
		box.textNo.text = _noDisplay;
	}

	public void  SetChooseDisplay (string _yesDisplay, string _midDisplay, string _noDisplay){
		box.textYes.text = _yesDisplay;
		box.textMid.text = _midDisplay;
		box.textNo.text = _noDisplay;
	}

	public void  SetYNDefault (){
		box.textYes.text = Language.Get("YES", "Menu");
		box.textNo.text = Language.Get("NO", "Menu");
	}

	public void  SetOKDefault (){
		box.textOK.text = Language.Get("OK", "Menu");
	}

	public void  SetMidDefault (){
		box.textNo.text = Language.Get("NO", "Menu");
		box.textYes.text = Language.Get("YES", "Menu");
		// The middle button gets a literal placeholder label; SetChooseDisplay can set all three
		// labels afterwards.
		box.textMid.text = "???";
	}

	/// <summary>
	/// Three-way choice with no "no" callback. The four-argument form takes yes then mid, while the
	/// five-argument form below takes the "no" callback first.
	/// </summary>
	public void  AddMessage (string _title, string _message, ICallable _yesFunc, ICallable _midFunc){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.yesFunc = _yesFunc;
		msg.noFunc = null;
		msg.midFunc = _midFunc;
		msg.type = MessageBoxType.Choose;
		
		msgs.Add(msg);
		
		// Labels are written to the box when the message is queued, not when it is shown.
		SetMidDefault();

	}

	public void  AddMessage (string _title, string _message, ICallable _noFunc, ICallable _yesFunc, ICallable _midFunc){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.noFunc = _noFunc;
		msg.yesFunc = _yesFunc;
		msg.midFunc = _midFunc;
		msg.type = MessageBoxType.Choose;
		
		msgs.Add(msg);
		
		SetMidDefault();
	}

	public void  AddOKMessage (string _title, string _message, ICallable _okFunc){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.okFunc = _okFunc;
		msg.type = MessageBoxType.OK;
		
		msgs.Add(msg);
		
		SetOKDefault();
	}

	public void  AddYNMessage (string _title, string _message, ICallable _yesFunc, ICallable _noFunc){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.yesFunc = _yesFunc;
		msg.noFunc = _noFunc;
		msg.type = MessageBoxType.YN;
		
		msgs.Add(msg);
		
		SetYNDefault();
	}

	/// <summary>
	/// Yes/no box with only a yes callback.
	/// </summary>
	public void  AddMessage (string _title, string _message, ICallable _yesFunc){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.yesFunc = _yesFunc;
		msg.noFunc = null;
		msg.type = MessageBoxType.YN;
		
		msgs.Add(msg);
		
		SetYNDefault();
	}

	/// <summary>
	/// Plain message of type Message, labelled with the OK button text.
	/// </summary>
	public void  AddMessage (string _title, string _message){
		MessageData msg = new MessageData();
		msg.title = _title;
		msg.message = _message;
		msg.type = MessageBoxType.Message;
		
		msgs.Add(msg);
		
		SetOKDefault();
	}

	public void  ShowNextMessage (){
		// Takes only the first element. The break leaves before the enumerator advances again,
		// which would throw after Remove has changed the list. An empty list does nothing.
		foreach (MessageData msg in msgs)
		{
			box.ShowMessage(msg);
			msgs.Remove(msg);
			break;
		}
	}

	public void  Update (){
		// Checks the box's own active state so the next message waits until the current one is
		// dismissed; at most one message is shown per frame.
		if (!box.gameObject.activeInHierarchy)
			if (msgs.Count > 0)
				ShowNextMessage();
	}

}
