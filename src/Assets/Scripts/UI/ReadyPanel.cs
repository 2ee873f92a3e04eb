/*
 * Base class for full-screen menus, with two transitions. SlideTo sets MenuSystem.isSliding and
 * drops the navigation bar offscreen; Sliding then shows the target and moves the camera to its
 * cameraTarget, and SlideFinish clears the flag, raises the target's bar and hides this menu.
 * FadeTo fades the camera, and SwitchTo then swaps the menus. Both transitions return early while
 * a slide runs, and iTween and CameraFade call back by method name, so renaming Sliding,
 * SlideFinish or SwitchTo breaks the chain.
 */
using System;
using UnityEngine;

[Serializable]
public class GameMenu : MonoBehaviour
{
	public Transform cameraTarget;
	public GameObject navigate;
	
	/// <summary>
	/// Destination menu, kept from the start of a transition until its callback runs.
	/// </summary>
	private GameMenu target;
	
	virtual public void Awake()
	{
		
	}
	
	virtual public void Start()
	{
		
	}
	
	virtual public void Update()
	{
		
	}
	
	virtual public void ShowMenu()
	{
		MenuSystem.Instance().curMenu = this;
		gameObject.SetActive(true);
		
		TutorialManager.Instance().ShowMenu();
	}
	
	virtual public void HideMenu()
	{
		MenuSystem.Instance().lastMenu = this;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The bar starts at local y -800 and tweens up to -550 in 0.2 seconds.
	/// </summary>
	virtual public void ShowNav()
	{
		AudioManager am = AudioManager.Instance();
		if(navigate != null){
			navigate.SetActive(true);
			Vector3 _navPos = navigate.transform.localPosition;
			_navPos.y = -800;
			navigate.transform.localPosition = _navPos;
			iTween.MoveTo(navigate, iTween.Hash("time", 0.2f, "islocal", true, "y", -550, "oncompletetarget", gameObject, "oncomplete", "HideNav", "EaseType", iTween.EaseType.easeOutQuad));
		}
	}
	
	virtual public void FadeTo(GameMenu _target)
	{
		if(MenuSystem.Instance().isSliding)
			return;
		
		target = _target;
		
		CameraFade.Instance().FadeTo(gameObject, "SwitchTo", 0.1f);
	}
	
	/// <summary>
	/// lastMenu is set before the cameraTarget check, so a target without a camera point returns
	/// early with lastMenu changed and isSliding still false.
	/// </summary>
	virtual public void SlideTo(GameMenu _target)
	{
		if(MenuSystem.Instance().isSliding)
			return;
		
		MenuSystem.Instance().lastMenu = this;
		
		AudioManager am = AudioManager.Instance();
		
		if(_target.cameraTarget == null)
			return;
		target = _target;
		
		if(navigate != null){
			iTween.MoveTo(navigate, iTween.Hash("time", 0.2f, "islocal", true, "y", -800, "oncompletetarget", gameObject, "oncomplete", "Sliding", "EaseType", iTween.EaseType.easeInQuad));
			am.PlaySound(am.liftDown);
		}else{
			Sliding();
		}
		
		// Without a navigation bar, Sliding has already run synchronously by this point;
		// SlideFinish clears the flag when the 0.6 second camera tween ends.
		MenuSystem.Instance().isSliding = true;
	}
	
	virtual public void DisplayMenu()
	{
		gameObject.SetActive(true);
		navigate.SetActive(false);
	}
	
	virtual public void DisplayNav()
	{
		gameObject.SetActive(true);
		navigate.SetActive(true);
	}

	virtual public void SetDefault()
	{
		gameObject.SetActive(false);
		navigate.SetActive(false);
	}

	virtual public void SetBackFunc(Boo.Lang.ICallable _func)
	{
	}
	void Sliding()
	{
		AudioManager am = AudioManager.Instance();
		
		if(navigate != null)
			navigate.SetActive(false);
		
		CameraController cc = CameraController.Instance();
		target.ShowMenu();
		
		iTween.MoveTo(cc.gameObject, iTween.Hash("time", 0.6f, "x", target.cameraTarget.position.x, "y", target.cameraTarget.position.y, "oncompletetarget", gameObject, "oncomplete", "SlideFinish", "EaseType", iTween.EaseType.easeInOutQuad));
		am.PlaySound(am.liftUp);
	}
	void SlideFinish()
	{
		MenuSystem.Instance().isSliding = false;
		target.ShowNav();
		HideMenu();
	}
	
	/// <summary>
	/// Called by name from CameraFade; HideMenu records this menu as lastMenu before the target is
	/// shown.
	/// </summary>
	void SwitchTo()
	{
		MenuSystem.Instance().lastMenu = this;
		HideMenu();
		target.ShowMenu();
	}
}
