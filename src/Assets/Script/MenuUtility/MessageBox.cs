/*
 * A modal panel with four button layouts: OK only, Yes/No, Yes/Mid/No, or a plain message with OK.
 * The caller's callbacks are kept in private fields. Each Yes, Mid and No handler hides the panel
 * first and then runs its callback. The OK callback is not tied to a button. HideMenu runs it once
 * and clears it, so it fires on the next hide, whichever button caused it.
 */
using UnityEngine;

[System.Serializable]
public class MessageBox : BasePanel{
	public CustomButton yesBtn;
	public CustomButton noBtn;
	public CustomButton okBtn;
	public CustomButton midBtn;
	public exSpriteFont textTitle;
	public exSpriteFont textDescription;
	
	private Boo.Lang.ICallable yesFunc;
	private Boo.Lang.ICallable okFunc;
	private Boo.Lang.ICallable midFunc;
	private Boo.Lang.ICallable noFunc;

    public WrapText wrapText;

    public exSpriteFont textYes, textNo, textOK, textMid;
	
	public override void Start () {
		base.Start();
		// OK needs only HideMenu, since okFunc runs from there. No is wired here so it works
		// before any Yes/No layout is shown.
		okBtn.releaseFunc = new CallableAction(HideMenu);
		noBtn.releaseFunc = new CallableAction(NoFunc);
        AttachWrapText();
	}


    /// <summary>
    /// Looks up WrapText on the description object only when the inspector left it unset.
    /// </summary>
    public virtual void AttachWrapText() {
        if (wrapText == null)
            wrapText = textDescription.gameObject.GetComponent("WrapText") as WrapText;
    }

	public virtual void MidFunc () 
	{	HideMenu(); 	midFunc.Call(new object[0]);		}

	public virtual void YesFunc () {	HideMenu();		yesFunc.Call(new object[0]);	}
	/// <summary>
	/// With a null noFunc, No simply closes the panel.
	/// </summary>
	public virtual void NoFunc () {	HideMenu();	if(noFunc != null)		noFunc.Call(new object[0]);	}

	/// <summary>
	/// A type that matches none of the branches shows nothing.
	/// </summary>
	public virtual void ShowMessage (MessageData m) {
		if(m.type == MessageBoxType.YN)
			ShowYNMessage(m.title, m.message, m.yesFunc, m.noFunc);
		else if(m.type == MessageBoxType.Message)
			ShowMessage(m.title, m.message);
		else if(m.type == MessageBoxType.OK)
			ShowOkMessage(m.title, m.message, m.okFunc);
        else if(m.type == MessageBoxType.Choose)
            ShowMessage(m.title, m.message, m.yesFunc, m.midFunc, m.noFunc);
	}
	
	/// <summary>
	/// okFunc is stored rather than bound to the OK button, and it runs on the next HideMenu.
	/// </summary>
	public virtual void ShowOkMessage (string _title, string _message, Boo.Lang.ICallable _okFunc) {
		ShowMenu();
		textTitle.text = _title;
		textDescription.text = _message;
        DoWrapText();
		yesBtn.gameObject.SetActive(false);
		noBtn.gameObject.SetActive(false);
		okBtn.gameObject.SetActive(true);
		midBtn.gameObject.SetActive(false);
		okFunc = _okFunc;
	}
	
	public virtual void ShowYNMessage (string _title, string _message, Boo.Lang.ICallable _yesFunc, Boo.Lang.ICallable _noFunc) {
		ShowMenu();
		textTitle.text = _title;
		textDescription.text = _message;
        DoWrapText();
		yesFunc = _yesFunc;
		yesBtn.releaseFunc = new CallableAction(YesFunc);
		noFunc = _noFunc;
		noBtn.releaseFunc = new CallableAction(NoFunc);
		yesBtn.gameObject.SetActive(true);
		noBtn.gameObject.SetActive(true);
		okBtn.gameObject.SetActive(false);
		midBtn.gameObject.SetActive(false);
	}
	
	public virtual void ShowMessage (string _title, string _message, Boo.Lang.ICallable _yesFunc, Boo.Lang.ICallable _midFunc, Boo.Lang.ICallable _noFunc) {
		ShowMenu();
		textTitle.text = _title;
		textDescription.text = _message;
        DoWrapText();
		yesFunc = _yesFunc;
		yesBtn.releaseFunc = new CallableAction(YesFunc);
		midFunc = _midFunc;
		midBtn.releaseFunc = new CallableAction(MidFunc);
		noFunc = _noFunc;
		noBtn.releaseFunc = new CallableAction(NoFunc);
		yesBtn.gameObject.SetActive(true);
		noBtn.gameObject.SetActive(true);
		midBtn.gameObject.SetActive(true);
		okBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows an OK button but leaves okFunc as it was.
	/// </summary>
	public virtual void ShowMessage (string _title, string _message) {
		ShowMenu();
		textTitle.text = _title;
		textDescription.text = _message;
        DoWrapText();
		yesBtn.gameObject.SetActive(false);
		noBtn.gameObject.SetActive(false);
		okBtn.gameObject.SetActive(true);
		midBtn.gameObject.SetActive(false);
	}

    /// <summary>
    /// Callers set textDescription.text first, so wrapping works on the new message.
    /// </summary>
    public virtual void DoWrapText() {
        AttachWrapText();
        wrapText.Wrap();
    }

	public override void HideMenu () {
		base.HideMenu();
		if(okFunc != null)
		{
			okFunc.Call(new object[0]);
			// Cleared after the call so the callback cannot fire again on a later hide.
			okFunc = null;
		}
	}
	
}
