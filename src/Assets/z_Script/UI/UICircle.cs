/*
 * Circle marker made of two sprites. It fades in and out, and when selected it takes a highlight
 * color and a larger scale. Show and Hide set alphaAdd to +10 or -10. Update then moves the outer
 * sprite's alpha by alphaAdd times the frame time, copies that alpha to the inner sprite, and
 * stops once the alpha passes a bound. The selected or normal look is applied every frame after
 * the fade step and keeps the current alpha.
 */
using UnityEngine;
using System;

[Serializable]
public class UICircle : MonoBehaviour {
    public bool selected = false;
    
    public Color selectedColor = Color.green;
    public Color color = Color.white;
    
    //Sub sprites
    public exSprite outsprite;
    public exSprite insprite;
    
    /// <summary>
    /// Alpha change per second; at 10, a full fade takes about 0.1 seconds.
    /// </summary>
    public float alphaAdd;

    public bool hide = false;
    public bool scale = false;
    
	public virtual void Start () {
        
        // With hide set, both sprites start fully transparent until Show is called.
        if (hide == true) {
            outsprite.color = new Color(outsprite.color.r, outsprite.color.g, outsprite.color.b, 0);
            insprite.color = new Color(insprite.color.r, insprite.color.g, insprite.color.b, 0);
        }
        
	}
    
    public virtual void Show () {
        alphaAdd = 10;
    }
    
    public virtual void Hide () {
        alphaAdd = -10;   
    }
	
	// Update is called once per frame
	public virtual void Update () {
        
        
    
        if (alphaAdd > 0) {
            // Alpha can be written past 1 for one frame. From 0.95 with a 0.016-second frame it
            // becomes 1.11, and on the next frame the else branch clamps it to 1 and stops the
            // fade.
            if (outsprite.color.a < 1) {
                outsprite.color = new Color(outsprite.color.r, outsprite.color.g, outsprite.color.b, outsprite.color.a + alphaAdd * TimerController.deltaTime);
                insprite.color = new Color(insprite.color.r, insprite.color.g, insprite.color.b, outsprite.color.a);
            }
            else {
                outsprite.color = new Color(outsprite.color.r, outsprite.color.g, outsprite.color.b, Mathf.Clamp((float)outsprite.color.a, 0, 1));
                insprite.color = new Color(insprite.color.r, insprite.color.g, insprite.color.b, outsprite.color.a);
                alphaAdd = 0;   
            }
        }
        else if (alphaAdd < 0) {
            // On fading out, alpha can likewise go below 0 for one frame before it is clamped and
            // the fade stops.
            if (outsprite.color.a > 0) {
                outsprite.color = new Color(outsprite.color.r, outsprite.color.g, outsprite.color.b, outsprite.color.a + alphaAdd * TimerController.deltaTime);
                insprite.color = new Color(insprite.color.r, insprite.color.g, insprite.color.b, outsprite.color.a);
            }
            else {
                outsprite.color = new Color(outsprite.color.r, outsprite.color.g, outsprite.color.b, Mathf.Clamp((float)outsprite.color.a, 0, 1));
                insprite.color = new Color(insprite.color.r, insprite.color.g, insprite.color.b, outsprite.color.a);
                alphaAdd = 0;
            }
                
        }
            
            //selected  
            if (selected) { 
                // The stored highlight color's alpha is overwritten with the current fade alpha,
                // so the fade still shows while the marker is selected.
                selectedColor.a = outsprite.color.a;
                outsprite.color = selectedColor;
                insprite.color = selectedColor;

                // Each axis is set separately; the outer sprite grows to 1.4 and the inner to 1.2.
                outsprite.scale = new Vector2(1.4f, outsprite.scale.y);
                outsprite.scale = new Vector2(outsprite.scale.x, 1.4f);
                insprite.scale = new Vector2(1.2f, insprite.scale.y);
                insprite.scale = new Vector2(insprite.scale.x, 1.2f);
            } 
            else {
                // When not selected, the normal color takes the current alpha and both sprites
                // return to scale 1.
                color.a = outsprite.color.a;
                outsprite.color = color;
                insprite.color = color;
                outsprite.scale = new Vector2(1, outsprite.scale.y);
                outsprite.scale = new Vector2(outsprite.scale.x, 1);
                insprite.scale = new Vector2(1, insprite.scale.y);
                insprite.scale = new Vector2(insprite.scale.x, 1);
            }
	}
}
