/*
 * Reusable explosion. Reset moves it to a transform and bursts its particles. For `interval`
 * seconds (stage 0) its trigger damages enemies or the player, chosen by flag. In stage 1 it waits
 * for the particles to die, then deactivates itself for reuse or destroys itself when toDestroy is
 * set.
 */
using UnityEngine;

public class DamageExplosion : MonoBehaviour 
{
	public Transform					myTransform;

	public int							stage;

	public WeaponFlag					flag;
	public int							damage						= 1;
	public bool							toDestroy;

	public ParticleEmitter				boom;

	public float						toggle;
	public float						interval					= 0.6f;

	public void Awake()
	{
	}
	
	/// <summary>
	/// Call this to reuse the explosion. It reactivates the object, restarts the damage window and
	/// emits a new particle burst at the given position.
	/// </summary>
	public void Reset(Transform _t)
	{
		gameObject.SetActive(true);

		myTransform.position = _t.position;
		boom.transform.position = myTransform.position;

		stage = 0;

		boom.Emit();
		toggle = 0;
	}

	// Use this for initialization
	public void Start () 
	{
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Toggle
		if (stage == 0)
		{
			// The damage window is timed with the game's frame time. With interval 0.6 at 60
			// frames per second, that is about 36 frames.
			if (toggle < interval)
				toggle += TimerController.deltaTime;
			else
				stage = 1;
		}
		// Delete
		else if (stage == 1)
		{
			// Hiding is delayed until every emitted particle has died, so the visual finishes even
			// after damage has stopped.
			if (boom.particleCount == 0)
			{
				if (toDestroy)
					Destroy(this.gameObject);
				else
					gameObject.SetActive(false);
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only stage 0 deals damage, so contacts after the window has closed are ignored.
		if (stage != 0)
			return;

		if (flag == WeaponFlag.Player)
		{
			if (other.gameObject.CompareTag("Enemy"))
			{
				Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
				e.Hurt((float)damage, HurtType.Explosion, WeaponType.BarrageLauncher);
			}
		}
		else if (flag == WeaponFlag.Enemy)
		{
			if (other.gameObject.CompareTag("Player"))
			{
				PlayerController p = other.gameObject.GetComponent(typeof(PlayerController)) as PlayerController;
				
				p.Hurt((float)damage, HurtType.Explosion);
			}
		}
	}
}
