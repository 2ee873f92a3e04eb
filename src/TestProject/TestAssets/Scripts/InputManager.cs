/*
 * Turns mouse or single-touch input into game actions and tracks equipped weapons by type. Awake
 * caches the score, database, AI and tutorial singletons and creates the back-handler list.
 * GameStart fills equipSlots with every EquipSlot in the scene and zeroes weaponCount, and the
 * per-slot methods read whatever it last found. Each frame Update records the pointer, runs the
 * newest back handler on Escape and, on a fresh press, sphere-casts into the scene and dispatches
 * the tap to enemies, custom buttons or drag items. CheckCombine recounts one weapon type and
 * powers its slots up or down around a threshold of three.
 */
using UnityEngine;
using System;

[Serializable]
public class InputManager : MonoBehaviour
{

	[NonSerialized]
	static InputManager instance;

	Ray ray;

	RaycastHit hit;

	int layerMask;

	ScoreManager sm;

	Database data;

	AIManager AI;

	TutorialManager tm;

	public EquipSlot[] equipSlots;

	/// <summary>
	/// Indexed by (int)WeaponType; GameStart only zeroes entries that already exist, so the array
	/// must already be long enough for every type used.
	/// </summary>
	public int[] weaponCount;

	public Aim aim;

	public Entity target;

	public Vector2 mousePos;

	public bool mouseDown;

	public bool AIOn;

	/// <summary>
	/// Used as a stack: Escape calls the last handler added and nothing here pops it, so handlers
	/// leave only through RemoveBackFunction or ClearBackFunction.
	/// </summary>
	public System.Collections.Generic.List<Boo.Lang.ICallable> backAction;

	public bool lockBackAction;

	/// <summary>
	/// Wraps a System.Action so it can go where an ICallable is expected, as ShowQuit does with
	/// QuitApp; Call ignores its arguments and returns null.
	/// </summary>
	class CallableAction : Boo.Lang.ICallable
	{
		readonly System.Action action;

		public CallableAction(System.Action _action)
		{
			action = _action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public InputManager()
	{
	}

	/// <summary>
	/// Searches the scene only while nothing is cached, so the result is null if no InputManager
	/// exists.
	/// </summary>
	public static InputManager Instance()
	{
		if(instance == null)
		instance = FindObjectOfType(typeof(InputManager)) as InputManager;
		return instance;
	}

	public virtual void Awake()
	{
		sm = ScoreManager.Instance();
		data = Database.Instance();
		AI = AIManager.Instance();
		tm = TutorialManager.Instance();
		backAction = new System.Collections.Generic.List<Boo.Lang.ICallable>();
		// Only a single touch is tracked, so one finger drives the button 0 checks in Update.
		Input.multiTouchEnabled = false;
	}

	public virtual void Start()
	{
		mousePos = Input.mousePosition;
	}

	public virtual void GameStart()
	{
		int i;
		equipSlots = (EquipSlot[])FindObjectsOfType(typeof(EquipSlot));
		{
			i = 0;
			for(; i < (((System.Array)weaponCount).Length); i++)
			weaponCount[i] = 0;
		}
		if(AIOn)
		AI.GameStart();
	}

	public virtual void ShowAllEquipSlots()
	{
		int i;
		{
			i = 0;
			for(; i < ((equipSlots.Length)); i++)
			if(equipSlots[i] != null)
			equipSlots[i].Show();
		}
	}

	public virtual void HideAllEquipSlots()
	{
		int i;
		{
			i = 0;
			for(; i < ((equipSlots.Length)); i++)
			if((equipSlots[i] != null) && 
				(!equipSlots[i].IsEmpty()))
			equipSlots[i].Hide();
		}
	}

	public virtual void UpdateCount(WeaponType _type, int count)
	{
		weaponCount[(int)_type] = weaponCount[(int)_type] + count;
	}

	/// <summary>
	/// Counts slots whose weaponObj and weapon are both set and whose weapon has this type, and
	/// overwrites the stored count with that number.
	/// </summary>
	public virtual void GetCount(WeaponType _type)
	{
		int c = 0;
		int i;
		{
			i = 0;
			for(; i < ((equipSlots.Length)); i++)
			if(equipSlots[i].weaponObj != null && 
				Boo.Lang.Runtime.RuntimeServices.EqualityOperator(equipSlots[i].weapon, null) == false && 
				equipSlots[i].weapon.type == _type)
			c++;
		}
		weaponCount[(int)_type] = c;
	}

	/// <summary>
	/// Compares the count before and after a recount. Example: 3 before and 2 after falls below
	/// three from a powered state, so the combo resets and the type powers down; 2 before and 3
	/// after, or 3 before and 4 after, powers up; 4 before and 3 after stays at three or more but
	/// fell, so nothing happens.
	/// </summary>
	public virtual void CheckCombine(WeaponType _type)
	{
		bool preVal = false;
		int preCount = weaponCount[(int)_type];
		if(weaponCount[(int)_type] >= 3)
		preVal = true;
		GetCount(_type);
		bool result;
		// True whenever the recount did not drop, including an unchanged count.
		if(weaponCount[(int)_type] >= preCount)
		result = true;
		else
		result = false;
		if((weaponCount[(int)_type] < 3) && (preVal != false))
		{
			sm.ResetCombo();
			sm.AddComboCount();
			PowerDown(_type);
			ComboReinforcementMgr.Instance().Reset();
		}
		else
		if(weaponCount[(int)_type] >= 3)
		{
			if(result)
			{
				sm.AddCombo();
				PowerUp(_type);
				ComboReinforcementMgr.Instance().Check(_type);
			}
		}
	}

	public virtual void PowerDown(WeaponType _type)
	{
		int i;
		{
			i = 0;
			for(; i < ((equipSlots.Length)); i++)
			if(equipSlots[i].weaponObj != null && 
				Boo.Lang.Runtime.RuntimeServices.EqualityOperator(equipSlots[i].weapon, null) == false && 
				equipSlots[i].weapon.type == _type)
			equipSlots[i].cat.PowerDown();
		}
	}

	public virtual void PowerUp(WeaponType _type)
	{
		int i;
		{
			i = 0;
			for(; i < ((equipSlots.Length)); i++)
			if(equipSlots[i].weaponObj != null && 
				Boo.Lang.Runtime.RuntimeServices.EqualityOperator(equipSlots[i].weapon, null) == false && 
				equipSlots[i].weapon.type == _type)
			equipSlots[i].cat.PowerUp();
		}
		// Every power-up also starts the PlayerController screenshot coroutine with argument 2.
		StartCoroutine(PlayerController.Instance().TakeScreenShot(2));
	}

	public virtual void AddBackFunction(Boo.Lang.ICallable _func)
	{
		backAction.Add(_func);
	}

	public virtual void RemoveBackFunction(Boo.Lang.ICallable _func)
	{
		// Only the first equal entry is removed; the break is needed because continuing a foreach
		// over a list just modified would throw.
		foreach(Boo.Lang.ICallable item in backAction)
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, _func))
		{
			backAction.Remove(item);
			break;
		}
	}

	public virtual void ClearBackFunction()
	{
		backAction.Clear();
	}

	public virtual void QuitApp()
	{
		Application.Quit();
	}

	public virtual void ShowQuit()
	{
		// The quit prompt appears only when ExitWithUI returns false.
		if(!SmsBillingAndroid.Instance.ExitWithUI())
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Quit_Tip", "Menu"), new CallableAction(this.QuitApp));
	}

	public virtual void Update()
	{
		bool tap = false;
		// tap is true only on the frame of the press, so the scene is cast into once per press.
		if(Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			tap = true;
		}
		if(Input.GetMouseButtonUp(0))
		mouseDown = false;
		mousePos = Input.mousePosition;
		if(AIOn)
		{
		}
		if((Input.GetKeyDown(KeyCode.Escape)) && 
			(!lockBackAction))
		{
			if(!((TutorialManager.Instance().InTutorial()) || 
				(MenuSystem.Instance().waitingPanel.gameObject.activeInHierarchy)))
			{
				if(backAction.Count > 0)
				{
					// The newest handler runs without being removed from the list.
					Boo.Lang.ICallable backFunc = backAction[backAction.Count - 1];
					backFunc.Call(new object[0]);
				}
			}
		}
		// No tap is handled while the camera is fading.
		if(!CameraFade.Instance().IsFading())
		{
			if(tap)
			{
				ray = Camera.main.ScreenPointToRay(mousePos);
				layerMask = 256;
				RaycastHit[] hits = null;
				// The cast starts 500 units behind the ray origin and sweeps 2500 units along +z
				// with radius 50, so the ray's own direction is ignored. 256 is 1 << 8, so only
				// layer 8 is hit.
				hits = Physics.SphereCastAll((Vector3)(ray.origin + new Vector3(0, 0, -500)), 50f, (Vector3)new Vector3(0, 0, 1), 2500f, layerMask);
				int i;
				{
					i = 0;
					// Hits are handled nearest first; a blocking CustomButton returns and a
					// DragItem ends the loop, so objects behind them get no tap, while an enemy
					// hit lets the loop go on.
					SortByDistance(hits);
					for(; i < ((hits.Length)); i++)
					{
						hit = hits[i];
						if(hit.collider.CompareTag("Enemy"))
						{
							Enemy enemy = hit.collider.GetComponent(typeof(Enemy)) as Enemy;
							if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(enemy.tapFunc, null) == false)
							enemy.tapFunc.Call(new object[0]);
							else
							{
								// Every slot with a weapon object targets this entity.
								int j;
								j = 0;
								for(; j < ((equipSlots.Length)); j++)
								if(equipSlots[j].weaponObj != null)
								equipSlots[j].cat.SetTarget(hit.collider.GetComponent(typeof(Entity)) as Entity);
								// The aim marker is left alone for preview enemies.
								if((PreviewEnemy)hit.collider.GetComponent(typeof(PreviewEnemy)) == null)
								aim.SetTarget(hit.collider.transform);
							}
						}
						if(hit.collider.CompareTag("CustomButton"))
						{
							CustomButton btn = hit.collider.GetComponent(typeof(CustomButton)) as CustomButton;
							btn.Tap();
							if(btn.block)
							return;
						}
						if(hit.collider.CompareTag("DragItem"))
						{
							DragItem item = hit.collider.gameObject.GetComponent(typeof(DragItem)) as DragItem;
							item.Tap();
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bubble sort in place by z distance from the camera, smallest first. done is set when a swap
	/// happens, so passes repeat until one makes no swap; arrays of zero or one hit finish after
	/// one pass.
	/// </summary>
	public virtual void SortByDistance(RaycastHit[] _hits)
	{
		CameraController cam = CameraController.Instance();
		bool done;
		do
		{
			done = false;
			{
				int i = 0;
				for(; i < _hits.Length - 1; i++)
				if((_hits[i].collider.transform.position.z - cam.transform.position.z) > (_hits[i + 1].collider.transform.position.z - cam.transform.position.z))
				{
					RaycastHit tmp = _hits[i];
					_hits[i] = _hits[i + 1];
					_hits[i + 1] = tmp;
					done = true;
				}
			}
		}
		while(done);
	}

	/// <summary>
	/// Picks uniformly among slots whose weapon object is active, or returns null when there are
	/// none; integer Random.Range excludes its maximum, so the index stays within 0 to Count−1.
	/// </summary>
	public virtual EquipSlot GetCatSlot()
	{
		System.Collections.Generic.List<EquipSlot> tmp = null;
		tmp = new System.Collections.Generic.List<EquipSlot>();
		int i;
		{
			i = 0;
			for(; i < (equipSlots.Length); i++)
			if(equipSlots[i].weaponObj != null
				&& equipSlots[i].weaponObj.activeInHierarchy)
			tmp.Add(equipSlots[i]);
		}
		if(tmp.Count <= 0)
		return null;
		return tmp[UnityEngine.Random.Range(0, tmp.Count)];
	}

	public virtual void Main()
	{
	}
}
