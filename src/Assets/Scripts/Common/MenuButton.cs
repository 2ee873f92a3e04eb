/*
 * Tints a button's two layered graphics according to the state of its CustomButton. Awake reads
 * the starting colors from either the exSprite pair or the exSpriteBorder pair, chosen by
 * isSprite, and derives darker hover colors from them. Update then applies the hover or base
 * colors every frame while the button is alive. SetEnabled greys both layers when disabling, and
 * RestoreColor puts the base colors back, because Update skips recoloring whenever btn.alive is
 * false.
 */
using UnityEngine;

[System.Serializable]
public class MenuButton : MonoBehaviour {
	public CustomButton btn;
	
	public Color midColor;
	public Color inColor;
	
	public Color midHoverColor;
	public Color inHoverColor;
	
	public exSpriteBorder midBorder;
	public exSpriteBorder inBorder;
	public exSprite midSprite;
	public exSprite inSprite;
	public bool isSprite;
	
	public virtual void Awake()
	{
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
		
		// The isSprite flag decides which pair of graphics every method reads and writes; the
		// other pair is never touched.
		if(isSprite)
		{
			midColor = midSprite.color; 
			inColor = inSprite.color; 
		}else
		{
			midColor = midBorder.color; 
			inColor = inBorder.color; 
		}
			
		HSBColor t1 = new HSBColor(midColor);
		HSBColor t2 = new HSBColor(inColor);
		
		// Brightness is lowered in HSB space, by 0.5 for the outer layer and 0.15 for the inner.
		// For example, a mid brightness of 0.8 becomes 0.3 on hover.
		t1.b = t1.b-0.5f;
		t2.b = t2.b-0.15f;
		
		midHoverColor = t1.ToColor(); 
		inHoverColor = t2.ToColor(); 
		
		
		
	}
	
	public virtual void Reset()
	{
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
	}
	
	public virtual void Start()
	{
		
	}
	
	public virtual void SetEnabled(bool _alive)
	{
		if(_alive == true)
			btn.SetEnabled(true);
		else
		{
			btn.SetEnabled(false);
			if(isSprite)
			{
				midSprite.color = Color.gray;
				inSprite.color = Color.gray;
				
			}else
			{
				midBorder.color = Color.gray;
				inBorder.color = Color.gray;
			}
		}
	}
	
	public virtual void RestoreColor()
	{
		if(isSprite)
		{
			midSprite.color = midColor; 
			inSprite.color = inColor; 
		}else
		{
			midBorder.color = midColor; 
			inBorder.color = inColor; 
		}
		
	}
	
	public virtual void Update()
	{
		if(btn.alive == false)
			return;
		
		// Stage 1 is treated as hover; every other stage shows the base colors.
		if(btn.stage == 1)
		{
			if(isSprite)
			{
				midSprite.color = midHoverColor; 
				inSprite.color = inHoverColor; 
			}else
			{
				midBorder.color = midHoverColor; 
				inBorder.color = inHoverColor; 
			}
		}
		else
		{
			if(isSprite)
			{
				midSprite.color = midColor; 
				inSprite.color = inColor; 
			}else
			{
				midBorder.color = midColor; 
				inBorder.color = inColor; 
			}
		}
	}
}
