// Game class missing from the files (HPbar): a bar (its `bar` transform, else its own) scaled along x to a value 0..1 of its full length.
using UnityEngine;

[System.Serializable]
public class HPbar : MonoBehaviour
{
	public Transform bar;
	public float value = 1;
	Vector3 fullScale;
	bool hasFullScale;
	
	public virtual void SetValue(float _value)
	{
		Transform t = bar != null ? bar : transform;
		if (!hasFullScale)
		{
			fullScale = t.localScale;
			hasFullScale = true;
		}
		value = float.IsNaN(_value) ? 0 : Mathf.Clamp01(_value);
		t.localScale = new Vector3(fullScale.x * value, fullScale.y, fullScale.z);
	}
}
