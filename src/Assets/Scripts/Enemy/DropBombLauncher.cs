/*
 * Keeps a drop bomb ready under dropBombPosition and, while firing, drops it on the cat slot once
 * every attackInterval seconds. StartFire and StopFire switch the timer on and off. Because Start
 * sets the timer to a full interval, the first firing frame drops at once if a cat slot exists.
 */
using UnityEngine;

[System.Serializable]
public class DropBombLauncher : MonoBehaviour {
	
	public float attackInterval = 6;
	private float attackToggle = 0.0f;
	
	
	private bool firing = false;
	
	public AudioClip launchClip;		
	private GameObject dropBombPrefab;
	
	public DropBomb dropBomb;
	
	public EnemyBomber enemyBomber;
	
	public Transform dropBombPosition;
	
	public virtual void Start () 
	{
		dropBombPrefab = (GameObject)Resources.Load("Enemy/DropBomb", typeof(GameObject));
		// Starting at a full interval makes the first firing frame drop at once.
		attackToggle = attackInterval;
	}
	
	public virtual void Update () 
	{
		if(firing) {
			// With attackInterval 6, the bomb waits until 4 seconds, a bomb is made ready between
			// 4 and 6, and it is dropped from 6. A new bomb is made only when dropBomb reads as
			// null.
			if(attackToggle < attackInterval - 2) {
				attackToggle += TimerController.deltaTime;
			} else if(attackToggle < attackInterval) {
				attackToggle += TimerController.deltaTime;
				if(dropBomb == null) { dropBomb = GenerateDropBomb(); }
			} else {
				if(dropBomb == null) { dropBomb = GenerateDropBomb(); }
				EquipSlot cs = InputManager.Instance().GetCatSlot();
				// With no cat slot the timer stays at or past the interval, so every frame tries
				// again.
				if(cs != null) {
					// Subtracting keeps the overshoot so the drop rhythm does not drift.
					attackToggle -= attackInterval;
					dropBomb.Drop(cs.transform);
				
				}
			}
		}
	}
	
	public virtual void StartFire() 
	{
		firing = true;
	}
	
	public virtual void StopFire() 
	{
		firing = false;
	}
	
	private DropBomb GenerateDropBomb() {
		// The bomb is turned 90 degrees on z and rides on dropBombPosition until Drop unparents
		// it.
		GameObject db = ((GameObject)Instantiate(dropBombPrefab, dropBombPosition.position, Quaternion.Euler(0, 0, 90)));
		db.transform.parent = dropBombPosition;
		return (DropBomb)db.GetComponent(typeof(DropBomb));
	}
}
