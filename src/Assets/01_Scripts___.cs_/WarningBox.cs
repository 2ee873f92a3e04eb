/*
 * Plays an alert banner as a state machine in Update. Show plays the clip, sets the box to zero
 * width and 0.5 height, and enters stage 1, which widens it to 32. Stage 2 grows the height to 40
 * and then shows the graphic for the enemy type. Stage 3 blinks the text every flashInterval until
 * interval passes, and stage 4 shrinks the height to 0 and returns to idle stage 0. Reset jumps
 * straight to the hidden idle state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WarningBox : MonoBehaviour {
	public exSprite[] enemyGraphics;
	public EnemyType enemyType;
	public void Awake (){
		HideAll();
		alertbox.renderer.enabled = false;
		alertText.renderer.enabled = false;
	}
	
	public void Start (){
		
	}
	
	public exSprite alertbox;
	public exSpriteFont alertText;
	
	public void Show (EnemyType _type){
		enemyType = _type;
		AudioManager.Instance().PlaySFX(audio.clip);
		alertbox.renderer.enabled = true;
		alertbox.scale = new Vector2(0, alertbox.scale.y);
		alertbox.scale = new Vector2(alertbox.scale.x, 0.5f);
		stage = 1;
	}
	
	public void HideAll (){
		for(int i =0; i< enemyGraphics.Length; i++)
			enemyGraphics[i].gameObject.SetActive(false);
	}
	
	public void Reset (){
		HideAll();
		alertbox.scale = new Vector2(alertbox.scale.x, 0);
		alertText.renderer.enabled = false;
		alertbox.renderer.enabled = false;
		stage = 0;
	}
	
	public void ShowGraphics (){
		// Only the graphic whose index equals the EnemyType value is shown, so enemyGraphics must
		// follow that enum's order.
		for(int i =0; i< enemyGraphics.Length; i++)
			if( i == (int) enemyType)
				enemyGraphics[i].gameObject.SetActive(true);
	}
	
	public float toggle;
	public float interval = 5;
	public int stage;
	public float flashToggle, flashInterval;
	public void Update (){
		if(stage == 1){
			// At 128 per second the width goes from 0 to 32 in 0.25 seconds, and the height from
			// 0.5 to 40 takes about 0.31 seconds.
			if(alertbox.scale.x < 32)
				alertbox.scale = new Vector2(alertbox.scale.x + 128 * TimerController.deltaTime, alertbox.scale.y);
			else
				stage = 2;
		}
		else if(stage == 2){
			if(alertbox.scale.y < 40)
				alertbox.scale = new Vector2(alertbox.scale.x, alertbox.scale.y + 128 * TimerController.deltaTime);
			else{
				stage = 3;
				ShowGraphics();
			}
		}
		else if(stage == 3){

			if(flashToggle < flashInterval)
				flashToggle += TimerController.deltaTime;
			else{
				flashToggle = 0;
				alertText.renderer.enabled = !alertText.renderer.enabled;
			}
			// With the default interval of 5, the banner stays up five seconds; toggle is reset so
			// the next Show gets the full time.
			if(toggle < interval)
				toggle += TimerController.deltaTime;
			else{
				toggle = 0;
				stage = 4;
				HideAll();
				alertText.renderer.enabled = false;
			}
		}
		else if(stage == 4){
			if(alertbox.scale.y > 0)
				alertbox.scale = new Vector2(alertbox.scale.x, alertbox.scale.y - 128 * TimerController.deltaTime);
			else{
				alertbox.scale = new Vector2(alertbox.scale.x, 0);
				alertbox.renderer.enabled = false;
				stage = 0;
			}
		}
	}
}
