/*
 * Manages a cat's energy. lifeTimer counts drained time upward at dropRate per second toward
 * lifeTime, and reaching lifeTime calls Die. Hurt, AddEnergy and PowerUp move the timer. The
 * remaining fraction drives the HP bar, speech-bubble lines at fixed thresholds and a one-time AI
 * alert. Owner-specific behaviour is plugged in through the Action fields. Preview cats skip the
 * per-frame update, dying and replacement.
 */
using UnityEngine;

public class CatController : MonoBehaviour
{
	/// <summary>
	/// Both are invoked directly by LevelUp and SetTarget, so they must be assigned before either
	/// runs.
	/// </summary>
	public System.Action				levelUpFunc;
	public System.Action				setTargetFunc;

	public int 							level;
	public Entity 						target;
	public GameObject 					speechBubble;
	public exSpriteFont 				text;
	
	private Entity						ent;

	public string[]						happyWords;
	public string[]						sadWords;
	public string[]						angryWords;
	public string[]						normalWords;
	
	/// <summary>
	/// Word indexes are chosen once in Start, so each cat always repeats the same line for a given
	/// mood.
	/// </summary>
	private int							happy 						= 0;
	private int							sad 						= 0;
	private int							angry 						= 0;
	private int							normal 						= 0;

	// Alert
	public exSpriteAnimation			fire;
	private bool						alert						= false;
	private bool						powerUp						= false;

	private float						maxLifeTime					= 30.0f;
	/// <summary>
	/// lifeTimer is drained time, not remaining energy; remaining energy is lifeTime - lifeTimer.
	/// </summary>
	private float						lifeTimer					= 0.0f;
	private float						lifeTime					= 30.0f;
	/// <summary>
	/// Multiplies frame time when draining. At 1.0, a full bar empties in lifeTime seconds, 30 by
	/// default.
	/// </summary>
	private float						dropRate					= 1.0f;

	// Die
	public GameObject					deadBody					= null;
	public System.Action				dieFunc						= null;
	
	// Text
	private bool						textOn						= false;
	private float						textToggle					= 0;
	private float						textInterval				= 0;
	
	// Mood
	public float						MoodRate					{ get; set; }
	private int							rank						= 0;
	public GameObject[]					catRank;

	public System.Action				powerUpFunc;
	public System.Action				powerDownFunc;
	
	private AudioManager				am;
	private AIManager					AI;

	public HPbar						bar;

	public exSprite[]					graphics;
	public exSprite						avatar;
	public GameObject					preview;
	public GameObject					attackPreview;
	public bool							isCatPreview				= false;
	
	protected float						colorLerp					= 0;

	private float						energyBarPercent			= 0;
	
	// Life Time
	public float LifeTime
	{
		get { return lifeTime; }
		set { lifeTime = value; }
	}
	
	// Drop Rate
	public float DropRate
	{
		get { return dropRate; }
		set { dropRate = value; }
	}
	
	// Flash
	public void Flash()
	{
		colorLerp = 1.0f;
	}
	
	// Low Health?
	public bool LowHealth()
	{
		// True once more than two thirds is drained. With lifeTime 30, that means lifeTimer above
		// 20.
		return lifeTimer > (lifeTime * 2.0f / 3.0f) ? true : false;
	}
	
	// Update Color By Color Lerp
	public void UpdateColor()
	{
		for (int i = 0; i < graphics.Length; i++)
			graphics[i].color = Color.Lerp(Color.white, Color.red, colorLerp);
	}
	
	// Set Color To Graphics
	public void SetColor(Color _color)
	{
		for (int i = 0; i < graphics.Length; i++)
			graphics[i].color = _color;
	}
	
	// Level Up
	public void LevelUp(int _level)
	{
		// During the gameplay tutorial the requested level is ignored and forced to 0.
		if (TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
			level = 0;
		else
			level = _level;

		levelUpFunc();
	}
	
	// Set Target To Cat
	public void SetTarget(Entity _target)
	{
		// A null target is ignored: the old target is kept and setTargetFunc is not called.
		if (_target != null)
		{
			target = _target;
			setTargetFunc();
		}
	}
	
	// Awake
	public void Awake()
	{
		am = AudioManager.Instance();
		AI = AIManager.Instance();

		ent = GetComponent("Entity") as Entity;

		if (speechBubble != null)
			speechBubble.SetActive(false);
		
		if (fire != null)
			fire.gameObject.SetActive(false);

		if (!isCatPreview)
		{
			for (int i = 0; i < catRank.Length; i++)
				catRank[i].SetActive(false);
		}
	}
	
	// Start
	public void Start()
	{
		// Random.Range with ints excludes the maximum, so each index is valid. Each word array
		// needs at least one entry for the lookups in Update.
		happy = UnityEngine.Random.Range(0, happyWords.Length);
		sad = UnityEngine.Random.Range(0, sadWords.Length);
		angry = UnityEngine.Random.Range(0, angryWords.Length);
		normal = UnityEngine.Random.Range(0, normalWords.Length);

		if (UnityEngine.Random.value > 0.5f)
			am.PlayVoiceClips(am.catDragClip);
	}

	// Init
	public void Init(WeaponType _weaponType)
	{
		WeaponManager w = WeaponManager.Instance();

		// Initiate Stats
		if (w.catsMoodOn)
		{
			// Initiate Mood Rate
			if (w.weapons[(int)_weaponType].mood == 0)		// Normal
				MoodRate = 1.0f;
			else if (w.weapons[(int)_weaponType].mood == 1)	// Angry
				MoodRate = 0.75f;
			else if (w.weapons[(int)_weaponType].mood == 2)	// Happy
				MoodRate = 1.5f;
			
			// Initiate Stats By Mood Rate
			lifeTime = maxLifeTime;
			dropRate = MoodRate;
		}
		else
		{
			lifeTime = maxLifeTime;
			MoodRate = 1.0f;
			
			dropRate = 1.0f;
		}

		// Initiate Energy Bar Percent
		energyBarPercent = 1.0f;
	}
	
	// Get Energy
	public float GetEnergy()
	{
		// Example: lifeTime 30 with lifeTimer 12 leaves 18 energy.
		return lifeTime - lifeTimer;
	}
	
	// Add Energy
	public void AddEnergy(float _energy)
	{
		// Energy is added by reducing drained time, clamped so the bar can neither overfill nor go
		// below empty.
		lifeTimer -= _energy;
		lifeTimer = Mathf.Clamp(lifeTimer, 0.0f, lifeTime);
	}
	
	// Full Energy
	public void FullEnergy()
	{
		lifeTimer = 0;
	}
	
	// Hurt
	public void Hurt(float _damage)
	{
		lifeTimer += _damage;
		lifeTimer = Mathf.Clamp(lifeTimer, 0.0f, lifeTime);

		// Flash sets the red tint to full, and Update fades it at 5 per second, so it lasts about
		// 0.2 seconds.
		Flash();
		
		if (!isCatPreview)
			ShowText(">_<", 0.5f, true);
	}
	
	// Get Alert
	public bool GetAlert()
	{
		return alert;
	}

	// Update
	public void Update()
	{
		if (isCatPreview)
			return;

		// Once the timer reaches lifeTime, Die runs instead of advancing the timer further.
		if (lifeTimer < lifeTime)
			lifeTimer += dropRate * TimerController.deltaTime;
		else
			Die();
		
		if (colorLerp > 0)
		{
			colorLerp -= TimerController.deltaTime * 5.0f;
			
			// The tint is clamped to zero and painted one last time so the graphics end pure
			// white, not slightly red.
			if (colorLerp <= 0)
			{
				colorLerp = 0;
				UpdateColor();
			}
			else
				UpdateColor();
		}
		
		// Example: lifeTimer 24 of 30 gives a bar at 0.2.
		energyBarPercent = 1.0f - (lifeTimer / lifeTime);
		bar.SetValue(energyBarPercent);

		// Alert
		if (AI != null && InputManager.Instance().AIOn)
		{
			// The alert latches once more than 80% is drained; no method here clears it. If
			// powered up at that moment, the AI's weapons are updated once.
			if (lifeTimer > lifeTime * 0.8f && !alert)
			{
				alert = true;
				
				if (powerUp)
					AI.UpdateWeapons(0.1f);
			}
		}
		
		if (speechBubble != null)
		{
			// Happy
			if ((lifeTimer + dropRate * TimerController.deltaTime > maxLifeTime * 0.05f) && lifeTimer < maxLifeTime * 0.05f)
				ShowText(happyWords[happy], 1.0f, false);
			// Normal
			else if ((lifeTimer + dropRate * TimerController.deltaTime > maxLifeTime * 0.5f) && lifeTimer < maxLifeTime * 0.5f)
				ShowText(normalWords[normal], 1.0f, false);
			// Sad
			else if ((lifeTimer + dropRate * TimerController.deltaTime > maxLifeTime * 0.8f) && lifeTimer < maxLifeTime * 0.8f)
				ShowText(sadWords[sad], 1.0f, false);

			// The bubble hides itself after textInterval seconds.
			if (textOn)
			{
				if (textToggle < textInterval)
					textToggle += TimerController.deltaTime;
				else
				{
					textOn = false;
					HideText();
				}
			}
		}

		// The cat retargets to whatever the player aims at, but only when its collider is enabled
		// and the target has actually changed.
		if (InputManager.Instance().aim.target != null)
		{
			if (InputManager.Instance().aim.target.collider.enabled)
			{
				if (target != InputManager.Instance().aim.target.gameObject.GetComponent(typeof(Entity)) as Entity)
					SetTarget(InputManager.Instance().aim.target.gameObject.GetComponent(typeof(Entity)) as Entity);
			}
		}
	}
	
	// Show Text
	public void ShowText(string _text, float _duration, bool _force)
	{
		// An unforced line never replaces a visible bubble. A forced one, such as the hurt face,
		// replaces it and restarts its timer.
		if (textOn && !_force)
			return;

		speechBubble.SetActive(true);
		textOn = true;

		text.text = _text;
		textToggle = 0;
		textInterval = _duration;
	}
	
	// Hide Text
	public void HideText()
	{
		speechBubble.SetActive(false);
		textOn = false;
	}
	
	// Power Up
	public void PowerUp()
	{
		// powerUpFunc fires only on the transition into the powered state. Repeated calls still
		// refill energy and reapply the faster drain.
		if (!powerUp)
			powerUpFunc();
		
		if (!fire.gameObject.activeInHierarchy)
			fire.gameObject.SetActive(true);

		powerUp = true;
		// Powered cats drain three times faster. A happy cat at 4.5 empties 30 seconds of energy
		// in about 6.7 seconds.
		dropRate = 3.0f * MoodRate;

		lifeTimer = 0;
	}
	
	// Power Down
	public void PowerDown()
	{
		// powerDownFunc is called even if the cat was not powered up.
		powerDownFunc();
			
		if (fire.gameObject.activeInHierarchy)
			fire.gameObject.SetActive(false);

		powerUp = false;
		// Restores the mood-based rate.
		dropRate = 1.0f * MoodRate;
	}
	
	// Die In Instant
	public void HitDown()
	{
		// Inactive cats are ignored, so a hidden cat is not killed twice.
		if (!gameObject.activeInHierarchy)
			return;
		
		Die();
	}
	
	// Repalced
	public void Replaced()
	{
		// Like Die, but with no mission report or voice, and the spawned body is not told to drop.
		if (isCatPreview)
			return;

		if (deadBody != null)
		{
			GameObject d = Instantiate(deadBody, transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity) as GameObject;
		}
		
		if (dieFunc != null)
			dieFunc();
		else
			Destroy(this.gameObject);
	}
	
	// Die
	public void Die()
	{
		if (isCatPreview)
			return;

		// The death is reported before dieFunc runs.
		MissionManager.Instance().ReportCatDie();
		
		if (UnityEngine.Random.value > 0.5f)
			am.PlayVoiceClips(am.catDropClip);
		
		if (deadBody != null)
		{
			// Spawn Die Cat
			GameObject d = Instantiate(deadBody, transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity) as GameObject;
			DragCat t = d.GetComponent(typeof(DragCat)) as DragCat;
			// With drop set, DragCat makes the body fall under gravity instead of taking its
			// balloon branch.
			t.drop = true;
		}
		
		// A dieFunc takes over from the default destroy, so its owner decides what happens to this
		// object.
		if (dieFunc != null)
			dieFunc();
		else
			Destroy(this.gameObject);
	}
}
