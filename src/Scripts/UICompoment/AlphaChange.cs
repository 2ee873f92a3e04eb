/*
 * Animates the alpha of an exSprite or, when isFont is set, of an exSpriteFont. On a font, the
 * bottom, outline and shadow colors follow the top color's alpha. Update runs in one of two modes.
 * With pingPong it pulses alpha as factor times the absolute sine of scaled real time. Otherwise
 * it moves alpha by speed per second, clamped to 0..1, with FadeIn and FadeOut setting a start
 * alpha and a signed speed, and Show and Hide snapping the alpha and stopping.
 */
using System;
using UnityEngine;

[Serializable]
public class AlphaChange : MonoBehaviour
{
	/// <summary>
	/// Alpha units per second: positive raises, negative lowers, zero holds.
	/// </summary>
	public float speed;
	
	public exSprite exsprite;
	
	public bool isFont;
	public exSpriteFont exfont;
	public float max = 1.0f;
	
	public bool pingPong;
	
	public float offset;
	
	/// <summary>
	/// The sine is scaled by this, so the absolute-sine pulse repeats every π/frequent seconds; 1
	/// gives roughly 3.14 seconds per pulse.
	/// </summary>
	public float frequent = 1.0f;
	
	public bool randomOffset;
	/// <summary>
	/// Peak alpha of the pulse.
	/// </summary>
	public float factor = 1.0f;
	/// <summary>
	/// When set, FadeIn starts from the current alpha instead of 0; FadeOut ignores it.
	/// </summary>
	public bool notResetFade;
	
	/// <summary>
	/// Only the component matching isFont is fetched, so isFont must match the attached component.
	/// </summary>
	public virtual void Awake()
{
		if (isFont){
			exfont = GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		}
		else{
			exsprite = GetComponent(typeof(exSprite)) as exSprite;
		}
		if (randomOffset){
			// A random phase offset between 0 and 1.5708 is added to the time inside the sine, so
			// copies of one prefab pulse out of step.
			offset = UnityEngine.Random.Range(0,1.57079637f);
			}
}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor. isFont is then derived
	/// from whether an exSpriteFont is present.
	/// </summary>
	public virtual void Reset()
	{
		exfont = GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		exsprite = GetComponent(typeof(exSprite)) as exSprite;
		
		if (exfont != null) isFont = true;
		else isFont = false;
	}
	
	public virtual void Start()
	{
	}

	public virtual void Hide()
	{
		// Zeroing speed stops Update drifting alpha back; a pingPong component still overrides the
		// snapped value next frame.
		speed = 0;
		if (isFont){
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, 0);
			// Copying the top alpha keeps every layer of the text fading together.
			exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
			exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
			exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
		}
		else{
			exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, 0);
		}
	}

	public virtual void Show()
	{
		speed = 0;
		if (isFont){
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, 1);
			exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
			exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
			exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
		}
		else{
			exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, 1);
		}
	}
	
	/// <summary>
	/// _time is seconds for a full 0 to 1 fade: 0.5 gives speed 2, so full opacity after 0.5
	/// seconds of realDeltaTime.
	/// </summary>
	public virtual  void FadeIn( float _time )
	{
		if (isFont){
			if (!notResetFade){
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, 0);
			exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
			exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
			exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
			}
		}else{
			if (!notResetFade)	exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, 0);
		}
		
		speed = 1 / _time;
	}
	
	/// <summary>
	/// Always snaps to fully opaque first, then lowers alpha at 1/_time per second.
	/// </summary>
	public virtual  void FadeOut( float _time )
	{
		
		if (isFont){
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, 1);
			exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
			exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
			exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
		}else{
			exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, 1);	
		}
		speed = -1 / _time;
	}
	
	public virtual void Update()
	{
		// Pulse mode returns early and ignores speed, driven by Time.realtimeSinceStartup, which
		// timeScale does not affect.
		if (pingPong)
		{
			if (isFont){
				exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, factor * Mathf.Abs(Mathf.Sin(frequent * (Time.realtimeSinceStartup + offset))));
				exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
				exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
				exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
			}else{
				exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, factor * Mathf.Abs(Mathf.Sin(frequent * (Time.realtimeSinceStartup + offset))));
			}
			return;
		} 
	
		if(isFont){
			// Adds first, then clamps: alpha 0.9 with speed 2 and step 0.1 reaches 1.1 and is
			// clamped to 1.
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, exfont.topColor.a + speed * TimerController.realDeltaTime);  
			exfont.topColor = new Color(exfont.topColor.r, exfont.topColor.g, exfont.topColor.b, Mathf.Clamp01(exfont.topColor.a));
			exfont.botColor = new Color(exfont.botColor.r, exfont.botColor.g, exfont.botColor.b, exfont.topColor.a);
			exfont.outlineColor = new Color(exfont.outlineColor.r, exfont.outlineColor.g, exfont.outlineColor.b, exfont.topColor.a);
			exfont.shadowColor = new Color(exfont.shadowColor.r, exfont.shadowColor.g, exfont.shadowColor.b, exfont.topColor.a);
		}
		else{
			exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, exsprite.color.a + speed * TimerController.realDeltaTime);  
			exsprite.color = new Color(exsprite.color.r, exsprite.color.g, exsprite.color.b, Mathf.Clamp01(exsprite.color.a));
		}
	}

}
