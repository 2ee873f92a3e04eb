/*
 * A timed stamina popup. Display shows the count and locks the back action. At half the interval
 * Update refreshes the count with a scale pop and sound. After the full interval Hide unlocks back
 * and deactivates the object. The stage value 1 means the popup is running.
 */
using UnityEngine;


[System.Serializable]
public class StaminaDisplay : MonoBehaviour{
	public exSpriteFont tStamina;
	private float toggle = 0;
	public float interval = 1;
	private int stage;
	
	public virtual void Display () {
		toggle = 0;
		stage = 1;
		gameObject.SetActive(true);
		int _stamina = StaminaManager.Instance().GetCurrentStamina();
		tStamina.text = "x"+_stamina;
		InputManager.Instance().lockBackAction = true;
	}

	public virtual void Update () {
		if(stage==1) {
			if(toggle < interval) {
				toggle += TimerController.deltaTime;
				// This fires only on the frame where toggle crosses interval/2. For example, with
				// interval 1, the frame taking toggle from 0.48 to 0.52 triggers it once.
				if(toggle >= interval/2 && (toggle - TimerController.deltaTime) <= interval/2) {
					int _stamina = StaminaManager.Instance().GetCurrentStamina();
					iTween.ScaleFrom(tStamina.gameObject, 
						iTween.Hash("x", 2, "y", 2, "time", 0.3f, "easeType", iTween.EaseType.spring));
					tStamina.text = "x"+_stamina;
					
					AudioManager _am = AudioManager.Instance();
					_am.PlaySFX(_am.rankUp);
				}
			} else {
				Hide();
			}
		}
	}
	
	public virtual void Hide () {
		stage = 0;
		InputManager.Instance().lockBackAction = false;
		gameObject.SetActive(false);
	}

}
