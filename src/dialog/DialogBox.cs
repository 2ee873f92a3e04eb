/*
 * Shows dialog text typewriter-style, adding one character every 0.05 seconds and triggering a cat
 * talk for each. When an object is given, the Go button appears after typing and sends the named
 * message to that object. ShowDialog and HideDialog pop the box between scale 0.2 and 1 over 0.3
 * seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DialogBox : MonoBehaviour {
	
	public exSpriteFont tDialog;
	public CustomButton bGo;
	public CharacterTalk catTalk;
	
	private bool saying = false;
	

	public exSpriteFont tBtn;
	
	public virtual void SetDialog(string _dialog) {
		// This is a shortcut for text only: with a null object, the button stays hidden.
		StartCoroutine(SetDialog(_dialog,string.Empty,null,string.Empty));
	}
	
	public virtual void ShowDialog() {
		gameObject.SetActive(true);
		
		transform.localScale = new Vector3(0.2f,transform.localScale.y,transform.localScale.z);
		transform.localScale = new Vector3(transform.localScale.x,0.2f,transform.localScale.z);
		
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y"
				, 1, "time", 0.3f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
	}
	
	public virtual IEnumerator HideDialog() {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.2f, "y"
				, 0.2f, "time", 0.3f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
		
		yield return new WaitForSeconds(0.3f);
		
		gameObject.SetActive(false);
	}
	
	
	public virtual IEnumerator SetDialog(string _dialog, string _tBtn ,GameObject _obj ,string _funcName) {
		tBtn.text = _tBtn;
		bGo.gameObject.SetActive(false);
		
		// Calls queue here until the previous text finishes typing. The button label and hiding
		// above still apply at once.
		while(saying) {
			yield return null;
		}
		
		saying = true;
		int i = 0;
		tDialog.text = string.Empty;
		while(i < _dialog.Length) {
			
			// Each Talk lasts 0.21 seconds, so most per-character calls arrive while talking and
			// are dropped.
			StartCoroutine(catTalk.Talk(0.07f));
			tDialog.text += _dialog[i];
			i ++;
			
			yield return new WaitForSeconds(0.05f);
		}
		saying = false;
		
		
		funcObj = _obj;
		// Assigning the object and method name before showing the button means ButtonFunction
		// targets the latest dialog.
		if(funcObj != null) {
			funcName = _funcName;
			
			bGo.gameObject.SetActive(true);
			bGo.releaseFunc = new CallableAction(ButtonFunction);
		}
	}
	
	private GameObject funcObj;
	private string funcName;
	public virtual void ButtonFunction() {
		// SendMessage invokes the method named funcName on the components of funcObj.
		funcObj.SendMessage(funcName);
	}
}
