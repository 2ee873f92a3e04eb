// Tweens an exSpriteBorder's height (ListItem expand/shrink): a BorderHeightTween on the object moves the height to the target over time, then Commit()s.
using UnityEngine;

public static class TweenHelper
{
	public static void BorderHeightTo(GameObject _obj, float _time, float _height, iTween.EaseType _ease)
	{
		// Looks on the object first, then takes the first exSpriteBorder found among its children;
		// with none found the call does nothing.
		exSpriteBorder border = _obj.GetComponent(typeof(exSpriteBorder)) as exSpriteBorder;
		if (border == null)
		{
			Component[] found = _obj.GetComponentsInChildren(typeof(exSpriteBorder));
			if (found.Length == 0)
				return;
			border = found[0] as exSpriteBorder;
		}
		// One tween component is reused per object, so a new call restarts the tween instead of
		// running two tweens against each other.
		BorderHeightTween tween = _obj.GetComponent(typeof(BorderHeightTween)) as BorderHeightTween;
		if (tween == null)
			tween = _obj.AddComponent(typeof(BorderHeightTween)) as BorderHeightTween;
		tween.Begin(border, _time, _height, _ease);
	}
}

public class BorderHeightTween : MonoBehaviour
{
	exSpriteBorder border;
	float from;
	float to;
	float time;
	float passed;
	iTween.EaseType ease;
	bool running;

	public virtual void Begin(exSpriteBorder _border, float _time, float _height, iTween.EaseType _ease)
	{
		border = _border;
		// The tween starts from the current height, so a call that interrupts a running tween
		// continues smoothly from there.
		from = _border.height;
		to = _height;
		time = _time;
		passed = 0;
		ease = _ease;
		running = true;
		// A time of 0 or less jumps straight to the target and stops, which avoids dividing by
		// zero in Update.
		if (time <= 0)
			Apply(1);
	}

	public virtual void Update()
	{
		if (!running)
			return;
		passed += TimerController.deltaTime;
		Apply(Mathf.Clamp01(passed / time));
	}

	void Apply(float t)
	{
		// Only these two ease types change t; every other ease type is linear. For easeInOutQuad,
		// t 0.25 gives 0.125 and t 0.75 gives 0.875.
		if (ease == iTween.EaseType.easeInQuad)
			t = t * t;
		else if (ease == iTween.EaseType.easeInOutQuad)
			t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		if (border != null)
		{
			border.height = Mathf.Lerp(from, to, t);
			border.Commit();
		}
		if (t >= 1)
			running = false;
	}
}
