/*
 * Base behaviour for an enemy. It holds hit points and takes damage through Hurt. Each frame,
 * Update fades the red hit flash, removes the enemy when it is far from the camera, runs the
 * freeze timer that slows it, and positions its minimap icon. When HP reaches zero, Update
 * explodes the enemy and calls Killed, which pays out score, coins and chain, handles boss
 * rewards, and ends in Die, where the enemy is unregistered from EnemyManager. Start copies maxHP
 * into HP, so SetMaxHP has to run before Start for its value to count.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Enemy : MonoBehaviour
{
	public float HP = 1000;
	/// <summary>
	/// When true, touching a Shield-tagged object does not kill this enemy (see OnTriggerEnter).
	/// </summary>
	public bool ghost = false;
	/// <summary>
	/// Bosses keep the HP bar shown at Start, award a chest, clear other enemies when killed, and
	/// restore the game music when they leave.
	/// </summary>
	public bool boss = false;
	public EnemyType type;
	
	public HPbar bar;
	public Entity ent;
	public Transform icon;
	
	public GameObject boom;
	public GameObject boom_coin;
	public GameObject destroyParts;
	public GameObject[] levelsObj;
	public exSprite[] graphics;
	
	public GameObject deadbody;
	
	public GameObject preview;
	
	public CrashBody crash;
	
	public ParticleEmitter smoke;
	public ICallable tapFunc;
	
	protected AudioManager	am;
	protected ScoreManager 	sm;
	protected EnemyManager em;
	
	protected int score;
	protected int coins;
	
	protected float originSpeed;

	protected float maxHP;
	protected float hitHurt;
	
	protected int level;
	
	/// <summary>
	/// Seconds a freeze lasts after the most recent Freeze hit; each Freeze hit restarts the count
	/// from zero.
	/// </summary>
	float freezeInterval = 0.8f;
	protected float freezeToggle;
	/// <summary>
	/// freezing is the current timed state, while frozen latches on the first freeze so the mission
	/// report is sent once per enemy.
	/// </summary>
	protected bool freezing;

	float speedFactor=1;
	[SerializeField]
	float speed=10;

	
	/// <summary>
	/// Blend from white (0) to red (1). Flash sets it to 1 and Update lowers it by 5 per second, so
	/// a flash fades out in 0.2 s.
	/// </summary>
	protected float colorLerp;
	
	protected bool arrived;
	protected bool frozen;
	
	public virtual int Score{get {return score;}set{score=value;}}
	public virtual int Coins{get {return coins;}set{coins=value;}}
	
	/// <summary>
	/// Seconds left before Update hides the HP bar; every hit resets it to 5.
	/// </summary>
	float barShowTime;
	/// <summary>
	/// Killed withholds coins when this is Suicide.
	/// </summary>
	HurtType lastHurtType = HurtType.None;
	
	public virtual void DisableWeapon(){}
	public virtual void EnableWeapon(){}
	
	public virtual float GetHitHurt(){return hitHurt;}
	public virtual void SetMaxHP(float _maxHP)
	{
		HP = _maxHP;
		maxHP = _maxHP;
	}
	public virtual void Flash(){colorLerp=1;}
	public virtual void UpdateColor()
	{
		for(int i = 0; i < graphics.Length; i++)
			graphics[i].color = Color.Lerp(Color.white, Color.red, colorLerp);
	}
	public virtual void SetColor(Color _color){for(int i = 0; i < graphics.Length; i++)graphics[i].color = _color;}
	
	public virtual void Awake()
	{
		sm = ScoreManager.Instance();
		am = AudioManager.Instance();
		em = EnemyManager.Instance();
	}
	public virtual void Start()
	{
		HP = maxHP;
		if(bar!=null)
		{
			bar.SetValue(HP/maxHP);

			// Non-boss enemies with maxHP under 200 start with the bar hidden until their first
			// hit.
			if(!boss && !(maxHP>=200))
			bar.transform.parent.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Unity calls this in the editor when the component is added or reset; it wires ent from this
	/// object and bar from its children.
	/// </summary>
	public virtual void Reset()
	{
		ent = GetComponent(typeof(Entity)) as Entity;
		bar = GetComponentInChildren(typeof(HPbar)) as HPbar;
	}
	
	
	public virtual void SetSpeedFactor(float _speedFactor){speedFactor = _speedFactor;}
	public virtual void SetOriginSpeed(float _orginSpeed){originSpeed = _orginSpeed;}
	public virtual float GetSpeed(){return speed;}
	
	/// <summary>
	/// True while the enemy is more than em.startDist ahead of the player on x. Hurt ignores all
	/// damage in that case.
	/// </summary>
	public virtual bool CheckDistance(){
		EnemyManager em = EnemyManager.Instance();
		PlayerController pc = PlayerController.Instance();
		float dist = transform.position.x - pc.transform.position.x;
		return (dist > em.startDist) ? true : false;
	
	}
	
	public virtual void Hurt(float _damage, HurtType _type, WeaponType _weapon)
	{
		if(CheckDistance())return ;
		
		// No damage is taken while the game is paused at timeScale 0.
		if(Time.timeScale==0)return ;
		float factor=1;

		// A Freeze hit restarts the freeze timer and tints the sprites light blue. Other hits
		// flash red only when the enemy is not freezing, so the blue tint is kept.
		if(_type == HurtType.Freeze)
		{
			freezeToggle = 0;
			freezing = true;
			if(!frozen)
			{
				frozen = true;
				MissionManager.Instance().ReportFreezeEnemy(type);
			}
			SetColor(new Color(100f/255,200f/255,1));
		}

		else if(!freezing)Flash();
		// While freezing, factor doubles the damage used in the threshold test below; HP itself
		// drops by the plain damage.
		if(freezing)factor = 2;
		else factor = 1;
		lastHurtType = _type; 		
		HP-= _damage;
		if(bar!=null)bar.SetValue(HP/maxHP);
		ScoreManager.Instance().Damage(_damage, _type);
		
		if(bar!=null){
			bar.transform.parent.gameObject.SetActive(true);
			barShowTime = 5;
		}
		// Fires when this hit carries HP across 30% of maxHP. Example: maxHP 1000, HP 320, damage
		// 40 gives HP 280, which is below 300, while 320 was above 300, so the damage explosion
		// and smoke start.
		if(HP<0.3f*maxHP && HP+_damage*factor > 0.3f*maxHP)
		{
			DamageExplode();
			if(smoke!=null)smoke.emit = true;

			
		}
		
		// Weapon kill credit is reported here once HP is negative; the death itself is handled in
		// Update.
		if(HP <0 && _weapon!=WeaponType.None) 
			MissionManager.Instance().ReportEnemyKilledWithWeapon(type, _weapon);
	}

	/// <summary>
	/// The cast truncates toward zero: coins 7 with factor 1.5 becomes 10.
	/// </summary>
	public virtual void SetCoinsFactor(float _coinsFactor){coins = (int)(coins*_coinsFactor);}
	
	/// <summary>
	/// The level is floored and clamped at 0. Every non-null levelsObj entry is shown at level 1 or
	/// above and hidden at level 0.
	/// </summary>
	public virtual void LevelUp(float _level)
	{
		level = (int)Mathf.Floor(_level);
		if(level<0)level = 0;
		for(int i=0; i<levelsObj.Length ; i++)
		{
			if(level>=1)
			{
				if(levelsObj[i]!=null)levelsObj[i].SetActive(true);
			}
			else
			{
				if(levelsObj[i]!=null)levelsObj[i].SetActive(false);
			}
		}
	}
	public virtual void OnDestroy()
	{
		if(icon!=null)
			Destroy(icon.gameObject);
	}
	
	/// <summary>
	/// Shared exit for killed and escaped enemies. A boss switches the music back to gameBGM and
	/// sets the player running again.
	/// </summary>
	public virtual void Die()
	{
		if(boss)
		{
			
			GameManager.Instance().bgm.Stop();
			GameManager.Instance().bgm.clip = GameManager.Instance().gameBGM;
			GameManager.Instance().bgm.Play();
			
			PlayerController.Instance().bossBattle = false;
			PlayerController.Instance().Run();
		}
		em.RemoveEnemy(this);
		
	}
	/// <summary>
	/// Score is always added, and chest, UI and DestroyAllEnemies run for bosses before Die.
	/// </summary>
	public virtual void Killed()
	{
		// ui update.
		sm.AddScore(score);
		if(lastHurtType != HurtType.Suicide)sm.AddCoins(coins);
		
		PlayerController.Instance().ReactEnemyKilled();
		
		// chain!!
		sm.AddChain();
		if(boom_coin!=null)
		{
			Instantiate(boom_coin, ent.myTransform.position, Quaternion.identity);
			// BunesShip and boss kills play the second money clip; all others play the first.
			if(type == EnemyType.BunesShip || boss)am.PlaySFX(am.moneyClip[1]);
			else am.PlaySFX(am.moneyClip[0]);
		}
		
		
		if(boss)
		{
			ChestManager.Instance().AddChestByEnemyBoss(type);
			MenuSystem.Instance().inGameUI.OnChestAdd(ent.myTransform);
			EnemyManager.Instance().DestroyAllEnemies();
		}
		
		
		
		Die();

		// mission last!!
		MissionManager.Instance().ReportEnemyKilled(type);
		if(freezing)MissionManager.Instance().ReportEnemyFrozenKilled(type);
		
	}

	public virtual void Update()
	{
		// Nothing runs once ent.alive is false, which also keeps Killed from running twice.
		if(ent.alive)
		{
			if(colorLerp>0)
			{
				colorLerp-=TimerController.deltaTime*5;
				// Clamping to 0 makes the final UpdateColor set the sprites back to exactly white.
				if(colorLerp<=0)
				{	
					colorLerp = 0;
					UpdateColor();
				}
				else
				{
					UpdateColor();
				}
			}
			
			// remove enemy coz it far from screen...
			if(ent.myTransform.position.x - Camera.main.transform.position.x < -1200 ||
				ent.myTransform.position.y < -800 ||
				ent.myTransform.position.y > 800||
			   ent.myTransform.position.x - Camera.main.transform.position.x > 2500
			   )
			{
				// for mission.
				MissionManager.Instance().ReportEnemyRun();
				// An escaping enemy breaks the player's chain and leaves through Die without any
				// score or coins.
				ScoreManager.Instance().ResetChain();
				Die();
			}
			if(icon!=null)
			{
				
				// The icon is hidden each frame, but its position is still mapped: x = (localX +
				// 3200) / 6.88 and y = localY / 15. For example, localX 0 gives x of about 465.
				icon.gameObject.SetActive(false);
				float x = (ent.myTransform.localPosition.x+3200)/6.88f;
				icon.localPosition = new Vector3(x,icon.localPosition.y,icon.localPosition.z);
				float y = ent.myTransform.localPosition.y/15;
				icon.localPosition = new Vector3(icon.localPosition.x, y, icon.localPosition.z);
			}
			// The timer counts up to freezeInterval, then clears freezing and resets the tint to
			// white. While frozen, speed is 40% of originSpeed*speedFactor: 100 * 1 gives 40.
			if(freezing)
			{
				if(freezeToggle<freezeInterval)freezeToggle+=TimerController.deltaTime;
				else
				{
					freezeToggle = 0;
					freezing = false;
					SetColor(Color.white);
				}
				speed = originSpeed*speedFactor*0.4f;
			}
			else
			{
				speed = originSpeed*speedFactor;
			}
			
			// HP is clamped to 0. The boom object from Explode becomes the parent of deadbody and
			// gets an Entity with downward acceleration, so the body falls with it. alive is
			// cleared before Killed.
			if(HP<=0)
			{
				HP = 0;
				GameObject gimmic = Explode();
				if(deadbody!=null && gimmic!=null)
				{
					deadbody.transform.parent = gimmic.transform;
					Entity ent = gimmic.AddComponent(typeof(Entity)) as Entity;
					ent.acceleration.y = -3;
				}
			
				ent.alive = false;
				Killed();
			}
			
			if(bar!=null)bar.SetValue(HP/maxHP);
			// Once barShowTime runs out, the bar is hidden every frame until the next hit.
			if(barShowTime>0)			barShowTime-= TimerController.deltaTime;
			else if(bar!=null)	bar.transform.parent.gameObject.SetActive(false);
		}

	}

   /// <summary>
   /// Setting HP to -1 bypasses Hurt, so no weapon credit is given; the next Update kills the
   /// enemy.
   /// </summary>
   public virtual void OnTriggerEnter(Collider other) {
       GameObject gb = other.gameObject;
       if (gb.CompareTag("Shield") && ! ghost ) {
            HP = -1;
       }
   }
	/// <summary>
	/// Movement switches from CustomPath to UpDownPath.
	/// </summary>
	public virtual void StopPath()
	{
		Component cp = GetComponent(typeof(CustomPath)) as Component;
		GameObject.Destroy(cp);
		gameObject.AddComponent(typeof(UpDownPath));
	}

	public virtual void DamageExplode()
	{
		am.PlaySFX(am.explosion[Random.Range(0, am.explosion.Length)]);
		if(boom!=null)
		{
	    	GameObject gb = Instantiate(boom, ent.myTransform.position + new Vector3(0,0,-1), Quaternion.identity) as GameObject;
		}
	}
	/// <summary>
	/// Returns the spawned boom object, or null when boom is unset. destroyParts always spawn when
	/// EnemyManager has a mouthTarget, and otherwise spawn half the time.
	/// </summary>
	public virtual GameObject Explode()
	{
		am.PlaySFX(am.explosion[Random.Range(0, am.explosion.Length)]);
		GameObject g = null;
		if(boom!=null)
		{
	    	 g = Instantiate(boom, ent.myTransform.position + new Vector3(0,0,-1), Quaternion.identity) as GameObject;
		}
		// Passes the per-frame displacement from GetVelocity and a random strength from 1 to 1.5.
		if(crash!=null)crash.Crash(ent.GetVelocity(), Random.Range(1f, 1.5f));
		if(destroyParts!=null)
		{
			if(EnemyManager.Instance().mouthTarget!=null)
			{
				Instantiate(destroyParts, ent.myTransform.position, Quaternion.identity);
			}
			else
			{
				if(Random.value < 0.5f)Instantiate(destroyParts, ent.myTransform.position, Quaternion.identity);
			}
		}
		return g;
	
	}

	public virtual bool GetIsFreezing() {return freezing;}
	
	
	public virtual void Main(){}
}
