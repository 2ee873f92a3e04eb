/*
 * Fills one stat row in a menu. The row has a name label, a point label with an optional (+n)
 * upgrade suffix, up to three fill bars, an optional count display and a background whose height
 * is reset to LINE_HEIGHT. SetNumField shows a plain number, and the SetValueField overloads show
 * current, maximum and next-level values as fractions of an overall maximum. SetTextField swaps
 * the numbers and bars for wrapped text, and Update blinks the point sprites that lie between
 * point and point plus upgradePoint.
 */
using System;
using UnityEngine;
[Serializable]
public class PropertyBlock : MonoBehaviour
{
	public exSprite[] points;
	private int point;
	private int upgradePoint;
	private int maxPoint;
	public exSpriteFont tPropertyName;
	public exSpriteFont tPoint;
	public exSpriteFont tUpgrade;
	public float pUpgrade;
	public UIValue valueBar;
	public UIValue valueMaxBar;
	public UIValue valueNextBar;
	public UICount catNum;
	public exSpriteFont propertyText;
	public exSprite propertyBG;
	public float LINE_HEIGHT = 20;
	
	public virtual void SetPropertyName (string _name)
	{
		if (tPropertyName != null)
		{
			tPropertyName.text = _name;
		}
	}
	
	public virtual void SetNumField (string _name, int _num)
	{
		SetPropertyName(_name);
		if (propertyText != null)
		{
			propertyText.gameObject.SetActive(false);
		}
		string colorFormat = "(+{0})";
		tPoint.text = Convert.ToString(_num);
		tUpgrade.text = string.Empty;
		pUpgrade = 0;
		if (catNum != null)
		{
			catNum.ShowGameObejct(_num);
		}
		if (propertyBG != null)
		{
			float _height = LINE_HEIGHT;
			propertyBG.scale = new Vector2(propertyBG.scale.x, _height);
		}
	}
	
	public virtual void SetValueField (string _name, int _point, int _upgradePoint, int _maxPoint, int _allMaxPoint, bool _isUpgradeObj)
	{
		SetPropertyName(_name);
		string colorFormat = "(+{0})";
		tPoint.gameObject.SetActive(true);
		if (!_isUpgradeObj)
		{
			tPoint.text = Convert.ToString(_point);
		}
		else
		{
			tPoint.text = Convert.ToString(_point + _upgradePoint);
		}
		// The int overload always writes the suffix, even for "(+0)". The float overload leaves it
		// blank when the upgrade is 0.
		tUpgrade.text = string.Format(colorFormat, Convert.ToString(_upgradePoint));
		pUpgrade = _upgradePoint;
		float value = 0;
		if (valueBar != null)
		{
			valueBar.gameObject.SetActive(true);
			// The float cast avoids integer division: point 30 with an overall maximum of 120
			// gives 0.25. An overall maximum of 0 gives infinity or NaN instead of throwing.
			value = _point / (float)_allMaxPoint;
			valueBar.SetValue(value);
		}
		if (valueMaxBar != null)
		{
			valueMaxBar.gameObject.SetActive(true);
			value = _maxPoint / (float)_allMaxPoint;
			valueMaxBar.SetValue(value);
		}
		if (valueNextBar != null)
		{
			value = (_point + _upgradePoint) / (float)_allMaxPoint;
			valueNextBar.SetValue(value);
		}
		if (_isUpgradeObj)
		{
			tUpgrade.gameObject.SetActive(true);
			if (valueNextBar != null)
			{
				valueNextBar.gameObject.SetActive(true);
			}
		}
		else
		{
			tUpgrade.gameObject.SetActive(false);
			if (valueNextBar != null)
			{
				valueNextBar.gameObject.SetActive(false);
			}
		}
		if (propertyBG != null)
		{
			float _height = LINE_HEIGHT;
			propertyBG.scale = new Vector2(propertyBG.scale.x, _height);
		}
	}
	
	public virtual void SetValueField (string _name, float _point, float _allMaxPoint)
	{
		// Passes the point as its own maximum with no upgrade. The max bar then matches the value
		// bar, and the next bar and upgrade label are hidden.
		SetValueField(_name, _point, 0, _point, _allMaxPoint, false);
	}
	
	public virtual void SetValueField (string _name, float _point, float _upgradePoint, float _maxPoint, float _allMaxPoint, bool _isUpgradeObj)
	{
		SetPropertyName(_name);
		string colorFormat = "(+{0})";
		tPoint.gameObject.SetActive(true);
		if (!_isUpgradeObj)
		{
			// f0 shows a whole number; for example, 12.6 displays as 13.
			tPoint.text = _point.ToString("f0");
		}
		else
		{
			tPoint.text = (_point + _upgradePoint).ToString("f0");
		}
		if (_upgradePoint == 0)
		{
			tUpgrade.text = string.Empty;
		}
		else
		{
			tUpgrade.text = string.Format(colorFormat, _upgradePoint.ToString("f0"));
		}
		pUpgrade = _upgradePoint;
		float value = 0;
		if (valueBar != null)
		{
			valueBar.gameObject.SetActive(true);
			value = _point / _allMaxPoint;
			valueBar.SetValue(value);
		}
		if (valueMaxBar != null)
		{
			valueMaxBar.gameObject.SetActive(true);
			value = _maxPoint / _allMaxPoint;
			valueMaxBar.SetValue(value);
		}
		if (valueNextBar != null)
		{
			value = (_point + _upgradePoint) / _allMaxPoint;
			valueNextBar.SetValue(value);
		}
		if (_isUpgradeObj)
		{
			tUpgrade.gameObject.SetActive(true);
			if (valueNextBar != null)
			{
				valueNextBar.gameObject.SetActive(true);
			}
		}
		else
		{
			tUpgrade.gameObject.SetActive(false);
			if (valueNextBar != null)
			{
				valueNextBar.gameObject.SetActive(false);
			}
		}
		if (propertyText != null)
		{
			propertyText.gameObject.SetActive(false);
		}
		if (propertyBG != null)
		{
			float _height = LINE_HEIGHT;
			propertyBG.scale = new Vector2(propertyBG.scale.x, _height);
		}
	}
	
	public virtual void SetTextField (string _name, string _text)
	{
		if (propertyText == null)
		{
			return;
		}
		// These four fields are used without null checks here, so they must be assigned whenever
		// propertyText is. valueNextBar may be missing.
		valueBar.gameObject.SetActive(false);
		valueMaxBar.gameObject.SetActive(false);
		tUpgrade.gameObject.SetActive(false);
		tPoint.gameObject.SetActive(false);
		if (valueNextBar != null)
		{
			valueNextBar.gameObject.SetActive(false);
		}
		SetPropertyName(_name);
		propertyText.gameObject.SetActive(true);
		propertyText.text = _text;
		// Wrapping runs after the new text is set, so it measures the new string.
		WrapText wrapText = propertyText.GetComponent(typeof(WrapText)) as WrapText;
		if (wrapText != null)
		{
			wrapText.Wrap();
		}
	}
	
	public virtual void Update ()
	{
		// Indices above point, up to point+upgradePoint, blink between green and black on a
		// two-second ping-pong. For example, point 2 and upgradePoint 3 blink indices 3 to 5,
		// while maxPoint bounds the loop.
		for (int i = 0; i < maxPoint; i++)
		{
			if (i > point && i <= point + upgradePoint)
			{
				points[i].color = Color.Lerp(Color.green, Color.black, Mathf.PingPong(Time.time, 1));
			}
		}
	}
	
	public virtual void Main ()
	{
	}
}
