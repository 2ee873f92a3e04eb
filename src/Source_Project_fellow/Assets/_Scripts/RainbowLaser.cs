/*
 * Colours a line renderer with a hue that cycles from 0 to 1 every second of TimerController time.
 * The end colour is offset by 0.3 in hue. Saturation oscillates between 0.3 and 0.8 but is updated
 * after the first colour is built.
 */
using UnityEngine;

[System.Serializable]
public class RainbowLaser : MonoBehaviour {
	
	public LineRenderer line;
	
	private float lerp = 0f;
	private float toggle = 0f;
	
	public float h = 0f;
	public float s = 1;
	public float b = 1;

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {	
		
		if(lerp < 1) {
			lerp += TimerController.deltaTime;
		} else {
			lerp = 0;
		}
		
		
		
		h = lerp;
		if(h >= 1) {
			h = 0;
		}
		HSBColor color = new HSBColor(h, s, b, 1);
		
		
		toggle += TimerController.deltaTime;
			
		s = 0.3f + 0.5f * Mathf.Abs(Mathf.Sin(toggle));
		// The modulo wraps the hue, so 0.8 + 0.3 gives 0.1.
		HSBColor color2 = new HSBColor((h + 0.3f) % 1f, s, b, 1);
		
			
		Color mColor = color.ToColor();
		Color mColor2 = color2.ToColor();
			
		line.SetColors(mColor,mColor2);
	}
}
