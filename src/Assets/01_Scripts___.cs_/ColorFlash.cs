// Game class missing from the files (ColorFlash): flashes the object's sprites red when hit and fades them back to white.
using UnityEngine;

[System.Serializable]
public class ColorFlash : MonoBehaviour {
	public float fadeSpeed = 5;
	float colorLerp;
	
	public virtual void Flash(){
		colorLerp = 1;
		UpdateColor();
	}
	
	public virtual void Update(){
		if(colorLerp <= 0)
			return;
		colorLerp = Mathf.Max(0, colorLerp - TimerController.deltaTime * fadeSpeed);
		UpdateColor();
	}
	
	void UpdateColor(){
		Component[] sprites = GetComponentsInChildren(typeof(exSprite));
		for(int i = 0; i < sprites.Length; i++)
			(sprites[i] as exSprite).color = Color.Lerp(Color.white, Color.red, colorLerp);
	}
}
