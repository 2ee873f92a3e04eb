/*
 * Runs a rainbow effect. Show slides a background in from the right, starts a camera shake and
 * sets stage 1. While stage is 1, Update spawns count rainbow lines every interval. Hide slides
 * the background out to the left, deactivates it and stops the shake. Each line starts at the
 * right screen edge at a random height and with a random width. The X and C keys trigger Show and
 * Hide.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class RainbowGenerator : MonoBehaviour {
	
	public RainbowLine rainbowLinePrefab;
	
	public float toggle = 0f;
	public float interval = 0.1f;
	public float speed = -100;
	public float lifeTime = 1;
	
	public float height = 10;
	public float width = 100;
	
	public int count = 3;
	
	public Color[] colors;
	
	private int stage = 0;
	
	public GameObject background;

	public virtual IEnumerator Show () {
		
		background.SetActive(true);
		
		// Stage is set before the slide, so lines start spawning while the background is still
		// moving in.
		stage = 1;
		
		// These locals hide the fields of the same name. At 5 per unit of deltaTime, the slide
		// takes about 0.2 seconds.
		float toggle = 0;
		float interval = 1;
		
		while(toggle < interval) {
			toggle += 5 * TimerController.deltaTime;	
			
			
			// Viewport x goes from 1 to 0, so the background moves from the right edge to the
			// screen's left edge.
			Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(1-toggle,0.5f,Camera.main.nearClipPlane));
			background.transform.position = 
				new Vector3(pos.x,
						background.transform.position.y,
						background.transform.position.z);
			
			background.transform.position = 
				new Vector3(background.transform.position.x,
				            pos.y,
						background.transform.position.z);
			
			yield return new WaitForEndOfFrame();
		}
		
		
		CameraController.Instance().ShakeCamera(5,10);
	}
	
	public virtual IEnumerator Hide() {
		
		stage = 0;
		
		float toggle = 0;
		float interval = 1;
		
		while(toggle < interval) {
			toggle += 5 * TimerController.deltaTime;	
			
			
			// Viewport x goes from 0 to −1, moving the background one screen width further left
			// before it is hidden.
			Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(-toggle,0.5f,Camera.main.nearClipPlane));
			background.transform.position = 
				new Vector3(pos.x,
					background.transform.position.y,
					background.transform.position.z);
			
			background.transform.position = 
				new Vector3(background.transform.position.x,
				            pos.y,
					background.transform.position.z);
			
			yield return new WaitForEndOfFrame();
		}
		
		
        background.SetActive(false);
		
		CameraController.Instance().StopShakeCamera();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		if (Input.GetKeyDown(KeyCode.X)) {
			StartCoroutine(Show());
		}
		
		if (Input.GetKeyDown(KeyCode.C)) {
			StartCoroutine(Hide());
		}
		
		if(stage==1){
			
			toggle += TimerController.deltaTime;
			
			// The field timer resets to 0 rather than carrying over, so each burst of count lines
			// comes at least interval apart.
			if(toggle > interval) {
				
				toggle = 0;
				
				for(int i=0; i<count; i++) {
					GenerateRainbow();
				}
			}
		}
	}
	
	
	
	public virtual void GenerateRainbow() {
		RainbowLine rainbowLine = GameObject.Instantiate(rainbowLinePrefab) as RainbowLine;
		rainbowLine.transform.parent = transform;
		
		// Viewport (1, random) is a point on the right edge at a random height. Local z is then
		// forced to 0 under this generator.
		Vector3 random = Camera.main.ViewportToWorldPoint(new Vector3(1,Random.value,Camera.main.nearClipPlane));
		rainbowLine.transform.position = new Vector3(random.x,rainbowLine.transform.position.y,rainbowLine.transform.position.z);
		rainbowLine.transform.position = new Vector3(rainbowLine.transform.position.x,random.y,rainbowLine.transform.position.z);
		rainbowLine.transform.localPosition = new Vector3(rainbowLine.transform.localPosition.x,rainbowLine.transform.localPosition.y,0);
		
		rainbowLine.speed = speed;
		rainbowLine.lifeTime = lifeTime;
		
		// Random.Range with integers gives a width of 30–79. It overwrites the width field on
		// every spawn.
		width = Random.Range(30, 80);
		rainbowLine.SetSize(width, height);
		rainbowLine.SetColor(colors[Random.Range(0, colors.Length)]);
	}
}
