/*
 * Drives a laser enemy that starts a repeating attack once the player touches its trigger. Every
 * fireInterval seconds of TimerController time it hurts the cat in the slot that InputManager
 * returns and shows a beam aimed at that slot for 0.3 seconds. A stage field links the three
 * methods: OnTriggerEnter moves it from 0 to 1, and Update only counts time in stage 1. Fire holds
 * it at 2 while the beam shows, which pauses the countdown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyLaserGun : MonoBehaviour {

	public AudioClip fireClip;
	/// <summary>
	/// Time gathered toward the next shot; Update keeps the part that runs past fireInterval.
	/// </summary>
	private float toggle = 0;
	public float fireInterval = 0.5f;
	public exSpriteAnimation enemyAnimation;
	private int stage = 0;
	private float actionToggle = 0;
	public float actionInterval = 0.5f;
	public Transform lighteningObj;
	public exSpriteAnimation lighteningAnimation;
	public exSprite lightening;
	public float damage = 3;

	public IEnumerator Fire() {
		EquipSlot es = InputManager.Instance().GetCatSlot();
		if(es != null) {
			AudioManager.Instance().PlaySFX(fireClip);
		}
		else {
			// With no slot the coroutine ends here, stage stays 1 and the countdown keeps running.
			yield break;
		}
		if (es.cat != null) {
			es.cat.Hurt(damage);
		}
		stage = 2;
		enemyAnimation.SetFrame("Jetpack" , 1);
		lighteningObj.gameObject.SetActive(true);

		LightenningToTarget(es.transform);
		
		yield return new WaitForSeconds(.3f);

		stage = 1;
		enemyAnimation.SetFrame("Jetpack" , 0);
		lighteningObj.gameObject.SetActive(false);
	}

	public void LightenningToTarget(Transform _target) {
		lightening.gameObject.SetActive(true);		
		Vector3 targetDist = _target.position - lighteningAnimation.transform.position;

		// Vector3.Angle gives 0 to 180 degrees from straight up; the sign of x picks the turn
		// direction, with positive z for a target to the left.
		float angle = Vector3.Angle(targetDist, Vector3.up);
		if (targetDist.x <= 0) {
			Vector3 newAngle = lighteningObj.eulerAngles;
			newAngle.z = angle;
			lighteningObj.eulerAngles = newAngle;
		} else {
			Vector3 newAngle = lighteningObj.eulerAngles;
			newAngle.z = -angle;
			lighteningObj.eulerAngles = newAngle;
		}
		// Beam length follows the distance, e.g. a distance of 500 units gives a scale of 1.
		float lenth = targetDist.magnitude * 0.002f;
		Vector2 newScale = lightening.scale;
		newScale.x = lenth;
		lightening.scale = newScale;

		// Copies x into y so the beam scales evenly.
		float tempX = lightening.scale.x;
		Vector2 newScale2 = lightening.scale;
		newScale2.y = tempX;
		lightening.scale = newScale2;

		lighteningAnimation.PlayDefault();
	}


	public void Update (){
		if (stage == 1) {  // start fire
			if (toggle < fireInterval) {
				toggle += TimerController.deltaTime;
			}
			else {
				// Keeps the overshoot: with fireInterval 0.5, toggle 0.51 and deltaTime 0.02 this
				// leaves 0.03 toward the next shot.
				toggle += TimerController.deltaTime;
				toggle -= fireInterval;
				StartCoroutine(Fire());
			}
		}
	}
	public void OnTriggerEnter(Collider _other) {
		if (stage != 0)	return;

		if (_other.CompareTag("Player")) {
			stage = 1;
		}


	}
}
