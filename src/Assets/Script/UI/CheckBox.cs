/*
 * A toggle drawn as a box with a cross that is visible while off. Each tap on the CustomButton on
 * the same object flips the state and calls onFunc or offFunc. SetOn forces a state and also fires
 * the matching callback, while UpdateState only redraws.
 */
using UnityEngine;

public class CheckBox : MonoBehaviour {
	public exSprite box;
	public CustomButton btn;
	
	public Color onColor = Color.green;
	public Color offColor = Color.red;
	
	public bool on = false;

	public delegate void CheckFunc();
	public CheckFunc onFunc;
	public CheckFunc offFunc;
	
	public GameObject cross;
	
	// Use this for initialization
	public virtual void Awake () {
		// Replaces any button assigned in the inspector with the one on this object.
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
	}
	
	public virtual void Start () {
		btn.releaseFunc = new CallableAction(ToggleButton);	
		
		UpdateState();
	}
	
	public virtual void UpdateState () {
		if (on)
			cross.SetActive(false);
		else 
			cross.SetActive(true);
	}
	
	/// <summary>
	/// Both onFunc and offFunc must be assigned before the first tap, because they are called
	/// without a check.
	/// </summary>
	public virtual void ToggleButton() {
		on = !on;

		if (on)
		{
			cross.SetActive(false);
			onFunc();
		}
		else
		{
			cross.SetActive(true);
			offFunc();
		}
	}
	
	/// <summary>
	/// Fires the callback even when the state does not change, for example SetOn(true) while
	/// already on.
	/// </summary>
	public virtual void SetOn (bool _on) {
		on = _on;
		if (on)
		{
			cross.SetActive(false);
			onFunc();
		}
		else
		{
			cross.SetActive(true);
			offFunc();
		}
	}
}
