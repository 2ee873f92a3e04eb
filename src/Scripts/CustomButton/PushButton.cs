/*
 * Tints a button's border, sprites and text gray while CustomButton reports a press that has not
 * left the button area, and white otherwise; this is redone every frame. The outline color of the
 * text is picked by matching the border's texture GUID to a fixed table, and it is recomputed each
 * frame before tinting. When pressed, that outline color is darkened by the GRAY factor. Enable
 * and Disable touch only the border and the single sprite, and Update overwrites both again on the
 * next frame.
 */
using UnityEngine;

[System.Serializable]
public class PushButton : MonoBehaviour
{
	public CustomButton	btn;	
	public exSpriteBorder border;
	public exSprite	exsprite;
	
	public exSpriteBorder[] borders;
	public exSprite[] exsprites;
	public exSpriteFont[] texts;
	
	/// <summary>
	/// Factor that Grayed applies to the red, green and blue channels of the outline color.
	/// </summary>
	private float GRAY = 0.8f;
	
	private Color COLOR_GRAY = new Color(0.8f, 0.8f, 0.8f);
	
	private Color COLOR_OUTLINE_BLUE = new Color(0.21960784f, 0.57254905f, 0.6901961f);
	private Color COLOR_OUTLINE_GREEN = new Color(0.14117648f, 0.7058824f, 0.49019608f);
	private Color COLOR_OUTLINE_GRAY = new Color(0.44705883f, 0.5647059f, 0.44705883f);
	private Color COLOR_OUTLINE_PURPLE = new Color(0.6392157f, 0.2627451f, 0.6745098f);
	private Color COLOR_OUTLINE_RED = new Color(0.6627451f, 0.18431373f, 0.18431373f);
	private Color COLOR_OUTLINE_YELLOW = new Color(0.80784315f, 0.5764706f, 0.07450981f);
	private Color COLOR_OUTLINE_BLACK = new Color(0, 0, 0);

	/// <summary>
	/// Border texture GUIDs, each paired with the outline color of the same name above.
	/// </summary>
	private string BORDER_GUID_BLUE = "56174c5717730254782bfc6e6d4e5f1f";
	private string BORDER_GUID_GREEN = "c1823660dbba2b949967f15337e20a9a";
	private string BORDER_GUID_GRAY = "514264922bdb9435a8e0e39cf8dbdf2b";
	private string BORDER_GUID_PURPLE = "b0e51b77797ef604189c59999343d1f3";
	private string BORDER_GUID_RED = "7cb1c5d8950f4ee4aa72f6a2cd26b2a4";
	private string BORDER_GUID_YELLOW = "e0f416707702a7946bd9bac129cefd99";
	
	/// <summary>
	/// Recomputed each frame by UpdateTextOutlineColor and then read by Update.
	/// </summary>
	private Color textOutlineColor = new Color(0, 0, 0);
	
	public virtual void  Start ()
	{
		UpdateTextOutlineColor();
	}
	public virtual void  Update ()
	{
		UpdateTextOutlineColor();
			
		// Stage 1 with moveOutArea false is the pressed state. Releasing the button, or dragging
		// out of its area, brings back the white tint.
		if(btn.stage == 1 && btn.moveOutArea == false)
		{
			if(border != null)
				border.color = COLOR_GRAY;
				
			if(exsprite != null)
				exsprite.color = COLOR_GRAY;
				
			if(exsprites != null)
			for(int i = 0; i < exsprites.Length; ++i)
			{
				if(exsprites[i] != null)
					exsprites[i].color = COLOR_GRAY;
			}
			
			if(texts != null)
			for(int i = 0; i < texts.Length; ++i)
			{
				if(texts[i] != null)
				{
					texts[i].topColor = COLOR_GRAY;
					texts[i].botColor = COLOR_GRAY;
					if(texts[i].useOutline == true)
					{
						// The outline width is forced to 2 in both states, but only on texts that
						// already have an outline enabled.
						texts[i].outlineWidth = 2;
						texts[i].outlineColor = Grayed(textOutlineColor);
					}
				}
			}
		}
		else
		{
			if(border != null)
				border.color = Color.white;
				
			if(exsprite != null)
				exsprite.color = Color.white;
			
			if(exsprites != null)
			for(int i = 0; i < exsprites.Length; ++i)
			{
				if(exsprites[i] != null)
					exsprites[i].color = Color.white;
			}	

			if(texts != null)
			for(int i = 0; i < texts.Length; ++i)
			{
				if(texts[i] != null)
				{
					texts[i].topColor = Color.white;
					texts[i].botColor = Color.white;
					if(texts[i].useOutline == true)
					{
						texts[i].outlineWidth = 2;
						texts[i].outlineColor = textOutlineColor;
					}
				}
			}
		}
	}
    public virtual void Reset()
    {
		// Reset is Unity's editor callback; here it wires btn to the CustomButton on this
		// GameObject and looks up border and exsprite on that component's GameObject.
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
		border = btn.GetComponent(typeof(exSpriteBorder)) as exSpriteBorder;
		exsprite = btn.GetComponent(typeof(exSprite)) as exSprite;
		
		UpdateTextOutlineColor();
    }
	
	public virtual void  Tap ()
	{
	}
	public virtual void  Release ()
	{
	}
	
	public virtual void  Enable ()
	{
		if(border != null)
			border.color = Color.white;
		
		if(exsprite != null)
			exsprite.color = Color.white;
	}
	public virtual void  Disable ()
	{
		if(border != null)
			border.color = COLOR_GRAY;
			
		if(exsprite != null)
			exsprite.color = COLOR_GRAY;
	}
	
	/// <summary>
	/// Starts from black and changes it only when both texts and border are set. A GUID that
	/// matches no entry leaves the outline black.
	/// </summary>
	private void  UpdateTextOutlineColor ()
	{
		textOutlineColor = COLOR_OUTLINE_BLACK;
		
		if(texts != null && border != null)
		{
			string borderGUID = border.guiBorder.textureGUID;
			
			if(borderGUID == BORDER_GUID_BLUE) textOutlineColor = COLOR_OUTLINE_BLUE;
			else if(borderGUID == BORDER_GUID_GREEN) textOutlineColor = COLOR_OUTLINE_GREEN;
			else if(borderGUID == BORDER_GUID_GRAY) textOutlineColor = COLOR_OUTLINE_GRAY;
			else if(borderGUID == BORDER_GUID_PURPLE) textOutlineColor = COLOR_OUTLINE_PURPLE;
			else if(borderGUID == BORDER_GUID_RED) textOutlineColor = COLOR_OUTLINE_RED;
			else if(borderGUID == BORDER_GUID_YELLOW) textOutlineColor = COLOR_OUTLINE_YELLOW;
		}
	}
	
	/// <summary>
	/// Scales the RGB channels and keeps alpha, so (0.5, 0.5, 0.5, 1) becomes (0.4, 0.4, 0.4, 1).
	/// </summary>
	private Color Grayed(Color _color)
	{
		Color color;
		color.r = _color.r*GRAY;
		color.g = _color.g*GRAY;
		color.b = _color.b*GRAY;
		color.a = _color.a;
		return color;
	}
}
