/*
 * Animates a two-panel door. Close slides both panels to local y -20, and Open slides them apart;
 * AfterOpen hides the panels and the light when the upper tween completes. CloseOpen closes the
 * door and then calls Open from the upper tween's completion, so an action stored in actionFunc
 * runs once while the door is shut and is then cleared.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class CatDoor : MonoBehaviour
{
	public exSpriteBorder up;
	public exSpriteBorder down;
	
	public Transform upTransform;
	public Transform downTransform;
	public ICallable actionFunc;
	public AudioClip doorOpenClip;
	public GameObject lightObj;
	
	public void Open ()
	{
		if(actionFunc != null)
		{
			actionFunc.Call(new object[0]);
			actionFunc = null;
		}
		// Only the upper tween reports completion, so AfterOpen fires once per opening.
		iTween.MoveTo(up.gameObject, iTween.Hash("y", 60, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "AfterOpen"));
		iTween.MoveTo(down.gameObject, iTween.Hash("y", -70, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
		if(doorOpenClip != null)
			AudioManager.Instance().PlaySFX(doorOpenClip);
	}
	
	public void AfterOpen ()
	{
		if(lightObj != null)
			lightObj.SetActive(false);
		up.gameObject.SetActive(false);
		down.gameObject.SetActive(false);
	}
	
	
	
	public void Close ()
	{
		up.gameObject.SetActive(true);
		down.gameObject.SetActive(true);
		if(lightObj != null)
			lightObj.SetActive(true);
		iTween.MoveTo(up.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(down.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
	}
	public void CloseOpen (ICallable _action)
	{
		up.gameObject.SetActive(true);
		down.gameObject.SetActive(true);
		actionFunc = _action;
		iTween.MoveTo(up.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "oncompletetarget", gameObject, "oncomplete", "Open", "easetype", iTween.EaseType.linear));
		iTween.MoveTo(down.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
	}
	/// <summary>
	/// Keeps whatever actionFunc was set earlier instead of replacing it.
	/// </summary>
	public void CloseOpen ()
	{
		up.gameObject.SetActive(true);
		down.gameObject.SetActive(true);
		iTween.MoveTo(up.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "oncompletetarget", gameObject, "oncomplete", "Open", "easetype", iTween.EaseType.linear));
		iTween.MoveTo(down.gameObject, iTween.Hash("y", -20, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
	}
		public void LateUpdate ()
	{
		// Border heights follow upTransform and downTransform. At local y -20 the upper height is
		// 100 and the lower is 70; at 60 and -70 both heights are 20.
		up.height = -upTransform.localPosition.y + 80;
		down.height = downTransform.localPosition.y + 90;
	}
}
