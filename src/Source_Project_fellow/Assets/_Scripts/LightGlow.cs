/*
 * Shows a light glow by activating its object and fading each flare in over 0.5 with ping-pong on.
 * ShowSmall scales flares to 2 and ShowBig to 3. Hide only deactivates the object.
 */
using UnityEngine;

[System.Serializable]
public class LightGlow : MonoBehaviour {
	
	public GameObject[] lightGlows;
	public AlphaChange[] flares;
	
	public virtual void Awake ()
	{

	}

	public virtual void ShowSmall() {
		gameObject.SetActive(true);
		
		for(int i=0; i<flares.Length; i++) {
			flares[i].FadeIn(0.5f);
			flares[i].pingPong = true;
			
			flares[i].exsprite.scale = new Vector2(2, flares[i].exsprite.scale.y);
			flares[i].exsprite.scale = new Vector2(flares[i].exsprite.scale.x, 2);
		}
	}
	
	public virtual void ShowBig() {
		gameObject.SetActive(true);
		
		for(int i=0; i<flares.Length; i++) {
			flares[i].FadeIn(0.5f);
			flares[i].pingPong = true;
			
			flares[i].exsprite.scale = new Vector2(3, flares[i].exsprite.scale.y);
			flares[i].exsprite.scale = new Vector2(flares[i].exsprite.scale.x, 3);
		}
	}
	
	public virtual void Hide() {
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
	}
}
