/*
 * Slides a text bar in from past the right edge of the main camera's view and back out again. Only
 * the x position moves, and the iTween moves ignore time scale so they still run while the game is
 * paused. Hide's tween calls HideAction when it finishes, which clears showing and deactivates the
 * bar.
 */
using UnityEngine;

[System.Serializable]
public class TipBar : MonoBehaviour
{
	public exSpriteFont			text;
	
	private	float				toggle;
	public	float				interval;
	private int					stage								= 0;
	private bool				showing								= false; 
	
	public virtual void Show(string _text)
	{
		// The guard needs both showing and the same text, so a different text while showing
		// restarts the slide-in with the new text.
		if(showing && text.text == _text)//manager may call multiple times
			return;

		// Viewport x 2 is one full view width past the right edge (x 1), so every Show starts
		// off-screen and slides 0.5 s to the edge.
		transform.position 		= new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(2, 1, Camera.main.nearClipPlane)).x, transform.position.y, transform.position.z);
		gameObject.SetActive(true);
		text.text				= _text;
		showing					= true;
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane)).x, 
			"time", 0.5f,  
			"ignoretimescale", true));
	}
	
	public virtual void Hide()
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", Camera.main.ViewportToWorldPoint(new Vector3(2, 1, Camera.main.nearClipPlane)).x, 
			"time", 0.5f,  
			"oncompletetarget", this.gameObject, "oncomplete", "HideAction",
			"ignoretimescale", true));
	}
	
	public virtual void HideAction()
	{
		// showing only turns false here, after the slide-out ends, so a Show with the same text
		// during Hide's tween is ignored.
		showing					= false;
		gameObject.SetActive(false);
	}
}
