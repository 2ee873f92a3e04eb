/*
 * Builds a row of CatTeamSlot objects, one for each entry of catTeam.weapons, spaced by width and
 * scaled by scale, and optionally centres the row on the bar. Each slot writes its changes
 * straight into catTeam.weapons. A slot tap either runs a function installed by SetReleaseFunction
 * or opens catSelectBar. Refresh is an overridable hook that runs after each rebuild and after
 * each installed release call.
 */
using UnityEngine;

public class CatTeamBar : MonoBehaviour {

	public GameObject teamSlotObj;
	public CatSelectBar catSelectBar;
	public ShipBoard shipBoard;
	
	public CatTeamSlot[] teamSlots;
	public CatTeamSlot teamSlot;
	
	public CatTeam catTeam;
	public AlphaChange selectBox;
	
	protected WeaponType weapon;
	public int slotCount;
	
	/// <summary>
	/// When true, RefreshTeam locks the slots that already hold a cat. Empty slots stay selectable.
	/// </summary>
	public bool locked = false;
	
	private WeaponManager wm;
	private Database data;
	
	public float width = 200;
	public float scale = 1f;
	
	public bool centered = true;

	
	public virtual void Awake () {
		wm = WeaponManager.Instance();
		data = Database.Instance();
	}
	
	public virtual void SetLock (bool _locked) {
		locked = _locked;
	}
	
	public virtual void UpdateTeam (CatTeam _team) {
		catTeam = _team;
		RefreshTeam();
	}
	
	public virtual void RefreshTeam () {
		int i;
		for (i = 0; i < teamSlots.Length; i++)
			if (teamSlots[i] != null)
				Destroy(teamSlots[i].gameObject);
		
		// The array is replaced on every rebuild, so release functions installed earlier are lost.
		// SetReleaseFunction must be called again after RefreshTeam.
		teamSlots = new CatTeamSlot[catTeam.weapons.Length];
		
		for (i = 0; i < catTeam.weapons.Length; i++) {
			CatTeamSlot newSlot = (Instantiate(teamSlotObj, transform.position, Quaternion.identity) as GameObject).GetComponent(typeof(CatTeamSlot)) as CatTeamSlot;
			// alive must be set before SetCat, because SetCat returns early on dead slots and
			// would skip the team write and the graphics.
			newSlot.alive = true;
			
			if (locked)
				if (catTeam.weapons[i] != WeaponType.None)
					newSlot.SetLock(true);
				else
					newSlot.SetLock(false);
			else 
				newSlot.SetLock(false);
			newSlot.catTeamBar = this;
			newSlot.id = i;
			newSlot.SetCat(catTeam.weapons[i]);
			
			newSlot.transform.parent = transform;
			
			float posX = (float)(width * i);
			newSlot.transform.localPosition = new Vector3(posX, newSlot.transform.localPosition.y, newSlot.transform.localPosition.z);
			
			float scaleX = scale;
			
			newSlot.transform.localScale = new Vector3(scaleX, scale, newSlot.transform.localScale.z);
			
			teamSlots[i] = newSlot;
		}
		
		if (centered) {
			float factor = 1f;
			// Shifts the bar left by half the row length so the middle of the row lands on the bar
			// origin. For example, 3 slots at width 200 sit at 0, 200 and 400, and the bar moves
			// to -200.
			float posX = (- width * (catTeam.weapons.Length - 1) * factor)/2;
			transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
		}
		
		Refresh();
	}
	
	public virtual void SetReleaseFunction (CatTeamSlot.CatTeamSlotFunction _func) {
		for (int i = 0; i < teamSlots.Length ; i++)
			teamSlots[i].releaseFunc = (_catTeamSlot) => {
				_func(_catTeamSlot);
				this.weapon = _catTeamSlot.GetWeapon();
				this.Refresh();
			};
	}
	
	
	protected virtual void Refresh () {	
	}
}
