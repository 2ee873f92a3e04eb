/*
 * Lets the player pick a cat for one slot of a team, from a horizontal scrolling strip of cards.
 * ShowBar slides the bar up, fades the background and rebuilds the strip through UpdateBar, which
 * makes a CatSelectSlot card for each bought cat not already in the team. SelectCat also wires
 * each card's setCatFunc to SetCat, which writes the choice into team.weapons[catIndex]. When a
 * card has no setCatFunc, it reports to catTeamBar.teamSlot instead. HideBar slides the bar down
 * and runs afterHideFunc.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatSelectBar : MonoBehaviour {
	
	private WeaponManager wm;
	private Database data;
	private AudioManager am;
	private BGFade bgFade;
	private CameraController cc;
	private TutorialManager tm;
	
	public CatSelectSlot selectSlotObj;
	
	/// <summary>
	/// Owned by this bar: UpdateBar destroys and recreates every entry, so references to old cards
	/// go stale after each rebuild.
	/// </summary>
	public List<CatSelectSlot> selectSlots;
	private CatTeam team;
	/// <summary>
	/// Position in team.weapons that SetCat overwrites; set only by SelectCat.
	/// </summary>
	private int catIndex;
	
	public CatTeamBar catTeamBar;
	
	public CustomButton backArea;
	public ShipBoard shipBoard;
	
	public ScrollingList list;
	
	public delegate void CatFunction (WeaponType _type);
	public CatFunction setCatFunc;
	
	public delegate void NoneParam();
	public NoneParam setCatComplete;
	
	public NoneParam afterHideFunc;
	
	
	
	public virtual void Awake () {
		wm = WeaponManager.Instance();
		data = Database.Instance();
		am = AudioManager.Instance();
		cc = CameraController.Instance();	
		tm = TutorialManager.Instance();
	}
	
	// Use this for initialization
	public virtual void Start () {
		backArea.releaseFunc = new CallableAction(HideBar);
	}
	
	public virtual void SetTeam (CatTeam _team) {
		team = _team;
	}
	
	/// <summary>
	/// Out-of-range indices are ignored before any state changes. UpdateFunction must run after
	/// ShowBar, because ShowBar rebuilds the cards and new cards start without setCatFunc.
	/// </summary>
	public virtual void SelectCat (CatTeam _team, int _catIndex) {
		if (_catIndex < 0 || _catIndex >= _team.weapons.Length)
			return;
		
		team = _team;
		catIndex = _catIndex;
		
		ShowBar();
		UpdateFunction();	
	}
	
	public virtual void UpdateBar () {
		int i;
		
		// Every card from the previous rebuild is destroyed first, so repeated calls do not stack
		// duplicate cards.
		for (i = 0; i < selectSlots.Count ; i++)
			Destroy(selectSlots[i].gameObject);
		
		selectSlots.Clear();
		
		for (i = 0; i < wm.weapons.Length; i++) {
			
			bool inTeam = false;
			
			// A weapon is skipped if it already appears in the team, or if it is not bought, as
			// long as the team has at least one entry to loop over.
			for (int j = 0; j < team.weapons.Length; j++)
				if (wm.weapons[i].type == team.weapons[j] || wm.weapons[i].itemState != ItemState.Bought) {
					inTeam = true;
					break;
				}
			
			if (!inTeam) {
			
				CatSelectSlot newSlot = (Instantiate(selectSlotObj, transform.position, Quaternion.identity) as CatSelectSlot).GetComponent(typeof(CatSelectSlot)) as CatSelectSlot;
				
				newSlot.transform.parent = list.target;
				// Cards sit 210 units apart in list-local space: the first at x 0, the third at x
				// 420.
				newSlot.transform.localPosition = new Vector3(210 * (selectSlots.Count), 0, 0);
				newSlot.catSelectBar = this;
				newSlot.SetCat(wm.weapons[i].type);
				
				selectSlots.Add(newSlot);
			}
		}
		// The visible strip runs from 6% to 94% of the screen width, measured at the top of the
		// viewport on the near clip plane.
		Vector3 minPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.06f, 1, Camera.main.nearClipPlane));
		Vector3 maxPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.94f, 1, Camera.main.nearClipPlane));
		float width = maxPoint.x - minPoint.x;
		// Scroll range is the extra length of the row beyond the visible width. For example, 5
		// cards with a width of 600 give 210*4 - 600 = 240. It is clamped to 0 when the cards fit.
		float length = 210 * (selectSlots.Count - 1) - width;
		if (length < 0)
			length = 0;
		
		  list.target.localPosition = new Vector3(minPoint.x, list.target.localPosition.y, list.target.localPosition.z);
		  list.end = maxPoint.x;
		
		list.UpdateSize(length);
	}
	
	public virtual void ShowBar () {
		gameObject.SetActive(true);
		backArea.gameObject.SetActive(true);
		// The fade sits 5 units behind the bar in z. It is kept so HideBar can dismiss it.
		bgFade = cc.ShowFade(transform.position.z + 5);
		
		am.PlaySound(am.menuPull);
				
		// The bar starts off screen at y -800, and the tween then raises it to -550 over half a
		// second.
		transform.localPosition = new Vector3(transform.localPosition.x, -800, transform.localPosition.z);
		
		UpdateBar();
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", -550, "time", 0.5f, 
												"oncomplete", "AfterShowBar", "oncompletetarget", gameObject));
		
		if (TutorialManager.Instance().InTutorial(TutorialStage.Departure)) {
			TutorialDeparture curTutorial = TutorialManager.Instance().curTutorial as TutorialDeparture;
			curTutorial.SelectCat();	
		}
		if (TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat)) {
			TutorialSelectNewCat curTutorial = TutorialManager.Instance().curTutorial as TutorialSelectNewCat;
			curTutorial.SelectCat();	
		}
		
		// HideBar is registered as the back action, so the back input closes the bar.
		InputManager.Instance().AddBackFunction(new CallableAction(HideBar));
	}
	
	public virtual void AfterShowBar () {
		gameObject.SetActive(true);
		backArea.gameObject.SetActive(true);
	}
	
	public virtual void HideBar () {
		
		// Clears the highlight that CatTeamSlot.Select placed over the chosen team slot.
		if (catTeamBar != null && catTeamBar.selectBox.gameObject.activeInHierarchy)
			catTeamBar.selectBox.gameObject.SetActive(false);
		
		if (bgFade != null)
			bgFade.Hide();
		
		am.PlaySound(am.menuPush);
		
		// Slides the bar down to y -1000. The bar object stays active after the tween.
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", -1000, "time", 0.5f, 
												"oncomplete", "AfterHideBar", "oncompletetarget", gameObject));
		InputManager.Instance().RemoveBackFunction(new CallableAction(HideBar));
		if (afterHideFunc != null)
			afterHideFunc();
		
		backArea.gameObject.SetActive(false);
	}
	
	public virtual void AfterHideBar () {
		
	}
	
	/// <summary>
	/// Writes the chosen type into the shared team array, then notifies setCatComplete and
	/// refreshes the ship board. It does nothing until SetTeam or SelectCat has supplied a team.
	/// </summary>
	private void SetCat (WeaponType _weoponType) {
		
		if (team == null)
			return;
		
		team.weapons[catIndex] = _weoponType;
		
		if (setCatComplete != null)
			setCatComplete();
		
		if (shipBoard != null)
			shipBoard.RefreshShip();
		
	}
	
	private void UpdateFunction () {
		
		if (selectSlots == null || selectSlots.Count == 0)
			return;
		
		for (int i = 0; i < selectSlots.Count; i++)
			selectSlots[i].setCatFunc = SetCat;
	}
}
