/*
 * Timed laser beam that extends, holds and then thins out. Reset starts the cycle, and Update
 * moves it through three stages: it grows the sprite's length, holds it for duration seconds, then
 * shrinks its width until the object deactivates. Trigger contacts damage enemies or the player
 * depending on flag, except during the fading stage.
 */
using UnityEngine;

[System.Serializable]
public class Beam : MonoBehaviour {
	public int damage = 1;
	public int stage;
	public exSprite graphics;
	public float length = 100;
	public float toggle;
	public float duration = 5f;
	public float width;
	public WeaponFlag flag;
	public GameObject boom;
	public WeaponType weaponType = WeaponType.BeamGun;
	public AudioClip hitClip;
	
	public virtual void Awake () {
		graphics = GetComponent(typeof(exSprite)) as exSprite;
	}
	
	public virtual void Start () {
		// Starts collapsed to zero length at full width, and hidden until Reset is called.
		graphics.scale = new Vector2(0, graphics.scale.y);
		graphics.scale = new Vector2(graphics.scale.x, width);
		gameObject.SetActive(false);
	}
	
	public virtual void OnTriggerEnter ( Collider other  ) {
		if (flag == WeaponFlag.Player) {
			if (other.gameObject.CompareTag("Enemy")) {
				// Hit effects spawn on about 80% of contacts and are parented to the enemy so they
				// move with it.
				if (Random.value <= 0.8f) {
					GameObject go = (GameObject)Instantiate(boom,other.transform.position - new Vector3(0,0,0.1f),Quaternion.identity);
					go.transform.parent = other.transform;
					if (hitClip!=null) {
						AudioManager instance = AudioManager.Instance();
						instance.PlaySFX(hitClip);
					}
				}
				// Stage 2 is the fade-out, so a fading beam deals no damage.
				if (stage != 2) {
					Enemy en = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;			
					en.Hurt(damage,HurtType.Beam,weaponType);
				}
			}
		}else if (flag == WeaponFlag.Enemy) {
			if (other.gameObject.CompareTag("Player")) {
				if (stage != 2) {
					PlayerController pc = PlayerController.Instance();
					pc.Hurt(damage,HurtType.Beam);
				}
			}
		}
	}
	
	public virtual void Reset () {
		gameObject.SetActive(true);
		stage = 0;
		toggle = 0;
		graphics.scale = new Vector2(0, graphics.scale.y);
		graphics.scale = new Vector2(graphics.scale.x, width);
	}
	
	public virtual void Update () {
		if (stage == 0) {
			if (graphics.scale.x < length) {
				// Grows by ten lengths per second, so full extension takes about 0.1 s, e.g.
				// length 100 grows at 1000 per second.
				graphics.scale = new Vector2(graphics.scale.x + length*10f * TimerController.deltaTime, graphics.scale.y);
			}else {
				stage = 1;
			}
		}else if (stage == 1) {
			if (toggle >= duration) {
				toggle = 0;
				stage = 2;
			}else {
				toggle += TimerController.deltaTime;
			}
		}else if (stage == 2) {
			if (graphics.scale.y>0	) {
				// Thins by twice the width per second, so the fade lasts about 0.5 s.
				graphics.scale = new Vector2(graphics.scale.x, graphics.scale.y - width *2 * TimerController.deltaTime);
			}else {
				gameObject.SetActive(false);
			}
		}
	}
}
