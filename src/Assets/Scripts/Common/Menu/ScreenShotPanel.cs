/*
 * Shows a thumbnail of the database's stored screenshot on the result screen. UpdateScreenShot
 * takes its own copy of the texture, destroying any earlier copy, and sizes the sprite and frame
 * to the image's aspect ratio. The back button then toggles between ShowMenu, which zooms the
 * panel to the centre at triple scale over a fade, and HideMenu, which tweens it back to the
 * position saved in Start.
 */
using UnityEngine;

[System.Serializable]
public class ScreenShotPanel : BasePanel
{
	public GameObject screenShotSprite;	
	public exSpriteBorder screenShotOut;
	
	public Texture2D curTex;
	
	public Vector3 curPosition;
	
	public override void Start()
	{
		// The resting local position is recorded once so HideMenu can tween back to it.
		curPosition = this.transform.localPosition;
	}
	
	public virtual Texture2D GetTexture()
	{
		return curTex;
	}
	
	public virtual void DestroyTexture()
	{
		if(curTex != null)
		{
			// The copy is destroyed and the sprite and frame are shrunk to 1 by 1.
			GameObject.Destroy(curTex);			
			curTex = null;
			screenShotSprite.renderer.material.mainTexture = null;
			screenShotOut.width = 1;
			screenShotOut.height = 1;
		}
	}
	
	public virtual void UpdateScreenShot()
	{
		if(curTex != null)
		{
			GameObject.Destroy(curTex);			
			curTex = null;
		}
		
		if(Database.Instance().GetScreenShot() == null)
		{
			this.gameObject.SetActive(false);
		}
		else 
		{
			// Instantiate makes a separate copy of the stored screenshot, so destroying curTex
			// later leaves the database's texture alone.
			curTex = (Texture2D)GameObject.Instantiate(Database.Instance().GetScreenShot());
			
			
			if(curTex == null)
			{
				this.gameObject.SetActive(false);
				return;
			}
			else
				this.gameObject.SetActive(true);
		
			screenShotSprite.renderer.material.mainTexture = curTex;
			
			// Sprite height stays 25 and width follows the aspect ratio. For example, a 1920 by
			// 1080 shot gives about 44.4, and its frame becomes 480 by 270.
			float newWidth = 25f * curTex.width / curTex.height;
			
			screenShotSprite.transform.localScale = screenShotSprite.transform.localScale.SetX(newWidth);
			
			screenShotSprite.transform.localScale = screenShotSprite.transform.localScale.SetZ(25);

			screenShotOut.width = (270 * curTex.width * 1f) / curTex.height;
			screenShotOut.height = 270;
			// A tap on the thumbnail's back button opens the enlarged view.
			backBtn.releaseFunc = new CallableAction(ShowMenu);
		}
	}
	
	public override void ShowMenu()
	{
		if(bgFade != null)
			bgFade.Hide();
		bgFade = cc.ShowFade(this.transform.position.z + 5);
		bgFade.transform.parent = transform;
		
		// The panel moves to local x 0, y 0, z -20, straightens its tilt to 0 and scales to 3
		// times, all over 0.5 seconds.
		iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "x", 0, "y", 0, "z", -20, "time", 0.5f));
		iTween.RotateTo(this.gameObject, iTween.Hash("z", 0, "time", 0.5f));
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 3, "y", 3, "time", 0.5f));
		
		InputManager.Instance().AddBackFunction(new CallableAction(HideMenu));
		
		// While enlarged, the same button closes the view, and HideMenu points it back at
		// ShowMenu.
		backBtn.releaseFunc = new CallableAction(HideMenu);
	}	
	
	public override void HideMenu()
	{
		if(bgFade != null)
			bgFade.Hide();
		
		// The panel returns to its saved position with a z tilt of 10 and a scale of 1.
		iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "position", curPosition, "time", 0.5f));
		iTween.RotateTo(this.gameObject, iTween.Hash("z", 10, "time", 0.5f));
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.5f));
		
		InputManager.Instance().RemoveBackFunction(new CallableAction(HideMenu));
		
		backBtn.releaseFunc = new CallableAction(ShowMenu);
	}
}
