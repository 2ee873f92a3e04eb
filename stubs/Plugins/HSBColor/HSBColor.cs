// Replaces HSBColor (Unify community wiki): hue, saturation, brightness and alpha, converted to and from UnityEngine.Color.
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b) : this(h, s, b, 1f) { }

	public HSBColor(Color col) : this(0f, 0f, 0f, col.a)
	{
		float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
		float min = Mathf.Min(col.r, Mathf.Min(col.g, col.b));
		float d = max - min;
		b = max;
		s = max > 0f ? d / max : 0f;
		if (d <= 0f) return;
		if (max == col.r) h = (col.g - col.b) / d;
		else if (max == col.g) h = 2f + (col.b - col.r) / d;
		else h = 4f + (col.r - col.g) / d;
		h /= 6f;
		if (h < 0f) h += 1f;
	}

	public Color ToColor()
	{
		float hue = (h % 1f + 1f) % 1f * 6f;
		int sector = (int)hue % 6;
		float f = hue - (int)hue;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
