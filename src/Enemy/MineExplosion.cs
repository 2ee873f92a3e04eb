/*
 * An explosion whose sphere collider grows from radius 0 to maxRange over duration seconds of
 * TimerController time. It hurts each Enemy-tagged object it collides with, then destroys itself.
 */
using System;
using UnityEngine;
[System.Serializable]
public class MineExplosion : MonoBehaviour
{
    public float timer;

    public float duration;

	public float maxRange = 200;

	public float explosionDamage = 200;

    public SphereCollider col;

    public MineExplosion()
    {
        this.maxRange = 200f;
        this.explosionDamage = 200f;
    }



	public void Start()
	{
	}

	public void Update()
	{
		this.timer += TimerController.deltaTime;
		if (this.timer > this.duration)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// E.g. duration 0.5, maxRange 200 and timer 0.25 give radius 100; Destroy takes effect
		// after this frame, so this line still runs.
		this.col.radius = Mathf.Lerp(0, this.maxRange, this.timer / this.duration);
	}

    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            Enemy component = (Enemy)other.gameObject.GetComponent(typeof(Enemy));
            component.Hurt(this.explosionDamage, HurtType.Explosion, WeaponType.None);
        }
    }
}
