/*
 * Shows a short text label beside a target transform for up to three seconds of real time. Show
 * sets the text, target and offset, restarts the timer and positions the panel at once. Update
 * then tracks the target each frame. The label is placed on the side of the target nearer the
 * camera's centre, and the frame and background are resized to the text width. The panel hides
 * itself when the time is up or the target is gone or inactive.
 */
using UnityEngine;

[System.Serializable]
public class FloatingPanel : MonoBehaviour {
	
	public exSpriteBorder frame;
	public exSpriteFont text;
	public exSprite bg;

	private float SHOW_INTERVAL 	= 3.0f;
	
	private float BORDER_WIDTH		= 5f;
	private float TEXT_MARGIN		= 30f;
	private float BG_WIDTH			= 128f;
	///////Variables///////////
	float toggle;
	
	Vector3 offSet;
	Transform trsfrm;
	///////Functions///////////
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		UpdatePanel();
	}
	
	public virtual void Show(string _text, Transform _trsfrm, Vector3 _offSet) {
		text.text	= _text;
		trsfrm	= _trsfrm;
		offSet		= _offSet;
		gameObject.SetActive(true);
		// The timer restarts so a repeated Show gets a full three seconds again.
		toggle = 0;
		
		UpdatePanel();
	}
	
	void  UpdatePanel (){
		if(gameObject.activeInHierarchy)
		{
			// Any of these failing hides the panel and clears the timer, so a destroyed or
			// disabled target also closes it.
			if(toggle < SHOW_INTERVAL && trsfrm != null && trsfrm.gameObject.activeInHierarchy)
			{
				// Real delta time keeps the panel ticking when game time is slowed or paused.
				toggle += TimerController.realDeltaTime;
				// Dividing the rendered bounds by the text's world x scale gives its width in
				// unscaled units, matching the frame and background sizes.
				float textWidth = ((text).renderer.bounds.size / (text).transform.lossyScale.x).x;
				// A target left of the camera gets the panel on its right, and one on the right
				// gets it on its left, so the label leans toward screen centre.
				if (trsfrm.position.x < CameraController.Instance()
					.transform.position.x)
				{
					(transform).position = trsfrm.position + new Vector3(BORDER_WIDTH + TEXT_MARGIN + textWidth/2,0,-5f) + offSet;
				}
				else
				{
					(transform).position = trsfrm.position + new Vector3(-BORDER_WIDTH - TEXT_MARGIN - textWidth/2,0,-5f) + offSet;
				}
				
				// Local z is forced to at most -90 so the panel draws in front; a local z of -5 is
				// moved by -85 to -90.
				if ((transform).localPosition.z > -90){
                    (transform).localPosition = (transform).localPosition + new Vector3(0f, 0f, -90f - ((transform).localPosition).z);
                }
				
				
				// The frame wraps the text with margin and border on both sides: 100 units of text
				// gives 100 + 35*2 = 170.
				frame.width = textWidth + (TEXT_MARGIN + BORDER_WIDTH) * 2;
				// The background covers text plus both margins, scaled against its 128-unit base:
				// 100 units of text gives 160/128 = 1.25.
				bg.scale = new Vector2((textWidth + TEXT_MARGIN * 2) / BG_WIDTH, bg.scale.y);
			}
			else
			{
				toggle = 0;
				gameObject.SetActive(false);
			}
		}
	}
	
	
}
