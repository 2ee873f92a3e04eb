// The main camera's screen transitions: FadeTo darkens the screen (fader sprite alpha), SlideTo pulls a curtain (slider) across it;
// at the covered point the message is sent to the target, then the screen opens again. Lightening flashes it white.
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraFade : MonoBehaviour
{
	[System.NonSerialized]
	private static CameraFade instance;

	public exSprite fader;			// full-screen sprite in front of the camera, its alpha is the fade
	public exSprite flash;			// full-screen white sprite for Lightening
	public Transform slider;		// curtain that slides over the screen (local x: slideWidth = off screen, 0 = covering)
	public float slideWidth = 2000;
	public float defaultTime = 1;

	bool fading;

	public static CameraFade Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(CameraFade)) as CameraFade;
		return instance;
	}

	public virtual bool IsFading()
	{
		return fading;
	}

	public virtual void FadeTo(GameObject _target, string _message)
	{
		FadeTo(_target, _message, defaultTime);
	}

	public virtual void FadeTo(GameObject _target, string _message, float _time)
	{
		StartCoroutine(Transition(_target, _message, _time, false));
	}

	public virtual void SlideTo(GameObject _target, string _message)
	{
		SlideTo(_target, _message, defaultTime);
	}

	public virtual void SlideTo(GameObject _target, string _message, float _time)
	{
		StartCoroutine(Transition(_target, _message, _time, true));
	}

	IEnumerator Transition(GameObject _target, string _message, float _time, bool _slide)
	{
		fading = true;
		float half = _time / 2;
		for (float t = 0; t < half; t += TimerController.realDeltaTime)
		{
			Cover(t / half, _slide);
			yield return null;
		}
		Cover(1, _slide);
		if (_target != null)
			_target.SendMessage(_message);
		for (float t = 0; t < half; t += TimerController.realDeltaTime)
		{
			Cover(1 - t / half, _slide);
			yield return null;
		}
		Cover(0, _slide);
		fading = false;
	}

	void Cover(float _amount, bool _slide)
	{
		if (_slide && slider != null)
			slider.localPosition = new Vector3(slideWidth * (1 - _amount), slider.localPosition.y, slider.localPosition.z);
		else if (!_slide && fader != null)
			fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, _amount);
	}

	public virtual void Lightening(float _time)
	{
		StartCoroutine(Flash(_time));
	}

	IEnumerator Flash(float _time)
	{
		for (float t = 0; t < _time; t += TimerController.realDeltaTime)
		{
			if (flash != null)
				flash.color = new Color(1, 1, 1, 1 - t / _time);
			yield return null;
		}
		if (flash != null)
			flash.color = new Color(1, 1, 1, 0);
	}
}
