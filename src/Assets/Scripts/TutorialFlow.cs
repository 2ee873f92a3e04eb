/*
 * Base class for step-by-step tutorials. A stage counter advances through NextStage, and SetTarget
 * highlights one button at a time. The highlight pulls the button's z to 15 past the camera and
 * blocks the camera, and the manager's tap marker follows the button every frame. Update advances
 * the stage on any mouse press when flowState is 1. StartTutorial and FinishTutorial show and hide
 * the manager's instruction text and log the start and finish to analytics. SaveFinish records
 * completion in the Database.
 */
using UnityEngine;

[System.Serializable]
public class TutorialFlow : MonoBehaviour 
{
	public int 					stage						= 0;
	public GameObject 			curBtn;
							
	protected MenuSystem	 	ui;
	protected CameraController 	cc;
	
	protected TutorialManager	tm;
		
	/// <summary>
	/// Extra shift for the tap marker, relative to the highlighted button.
	/// </summary>
	private Vector3				offset;
	
	/// <summary>
	/// The button's original z, restored when the highlight moves on or the tutorial finishes.
	/// </summary>
	public float				lastPos;
	public TutorialStage		tutorialIndex;
	
	public virtual void Awake()
	{
		ui						= MenuSystem.Instance();
		cc						= CameraController.Instance();
		
		tm						= TutorialManager.Instance();
	}
	
	public virtual void ShowMenu()
	{
		
	}
	
	public virtual void SetInstruction(string _text)
	{
		tm.tInstruction.text	= _text;		
	}
	
	/// <summary>
	/// 0 waits for the game to call NextStage. 1 advances on the next mouse press.
	/// </summary>
	public int flowState		= 0;
	public virtual void Update()
	{
		if(flowState == 0)
		{
			
		}
		else if(flowState == 1)
		{
			if(Input.GetMouseButtonDown(0))
				NextStage();
		}
		
		// The marker is refreshed every frame, so it tracks a moving button and hides while the
		// button is inactive.
		if(curBtn != null && curBtn.activeInHierarchy)
		{
			tm.tap.SetActive(true);
			tm.tap.transform.localPosition		= curBtn.transform.position + new Vector3(0, 0, -5) + offset;
		}
		else
			tm.tap.SetActive(false);
	}
	
	public virtual void SetTarget(GameObject _btn)
	{
		SetTarget(_btn, new Vector3(0, 0, 0));
	}
	
	public virtual void SetTarget(GameObject _btn, Vector3 _offset)
	{
		SetTarget(_btn, 0, true, _offset);
	}
	
	/// <summary>
	/// Example: a button at z 0 with the camera at z -100 is moved to z -85, and the marker goes to
	/// z -90 plus offset.
	/// </summary>
	public virtual void SetTarget(GameObject _btn, int _flowState, bool _showTap, Vector3 _offset)
	{
		flowState				= _flowState;
		
		offset					= _offset;
		
		// Restores the previous button's z before anything else changes, so switching targets
		// leaves no button pulled forward.
		if(curBtn != null)
			curBtn.transform.position		= new Vector3(curBtn.transform.position.x, curBtn.transform.position.y, lastPos);
		
		if(_btn != null)
			tm.tap.SetActive(true);
		else
		{
			// A null target hides the marker, lifts the camera block and clears curBtn, ending any
			// highlight.
			tm.tap.SetActive(false);
			
			cc.RemoveBlock();
			curBtn				= null;
			return;
		}
		
		curBtn					= _btn;
		
		// lastPos is saved before the move, so FinishTutorial can put the button back.
		lastPos					= curBtn.transform.position.z;
		
		curBtn.transform.position		= new Vector3(curBtn.transform.position.x, curBtn.transform.position.y, cc.transform.position.z + 15);
		
		cc.Block();
		
		if(curBtn != null)
			tm.tap.transform.localPosition		= curBtn.transform.position + new Vector3(0, 0, -5) + offset;
		
		// With _showTap false the button stays pulled forward and blocked, but the marker is
		// hidden.
		if(!_showTap)
			tm.tap.SetActive(false);
	}
	
	public virtual void StartTutorial()
	{
		gameObject.SetActive(true);
		tm.tInstruction.gameObject.SetActive(true);
		SetInstruction(string.Empty);
		tm.tap.SetActive(false);
		stage					= 0;
		
		Stats.Analytics.StartLevel(tutorialIndex.ToString());
	}
	
	public virtual void NextStage()
	{
		stage++;
	}
	
	public virtual void SaveFinish()
	{
		// Writes 0 at this tutorial's index in the Database tutorials array, then saves.
		Database.Instance().tutorials[(int)tutorialIndex] = 0;
		Database.Instance().Save();
	}
	
	public virtual void SetBack()
	{
		
	}
	
	public virtual void FinishTutorial()
	{
		if(curBtn != null)
			curBtn.transform.position		= new Vector3(curBtn.transform.position.x, curBtn.transform.position.y, lastPos);
	
		
		cc.RemoveBlock();
		
		tm.tInstruction.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
		// Clears the manager's current tutorial and detaches the tap marker from its parent.
		tm.curTutorial					= null;
		
		tm.tap.SetActive(false);
		tm.tap.transform.parent			= null;
			
		
		Stats.Analytics.FinishLevel(tutorialIndex.ToString());
	}
}
