// The player's side of a run: builds the current ship from its ShipData, takes hits and heals, dies into the continue count-down
// (CountDownMenu: 6·2^n fish, at most 192, or the paid continue), reborns or ends the game, runs the heal / attack-up buffs and
// tells listeners (gold subship) about kills. damageFactor multiplies the damage of the player's cats and shells.
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
	[System.NonSerialized]
	private static PlayerController instance;

	public Ship ship;
	public Entity ent;
	public Transform myTransform;
	public float damageFactor = 1;
	public bool bossBattle;
	public bool running;				// the ship flies on (distance grows); stopped for bosses and at the level's end
	public int continueCount;
	public float countDnwonToggle;		// seconds left to accept a continue
	public float countDownTime = 5;
	public AudioClip readySound;
	public PlayerBuff healBuff = new HealBuff();
	public PlayerBuff attackUpBuff = new AttackUpBuff();

	bool countingDown;
	bool shipFromPrefab;
	/// <summary>
	/// Multicast delegate built by RegisterEnemyKilled and UnregisterEnemyKilled; it is null while
	/// no listener is registered.
	/// </summary>
	System.Action enemyKilled;

	public static PlayerController Instance()
	{
		// The scene search runs only while nothing is cached, for example before Awake has run.
		if (instance == null)
			instance = FindObjectOfType(typeof(PlayerController)) as PlayerController;
		return instance;
	}

	public virtual void Awake()
	{
		// Once this is set, Instance() returns it without searching the scene.
		instance = this;
		myTransform = transform;
		if (ent == null)
			ent = GetComponent(typeof(Entity)) as Entity;
		healBuff.Awake();
		attackUpBuff.Awake();
	}

	public virtual void GameStart()
	{
		ShipData data = Database.Instance().GetShipByID(GameManager.Instance().GetCurShipID());
		if (data != null && data.prefab != null)
		{
			// Only a ship this controller instantiated itself is destroyed; a ship set in the
			// inspector is kept and reused.
			if (ship != null && shipFromPrefab)
				Destroy(ship.gameObject);
			GameObject go = Instantiate(data.prefab, myTransform.position, Quaternion.identity) as GameObject;
			// Parenting makes the new ship move with this controller's transform.
			go.transform.parent = myTransform;
			ship = go.GetComponent(typeof(Ship)) as Ship;
			shipFromPrefab = true;
		}
		ship.gameObject.SetActive(true);
		if (data != null)
		{
			ship.id = data.id;
			ship.ship = data;
		}
		// The ship's own Entity replaces the controller's, so the alive checks in Hurt, Heal and
		// Die read the ship's entity.
		if (ship.ent != null)
			ent = ship.ent;
		if (ship.collider != null)
			ship.collider.enabled = true;
		ship.LevelUp();
		ship.Init();
		ent.alive = true;
		// Clears any buff still on from the previous run before the new run starts.
		BuffsOff();
		damageFactor = 1;
		continueCount = 0;
		countDnwonToggle = 0;
		countingDown = false;
		bossBattle = false;
		running = true;
	}

	public virtual void Reset()
	{
		BuffsOff();
		damageFactor = 1;
		countingDown = false;
		countDnwonToggle = 0;
		continueCount = 0;
		bossBattle = false;
		running = false;
		// Only a separate ship object is hidden; deactivating this object itself would also stop
		// this Update, and with it the buffs and the count-down.
		if (ship != null && ship.gameObject != gameObject)
			ship.gameObject.SetActive(false);
	}

	void BuffsOff()
	{
		if (healBuff.IsOn())
			healBuff.BuffOff();
		if (attackUpBuff.IsOn())
			attackUpBuff.BuffOff();
	}

	public virtual void Run()
	{
		if (ent != null && ent.alive)
			running = true;
	}

	public virtual void Stop()
	{
		running = false;
	}

	public virtual void Hurt(float _damage, HurtType _type)
	{
		// A dead player ignores hits, so a second hit cannot call Die again.
		if (ship == null || ent == null || !ent.alive)
			return;
		// The ship dies when its Hurt returns false or its HP reaches 0 or less; in the gameplay
		// tutorial HP is set back to 1 instead, so the player cannot die there.
		if (!ship.Hurt(_damage, _type) || ship.HP <= 0)
		{
			TutorialManager tm = TutorialManager.Instance();
			if (tm != null && tm.InTutorial(TutorialStage.Gameplay))
				ship.HP = 1;
			else
				Die();
		}
	}

	public virtual void Heal(float _point)
	{
		if (ship == null || ent == null || !ent.alive)
			return;
		ship.Heal(_point);
		// Caps the healed HP at maxHP.
		ship.HP = Mathf.Min(ship.HP, ship.maxHP);
	}

	public virtual void Die()
	{
		if (ship == null || ent == null || !ent.alive)
			return;
		running = false;
		ship.Die();
		ent.alive = false;
		// In tutorial mode there is no continue menu, and the game ends at once.
		if (EnemyManager.Instance().GetCurGameMode() == GameMode.Tutorial)
		{
			GameOver();
			return;
		}
		// The count-down starts from countDownTime (5 s by default), and Update counts it down.
		countDnwonToggle = countDownTime;
		countingDown = true;
		MenuSystem.Instance().countDownMenu.ShowMenu();
	}

	public virtual void Update()
	{
		healBuff.Update();
		attackUpBuff.Update();
		if (countingDown)
		{
			// This is the scaled frame time, so the count-down holds while Time.timeScale is 0.
			countDnwonToggle -= TimerController.deltaTime;
			if (countDnwonToggle <= 0)
			{
				countDnwonToggle = 0;
				GameOver();
			}
		}
	}

	public virtual void FreezeCountDown()
	{
		// The remaining time is kept, so ResumeCountDown carries on from where it stopped.
		countingDown = false;
	}

	public virtual void ResumeCountDown()
	{
		// Resumes only while the player is dead and time is left; after a rebirth or a game over
		// it stays stopped.
		if (ent != null && !ent.alive && countDnwonToggle > 0)
			countingDown = true;
	}

	public virtual void RebornWithFish()
	{
		// Example: continueCount 0 costs 6 fish, 3 costs 48, 5 costs 192, and 6 would be 384 but
		// is clamped to 192.
		int fish = Mathf.Clamp((int)(Mathf.Pow(2f, continueCount) * 6), 0, 192);
		Database data = Database.Instance();
		if (data.player.GetFish() >= fish)
		{
			data.AddFish(-fish);
			Stats.Analytics.LogEventCount("SpendFish", fish, "Item", "Continue");
			Reborn();
		}
		else
		{
			// The count-down is frozen while the message is shown; "I SEE" resumes it, and "GET
			// NOW" opens the fish panel instead.
			FreezeCountDown();
			MessageManager.Instance().AddYNMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"),
				new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu), new CallableAction(ResumeCountDown));
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		}
	}

	public virtual void Reborn()
	{
		countingDown = false;
		countDnwonToggle = 0;
		// Raising the count makes the next fish continue cost twice as much.
		continueCount++;
		CountDownMenu menu = MenuSystem.Instance().countDownMenu;
		if (menu.gameObject.activeInHierarchy)
			menu.HideMenu();
		ship.Reborn();
		ship.RebornFinish();
		ent.alive = true;
		// During a boss battle the ship stays stopped after its rebirth.
		running = !bossBattle;
		if (DailyMissionManager.Instance() != null)
			DailyMissionManager.Instance().DailyMissionCheck_Reborn();
		Database.Instance().Save();
	}

	public virtual void GameOver()
	{
		// Stopping the count-down first keeps Update from calling GameOver again on the next
		// frames.
		countingDown = false;
		running = false;
		CountDownMenu menu = MenuSystem.Instance().countDownMenu;
		if (menu.gameObject.activeInHierarchy)
			menu.HideMenu();
		GameManager.Instance().GameOver();
	}

	public virtual void HealBuffOn()
	{
		healBuff.BuffOn();
	}

	public virtual void AttackUpBuffOn()
	{
		attackUpBuff.BuffOn();
	}

	public virtual void ReactEnemyKilled()
	{
		if (enemyKilled != null)
			enemyKilled();
	}

	public virtual void RegisterEnemyKilled(System.Action _func)
	{
		enemyKilled += _func;
	}

	public virtual void UnregisterEnemyKilled(System.Action _func)
	{
		enemyKilled -= _func;
	}

	public virtual IEnumerator TakeScreenShot(int _delay)
	{
		yield return Database.Instance().TakeScreenShot((float)_delay);
	}
}
