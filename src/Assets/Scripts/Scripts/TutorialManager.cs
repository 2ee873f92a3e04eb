/*
 * Runs the in-game tutorial. It reads saved per-tutorial flags in Database.tutorials and
 * story-level unlocks to decide which entry of flows to start. Every Check method except
 * CheckTutorialItem and CheckTutorialEndlessMode refuses while curTutorial is set, which keeps
 * those flows to one at a time. DoTutorialStart runs the first gameplay lesson as one long
 * coroutine. It guides the player to drag cats from weapon slots onto ship equip slots, using an
 * animated finger sprite and HightlightObject, which pulls objects toward the camera and freezes
 * time. FinishTutorial lifts the WeaponManager restrictions the lesson set, clears flag 0 and
 * saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TutorialManager : MonoBehaviour
{

    /// <summary>
    /// Finds the scene's TutorialManager on the first call and caches it in the static field. If
    /// none exists it returns null, and the next call searches again.
    /// </summary>
    public static TutorialManager Instance()
    {
        if (instance == null)
        {

            instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
        }
        return instance;
    }
    static TutorialManager instance;

    /// <summary>
    /// Manager references filled once in Awake, so the Check methods and the coroutine can use them
    /// without calling each Instance again.
    /// </summary>
    EnemyManager em;
    ScoreManager sm;
    WeaponManager wm;
    InputManager im;
    Database data;

    /// <summary>
    /// Set to -1 in Awake and to 0 when the gameplay lesson starts. DragTipCheck and FireTutorial
    /// branch on particular values (7 or below, 9, 11, 16).
    /// </summary>
    public int stage;
    
    PlayerController player;
    /// <summary>
    /// Reset to 0 and 3 seconds when the lesson starts, and to 0 and 2 seconds in FireTutorial.
    /// </summary>
    float toggle = 0f;
    float interval;
    MenuSystem ui;
    MissionManager mm;
    /// <summary>
    /// Weapon slots. The setup indexes 0 to 3, so at least four are needed. Only slot 0 is enabled
    /// at first, and slot 1 is turned on for the repair step.
    /// </summary>
    public WeaponSlot[] slots;
    public bool showPowerUp = false;
    public TutorialGoalTip goalTip;
    public TutorialDragTip dragTip;
    public TutorialHealthTip healthTip;
    public TutorialComboTip comboTip;
    public TutorialRepairTip repairTip;
    public TutorialSlotTip slotTip;
    public TutorialShipSkillTip shipSkillTip;
    public TipBar tipBar;
    public TipBar tipBar1;
    public GameObject skillButton;
    public CustomButton pauseButton;
    public CustomButton skipBtn;
    public ShipBoard shipBoard;
    public exSprite finger;
    /// <summary>
    /// True from GameStart or DoTutorialStart until FinishTutorial.
    /// </summary>
    public bool tutorialOn = false;
	
	public exSpriteFont tInstruction;
	/// <summary>
	/// The flow now running, or null when none is. The Check methods test it so that a second flow
	/// is not started on top of the first.
	/// </summary>
	public TutorialFlow curTutorial;
    /// <summary>
    /// Indexed by TutorialStage value: InTutorial(TutorialStage) casts the enum straight to an
    /// index. The Check methods use fixed indexes 0 to 9.
    /// </summary>
    public TutorialFlow[] flows;
    public GameObject tap;

    /// <summary>
    /// When testOn is set, a Check method starts the flow that matches testFlow whatever the saved
    /// flag or unlock says. The conditions read "a || testFlow == X &amp;&amp; testOn"; since
    /// &amp;&amp; binds tighter than ||, that means "a || (testFlow == X &amp;&amp; testOn)".
    /// </summary>
    public bool testOn;
    public TutorialStage testFlow;

    /// <summary>
    /// Counts releases of the skip button. AddSkipCount shows its prompt only after this exceeds 4.
    /// </summary>
    public int skipCount = 0;

    /// <summary>
    /// One record per highlighted object, holding its original z so that removal can put it back.
    /// </summary>
    public List<HightlightInfo> hightlightObjs;

    /// <summary>
    /// These three fields carry state between DragTipCheck calls. DoTutorialStart declares locals
    /// with the same names and does not touch these fields.
    /// </summary>
    public WeaponSlot wSlot;
    public EquipSlot eSlot;
    public WeaponSlot tSlot;
    /// <summary>
    /// Set true when DragTipCheck shows the drag finger at stage 11 and false when it hides it.
    /// While true, the repair-throw hint at the top of DragTipCheck is skipped.
    /// </summary>
    public bool combo;
    /// <summary>
    /// Flips on each DragTipCheck call that shows or hides the repair-throw finger, so that hint
    /// alternates between shown and hidden.
    /// </summary>
    public bool throwing;


    /// <summary>
    /// Puts the object's z 20.1 units past the camera's z and blocks the camera. It stops game time
    /// with timeScale 0, records the old z, and pushes the finger to local z -680. Each call adds
    /// one list entry and one Block call, so highlighting a slot and its target adds two of each;
    /// RemoveAllHightlight undoes both.
    /// </summary>
    public virtual HightlightInfo HightlightObject(GameObject _obj)
    {
        CameraController camCon = CameraController.Instance();
        camCon.Block();
        HightlightInfo hightlight = new HightlightInfo();
        hightlight.obj = _obj;
        // Only z is saved and restored. The x and y of the object are never changed here.
        hightlight.lastPos = _obj.transform.position.z;
        float bringForwardPos = camCon.transform.position.z + 20.1f;
        _obj.transform.position = new Vector3(_obj.transform.position.x, _obj.transform.position.y, bringForwardPos);
        // Time stops here. The finger tweens pass ignoretimescale, so the finger keeps moving
        // while everything else is paused.
        Time.timeScale = 0;
        hightlightObjs.Add(hightlight);

        // Local z of the finger while something is highlighted. The remove methods set it back to
        // -130.
        int zOffset = -680;
        finger.transform.localPosition = new Vector3(finger.transform.localPosition.x, finger.transform.localPosition.y, zOffset);
        return hightlight;
    }

    /// <summary>
    /// Undoes one highlight: one RemoveBlock, the saved z restored, the record removed. It sets
    /// timeScale back to 1 even if other highlights are still listed.
    /// </summary>
    public virtual void RemoveHightlight(HightlightInfo _hightlight)
    {
        
        CameraController camCon = CameraController.Instance();
        camCon.RemoveBlock();
        float restorePos = _hightlight.lastPos;
        _hightlight.obj.transform.position = new Vector3(_hightlight.obj.transform.position.x, _hightlight.obj.transform.position.y, restorePos);
        hightlightObjs.Remove(_hightlight);

        Time.timeScale = 1;

        int zOffset = -130;
        finger.transform.localPosition = new Vector3(finger.transform.localPosition.x, finger.transform.localPosition.y, zOffset);
    }

    /// <summary>
    /// For each record it makes one RemoveBlock call, matching the one Block made when the record
    /// was added, and restores its z. The finger goes back to -130 and time to 1. With an empty
    /// list the loop body never runs, so the time scale and finger are left as they are.
    /// </summary>
    public virtual void RemoveAllHightlight()
    {
        for (int i = 0; i < hightlightObjs.Count; i++)
        {
            CameraController camCon = CameraController.Instance();
            camCon.RemoveBlock();
            float restorePos = hightlightObjs[i].lastPos;
            hightlightObjs[i].obj.transform.position = new Vector3(hightlightObjs[i].obj.transform.position.x, hightlightObjs[i].obj.transform.position.y, restorePos);
          
            Time.timeScale = 1;

            int zOffset = -130;
            finger.transform.localPosition = new Vector3(finger.transform.localPosition.x, finger.transform.localPosition.y, zOffset);
        }
        // Cleared after the loop, not removed inside it, so the loop index never skips an entry.
        hightlightObjs.Clear();
    }

    /// <summary>
    /// Returns true only when every saved tutorial flag is 0; an empty array also gives true. A
    /// flag of 1 marks a tutorial as still pending, as the Check methods show.
    /// </summary>
    public virtual bool FinishAllTutorials()
    {
        Database data = Database.Instance();
        for (int i = 0; i < data.tutorials.Length; i++)
        {
            if (data.tutorials[i] != 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Starts flow 7 when story level 3 is unlocked, flag 7 is pending and WeaponManager.CheckNew
    /// is true, or when testing that stage. The return value is true only when the flow was
    /// actually started.
    /// </summary>
    public virtual bool CheckTutorialSelectNewCat()
    {
        if((EnemyManager.Instance().GetStoryLevelUnlocked(3) && data.tutorials[7] == 1 && WeaponManager.Instance().CheckNew()) 
            || testFlow == TutorialStage.SelectNewCat && testOn)
        {
            if (curTutorial != null)
                return false;
            curTutorial = flows[7];
            curTutorial.StartTutorial();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Needs only flag 0, with no unlock condition. It returns false without doing anything while
    /// another flow is running.
    /// </summary>
    public virtual bool CheckTutorialGameplay()
    {
        if (data.tutorials[0] == 1 || testFlow == TutorialStage.Gameplay && testOn)
        {
            if (curTutorial != null)
                return false;
            curTutorial = flows[0];
            curTutorial.StartTutorial();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Needs a mission index of 0 or higher in MissionManager together with pending flag 8, then
    /// starts flow 8.
    /// </summary>
    public virtual bool CheckTutorialGift()
    {
        if ((mm.curMissionIndex >= 0 && data.tutorials[8] == 1) || testFlow == TutorialStage.GetGift && testOn)
        {
            if (curTutorial != null)
                return false;
            curTutorial = flows[8];
            curTutorial.StartTutorial();
            return true;
        }
        else
            return false;
    }


    /// <summary>
    /// When the weapon at index 3 already has a level above 0, the flag is cleared and saved
    /// instead of starting flow 1. Later checks then see 0 and skip this tutorial for good.
    /// </summary>
    public virtual bool CheckTutorialUpgradeCat()
    {
        if ((EnemyManager.Instance().GetStoryLevelUnlocked(1) && data.tutorials[1] == 1) || testFlow == TutorialStage.UpgradeCat && testOn)
        {
            if (curTutorial != null)
                return false;
            
            if (WeaponManager.Instance().weapons[3].GetLevel() > 0)
            {
                data.tutorials[1] = 0;
                data.Save();
                return false;
            }
            else
            {
                curTutorial = flows[1];
                curTutorial.StartTutorial();
                return true;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// Clears and saves flag 2 when more than three cats are owned. For example, 4 cats gives false
    /// with the flag cleared, while 3 cats starts flow 2.
    /// </summary>
    public virtual bool CheckTutorialSlotCat()
    {
        if ((EnemyManager.Instance().GetStoryLevelUnlocked(3) && data.tutorials[2] == 1) || testFlow == TutorialStage.SlotCat && testOn)
        {
            if (curTutorial != null)
                return false;
            if (WeaponManager.Instance().GetCatCount() > 3)
            {
                data.tutorials[2] = 0;
                data.Save();
                return false;
            }
            else
            {

                curTutorial = flows[2];
                curTutorial.StartTutorial();
                return true;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// Clears and saves flag 3 instead of starting flow 3 if the first ship already has a level
    /// above 0.
    /// </summary>
    public virtual bool CheckTutorialUpgradeShip()
    {
        if ((EnemyManager.Instance().GetStoryLevelUnlocked(2) && data.tutorials[3] == 1) || testFlow == TutorialStage.UpgradeShip && testOn)
        {
            if (curTutorial != null)
                return false;
            if (data.ships[0].GetLevel() > 0)
            {
                data.tutorials[3] = 0;
                data.Save();
                return false;
            }
            else
            {
                curTutorial = flows[3];
                curTutorial.StartTutorial();
                return true;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// Needs story level 2 and flag 4. Unlike the upgrade checks, there is no early exit that marks
    /// it done.
    /// </summary>
    public virtual bool CheckTutorialFeedCat()
    {
        if ((EnemyManager.Instance().GetStoryLevelUnlocked(2) && data.tutorials[4] == 1) || testFlow == TutorialStage.FeedCat && testOn)
        {
            if (curTutorial != null)
                return false;
            curTutorial = flows[4];
            curTutorial.StartTutorial();

            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Starts no flow. When story level 4 is unlocked and flag 5 is pending, it adds 2 to the count
    /// of ship skill 0, sets the player's item to Shield, clears the flag and saves. Because the
    /// flag is cleared, it returns true only once. It does not look at testOn or curTutorial.
    /// </summary>
    public virtual bool CheckTutorialItem()
    {
        if (EnemyManager.Instance().GetStoryLevelUnlocked(4) && data.tutorials[5] == 1)
        {
            data.shipSkills[0].count += 2;
            Database.Instance().player.item = ShipSkillType.Shield;
            data.tutorials[5] = 0;
            data.Save();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// After starting flow 6 it also opens the ready menu.
    /// </summary>
    public virtual bool CheckTutorialDeparture()
    {
        if ((data.tutorials[6] == 1) || testFlow == TutorialStage.Departure && testOn)
        {
            if (curTutorial != null)
                return false;
            curTutorial = flows[6];
            curTutorial.StartTutorial();

            ui.readyMenu.ShowMenu();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Unlike the other checks, this one does not test curTutorial and returns nothing; it assigns
    /// flows[9] directly. isNewStage is set true only while story level 11 is still locked.
    /// </summary>
    public virtual void CheckTutorialEndlessMode()
    {
        if ((data.tutorials[9] == 1
            && EnemyManager.Instance().GetStoryLevelUnlocked(10)) || testFlow == TutorialStage.UnlockEndless && testOn)
        {
            if (!em.GetStoryLevelUnlocked(11))
                ui.storyModeMenu.isNewStage = true;
            else
                ui.storyModeMenu.isNewStage = false;
            curTutorial = flows[9];
            curTutorial.StartTutorial();
        }
    }

    /// <summary>
    /// True whenever any flow is running.
    /// </summary>
    public virtual bool InTutorial()
    {
        return curTutorial != null;
    }

    /// <summary>
    /// Compares the running flow with the entry for the given stage. A stage value at or beyond
    /// flows.Length throws IndexOutOfRangeException.
    /// </summary>
    public virtual bool InTutorial(TutorialStage _tutorialStage)
    {
        return curTutorial == flows[(int)_tutorialStage];
    }

    /// <summary>
    /// Passes the call to the running flow, and does nothing when none is running.
    /// </summary>
    public virtual void ShowMenu()
    {
        if(curTutorial != null)
            curTutorial.ShowMenu();
    }

    /// <summary>
    /// Caches every manager before any Start runs, so the Check methods can use data, em, ui and
    /// mm. Setting stage to -1 marks the lesson as not started.
    /// </summary>
    public virtual void Awake()
    {
        em = EnemyManager.Instance();
        sm = ScoreManager.Instance();
        player = PlayerController.Instance();
        wm = WeaponManager.Instance();
        data = Database.Instance();
        im = InputManager.Instance();
        ui = MenuSystem.Instance();
        mm = MissionManager.Instance();
        stage = -1;
    }

    // Use this for initialization
    public virtual void Start()
    {
        // Every release of the skip button goes through AddSkipCount.
        skipBtn.releaseFunc = new CallableAction(AddSkipCount);
    }

    /// <summary>
    /// The fifth press (5 &gt; 4) and each one after it pause time and show a yes/no prompt. Yes
    /// runs FinishTutorial. No only sets timeScale back to 1. The count is not reset here, so each
    /// further press asks again.
    /// </summary>
    public virtual void AddSkipCount()
    {
        skipCount++;
        if (skipCount > 4)
        {
            Time.timeScale = 0;
            MessageManager.Instance().AddYNMessage(
                "提示", "是否需要跳过该教程"
                , new CallableAction(FinishTutorial)
                , new CallableAction(delegate() { Time.timeScale = 1; }));
        }
    }

    /// <summary>
    /// Does the same setup as the first part of DoTutorialStart without starting the coroutine.
    /// Only slot 0 is enabled, the equip slots' parent is hidden, WeaponManager is held in test
    /// mode with MachineGun, cat mood is off, the skill button is hidden, and flow 0 starts.
    /// </summary>
    public virtual void GameStart()
    {
        slots[0].SetEnabled(true);
        slots[1].SetEnabled(false);
        slots[2].SetEnabled(false);
        slots[3].SetEnabled(false);
		// Hides the parent object of the first equip slot. DoTutorialStart shows it again before
		// the slot tip.
		im.equipSlots[0].transform.parent.gameObject.SetActive(false);
		for(int i = 0; i < slots.Length; i++)
		slots[i].toggle = 0;
        wm.testing = true;
        wm.test = WeaponType.MachineGun;
        wm.catsMoodOn = false;
        skillButton.SetActive(false);
        toggle = 0f;
        interval = 3f;
        stage = 0;
        tutorialOn = true;

        curTutorial = flows[0];
        curTutorial.StartTutorial();
        skipBtn.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Lifts the three throw and replace locks and restores cat mood and normal weapon use. It
    /// turns the skill button back on, clears flag 0, tells the running flow to save and finish,
    /// and saves. curTutorial must be non-null here, because it is dereferenced without a check.
    /// </summary>
    public virtual void FinishTutorial()
    {
        wm.throwCatOff = false;
        wm.replaceCatOff = false;
        wm.throwEquipCatOff = false;
        tutorialOn = false;
        tipBar.Hide();
        GameManager.Instance().SlideToGotobase();
        skipBtn.gameObject.SetActive(false);
        wm.catsMoodOn = true;
        wm.testing = false;
        skillButton.SetActive(true);
        skillButton.GetComponent<SkillButton>().EnableButton();
        data.tutorials[0] = 0;
        Instance().curTutorial.SaveFinish();
        Instance().curTutorial.FinishTutorial();

        data.Save();
        // When reached through the skip prompt, this ends the DoTutorialStart coroutine partway.
        // At the natural end of the coroutine it is the last step.
        StopAllCoroutines();
    }

	/// <summary>
	/// Counts active objects tagged "Enemy", since FindGameObjectsWithTag returns only active ones.
	/// It returns true when there are none.
	/// </summary>
	public virtual bool EnemyClear()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		if(enemies.Length > 0)
			return false;
		return true;
	}
	
    /// <summary>
    /// Runs the lesson on this component. StopAllCoroutines in FinishTutorial ends it.
    /// </summary>
    public virtual void TutorialStart()
    {
        StartCoroutine(DoTutorialStart());
    }

	/// <summary>
	/// Runs these steps in order. Setup and a 3 s wait, then the goal tip, 1 s, and the drag tip.
	/// Drag cats to empty equip slots until a cat is low on health, then show the health tip and
	/// drag onto that cat. Load enemy block 1 and wait for ship damage. Stop spawning, wait for a
	/// clear field, and teach repair. Show the slot tip and run the combo drags until
	/// weaponCount[3] reaches 3. Show the combo tip and heal again. Show the ship skill tip and
	/// wait for the skill to fire. Show the end tip for 5 s and finish.
	/// </summary>
	public virtual IEnumerator DoTutorialStart()
	{
		slots[0].SetEnabled(true);
		slots[1].SetEnabled(false);
		slots[2].SetEnabled(false);
		slots[3].SetEnabled(false);
		im.equipSlots[0].transform.parent.gameObject.SetActive(false);
        for (int i = 0; i < slots.Length; i++)
            slots[i].toggle = 0;
		wm.testing = true;
		wm.test = WeaponType.MachineGun;
		wm.catsMoodOn = false;
        skillButton.SetActive(false);
		toggle = 0f;
		interval = 3f;
		stage = 0;
		tutorialOn = true;

		curTutorial = flows[0];
		curTutorial.StartTutorial();
        skipBtn.gameObject.SetActive(true);
		
        // Timed waits add TimerController.realDeltaTime each frame until the total reaches
        // waitTime; here that is 3 seconds.
        float elapsedTime = 0.0f;
        float waitTime = 3.0f;  //time to wait in seconds

        // Throwing, replacing and throwing equipped cats are all locked at first. Later steps
        // unlock them one at a time.
        wm.throwCatOff = true;
        wm.replaceCatOff = true;
        wm.throwEquipCatOff = true;

		WeaponSlot wSlot = null;
		EquipSlot eSlot = null;
		EquipSlot lowHealth = null;
		Vector3 fingerPos = new Vector3();

        while (elapsedTime < waitTime)
        {
            elapsedTime += TimerController.realDeltaTime;
            yield return new WaitForEndOfFrame();
        }
		goalTip.ShowMenu();
		// Each tip blocks the lesson until its GameObject goes inactive.
		while(goalTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		elapsedTime = 0.0f;
        waitTime = 1.0f;
		
		while (elapsedTime < waitTime)
        {
            elapsedTime += TimerController.realDeltaTime;
            yield return new WaitForEndOfFrame();
        }
		dragTip.ShowMenu();
		
		while(dragTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		// While a filled, open weapon slot and an empty equip slot both exist, the finger loops
		// from the slot to the empty equip slot. When either is missing, the finger is hidden. The
		// finger's active state works as a flag, so the setup runs once each time it appears.
		while(true)
		{
			wSlot = GetWeaponSlot();
			eSlot = GetEquipSlot();
			lowHealth = GetLowHealthEquipSlot();
			if(wSlot != null && eSlot != null)
			{
				if(!finger.gameObject.activeInHierarchy)
				{
                    wSlot.FlashOn();
					tipBar.Show(Language.Get("DragTip", "Tip"));
					iTween.Stop(finger.gameObject);
					finger.gameObject.SetActive(true);
		            // The finger starts at the slot's world x and y and keeps its own z. The
		            // target is then turned into the finger parent's local space, which is what
		            // the islocal tween expects. The tween loops every 2 seconds even while time
		            // is frozen.
		            fingerPos = finger.transform.position;
		            fingerPos.x = wSlot.transform.position.x;
		            finger.transform.position = fingerPos;

		            fingerPos = finger.transform.position;
		            fingerPos.y = wSlot.transform.position.y;
		            finger.transform.position = fingerPos;
                    fingerPos = finger.transform.parent.InverseTransformPoint(eSlot.transform.position);
                    iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
					
					
					HightlightObject(wSlot.gameObject);
					HightlightObject(eSlot.gameObject);
				}
			}
			else
			{
	            if (finger.gameObject.activeInHierarchy)
    	        {
                    tipBar.Hide();
					RemoveAllHightlight();

                    iTween.Stop(finger.gameObject);
                    finger.gameObject.SetActive(false);
        	    }
        	}

			// Leaves once some equipped cat is low on health while a filled weapon slot still
			// exists.
			if(lowHealth != null && wSlot != null)
				break;
			
			yield return null;
		}
		
		healthTip.ShowMenu();
		// Replacing is allowed so that a new cat can be dropped onto the low-health one.
		wm.replaceCatOff = false;
		while(healthTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		// Points from a filled slot to the low-health cat. It breaks on the first frame that
		// either one is missing, after clearing the finger and highlights.
		while(true)
		{
			wSlot = GetWeaponSlot();
			lowHealth = GetLowHealthEquipSlot();
			if(wSlot != null && lowHealth != null)
			{
				if(!finger.gameObject.activeInHierarchy)
				{
	                wSlot.FlashOn();
					iTween.Stop(finger.gameObject);
					finger.gameObject.SetActive(true);
		            fingerPos = finger.transform.position;
		            fingerPos.x = wSlot.transform.position.x;
		            finger.transform.position = fingerPos;

		            fingerPos = finger.transform.position;
		            fingerPos.y = wSlot.transform.position.y;
		            finger.transform.position = fingerPos;
                    fingerPos = finger.transform.parent.InverseTransformPoint(lowHealth.transform.position);
                    iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
					HightlightObject(wSlot.gameObject);
					HightlightObject(lowHealth.gameObject);
				}
			}
			else
			{
                RemoveAllHightlight();
	                    
               	iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(false);
                break;
        	}
	            	
			yield return null;
		}
		
		while(true)
		{
			// Waits for the field to be empty, then loads enemy block sequence 1.
			if(em.GetEnemyCount () == 0)
			{
				em.blockIndex = 1;
				em.LoadBlockSequence(em.blockIndex);
				break;
			}
			yield return null;
		}
		
		while(true)
		{
			// Waits until the ship drops below 99% of max HP. For example, with maxHP 200 it
			// breaks at any HP under 198. Setting em.alive to false then ends spawning for this
			// step.
			if(player.ship.HP < player.ship.maxHP*0.99f)
			{
				em.alive = false;
				break;
			}
			yield return null;
		}	
		
		while(true)
		{
			if(em.GetEnemyCount() <=0)
				break;
			yield return null;
		}
        repairTip.ShowMenu();
        // The forced weapon switches to RepairRobot, and slot 1 is enabled and refreshed so a
        // repair cat can appear there.
        wm.test = WeaponType.RepairRobot;
		slots[1].SetEnabled(true);
		slots[1].Refresh();
        wm.replaceCatOff = false;
		
		while(repairTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		while(true)
		{
			// The equip target may be either an empty active slot or one holding something other
			// than a repair robot.
			wSlot = GetWeaponSlot(WeaponType.RepairRobot);
			eSlot = GetEquipSlot(WeaponType.RepairRobot);
			if(eSlot != null && wSlot != null && !finger.gameObject.activeInHierarchy)
			{
				tipBar.Show(Language.Get("RepairTip", "Tip"));
                wSlot.FlashOn();
                iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(true);
                fingerPos = finger.transform.position;
                fingerPos.x = wSlot.transform.position.x;
                finger.transform.position = fingerPos;

                fingerPos = finger.transform.position;
                fingerPos.y = wSlot.transform.position.y;
                finger.transform.position = fingerPos;
                fingerPos = finger.transform.parent.InverseTransformPoint(eSlot.transform.position);
                iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
				
				HightlightObject(wSlot.gameObject);
				HightlightObject(eSlot.gameObject);
			}
			
			// Holds the loop until the repair slot's drag is empty, and only then takes the finger
			// and highlights down.
			if(eSlot != null && wSlot != null)
			{
				while(!wSlot.drag.empty)
					yield return null;
			}
			if (finger.gameObject.activeInHierarchy)
   	        {
                tipBar.Hide();
				RemoveAllHightlight();
                iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(false);
       	    }
        	// The step ends once HP is back to 99% or more of max, which also turns off the forced
        	// weapon.
        	if(player.ship.HP >= player.ship.maxHP*0.99f)
        	{
        		wm.testing = false;
        		break;
        	}
			yield return null;
		}
		
        elapsedTime = 0.0f;
        waitTime = 3.0f;  //time to wait in seconds

        while (elapsedTime < waitTime)
        {
            elapsedTime += TimerController.realDeltaTime;
            yield return new WaitForEndOfFrame();
        }
		slotTip.ShowMenu();
		((EquipSlot)im.equipSlots[0]).transform.parent.gameObject.SetActive(true);
		while(slotTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		wm.throwCatOff = false;
		wm.throwEquipCatOff = false;
		// stepStart goes up by one when the repair hint shows. From then on, each pass forces
		// MachineGun and keeps counting. Trace: 0; repair hint shown → 1; next pass 1 >= 1 →
		// MachineGun and 2.
		int stepStart = 0;
		int stepEnd = 1;

        wm.testing = true;
        wm.test = WeaponType.RepairRobot;

		bool repairOk = false, machineOk = false, bothOk = false;

		// Spawning resumes for the combo step.
		em.alive = true;
		
		while(true)
		{
			WeaponSlot repairSlot = GetWeaponSlot(WeaponType.RepairRobot);
			EquipSlot repairEquipSlot = GetWeaponEquipSlot(WeaponType.RepairRobot);
            wSlot = GetWeaponSlot(WeaponType.MachineGun);
            eSlot = GetEquipSlot();
			
			if(stepStart >= stepEnd)
			{
				wm.testing = true;
		        wm.test = WeaponType.MachineGun;
				stepStart++;
			}
			
			// The hints are tried in order. A filled repair slot comes first, with the finger
			// moving toward a point offset by (1000, 300, 0) from the finger's parent. Next comes
			// a machine gun onto an empty equip slot, then a machine gun onto the slot that holds
			// the repair robot. The branch that shows the finger sets its flag, and the matching
			// block below waits for that slot to empty before hiding the finger.
			if(!repairOk || !machineOk || !bothOk)
			{
				if(repairSlot != null)
				{
					if(!finger.gameObject.activeInHierarchy)
					{
						repairOk = true;
						stepStart ++;
						wm.throwCatOff = false;
						tipBar.Show(Language.Get("ComboTip1","Tip"));
						tipBar1.Show(Language.Get("TutorialSlot_2", "Tutorial"));
						repairSlot.FlashOn();
		                iTween.Stop(finger.gameObject);
		                finger.gameObject.SetActive(true);
		                fingerPos = finger.transform.position;
		                fingerPos.x = repairSlot.transform.position.x;
		                finger.transform.position = fingerPos;
	
		                fingerPos = finger.transform.position;
		                fingerPos.y = repairSlot.transform.position.y;
		                finger.transform.position = fingerPos;
		                fingerPos = finger.transform.parent.InverseTransformPoint(finger.transform.parent.position + new Vector3(1000, 300, 0));
		                iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
						
						HightlightObject(repairSlot.gameObject);
					}
				}
				else if(wSlot != null && eSlot != null)
				{
					if(!finger.gameObject.activeInHierarchy)
					{
						machineOk = true;
						wm.throwCatOff = true;
						tipBar.Show(Language.Get("ComboTip1","Tip"));
						tipBar1.Show(Language.Get("TutorialSlot_2", "Tutorial"));
                        wSlot.FlashOn();
		                iTween.Stop(finger.gameObject);
		                finger.gameObject.SetActive(true);
		                fingerPos = finger.transform.position;
		                fingerPos.x = wSlot.transform.position.x;
		                finger.transform.position = fingerPos;
	
		                fingerPos = finger.transform.position;
		                fingerPos.y = wSlot.transform.position.y;
		                finger.transform.position = fingerPos;
		                fingerPos = finger.transform.parent.InverseTransformPoint(eSlot.transform.position);
		                iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
								
										
						HightlightObject(wSlot.gameObject);
						HightlightObject(eSlot.gameObject);
					}
				}
				else if(wSlot != null && repairEquipSlot != null)
				{
					if(!finger.gameObject.activeInHierarchy)
					{
						bothOk = true;
						wm.throwCatOff = true;
						tipBar.Show(Language.Get("ComboTip1","Tip"));
						tipBar1.Show(Language.Get("TutorialSlot_2", "Tutorial"));
	                    wSlot.FlashOn();
	                    iTween.Stop(finger.gameObject);
	                    finger.gameObject.SetActive(true);
	                    fingerPos = finger.transform.position;
	                    fingerPos.x = wSlot.transform.position.x;
	                    finger.transform.position = fingerPos;

	                    fingerPos = finger.transform.position;
	                    fingerPos.y = wSlot.transform.position.y;
	                    finger.transform.position = fingerPos;
	                    fingerPos = finger.transform.parent.InverseTransformPoint(repairEquipSlot.transform.position);
	                    iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
						
						HightlightObject(wSlot.gameObject);
						HightlightObject(repairEquipSlot.gameObject);
					}
				}
			}
				
			if(repairOk)
			{
				if(repairSlot != null)
				{
					while(!repairSlot.drag.empty)
						yield return null;
				}
	            if (finger.gameObject.activeInHierarchy)
		        {
                    RemoveAllHightlight();
                    	
                	iTween.Stop(finger.gameObject);
	                finger.gameObject.SetActive(false);
        	    }
				// Flags are reset after each wait, so the next pass can pick a hint again.
				repairOk = false;
			} 
			
			if(bothOk)
			{
				if(wSlot != null && repairEquipSlot != null)
				{
					while(!wSlot.drag.empty)
						yield return null;
				}
	            if (finger.gameObject.activeInHierarchy)
		        {
                    RemoveAllHightlight();
                    
                	iTween.Stop(finger.gameObject);
	                finger.gameObject.SetActive(false);
        	    }
				bothOk = false;
			} 

			if(machineOk)
			{
				if(wSlot != null && eSlot != null)
				{
					while(!wSlot.drag.empty)
						yield return null;
				}
	            if (finger.gameObject.activeInHierarchy)
		        {
                    RemoveAllHightlight();
                    
                	iTween.Stop(finger.gameObject);
	                finger.gameObject.SetActive(false);
        	    }
				machineOk = false;
			} 

			// Leaves the combo step once im.weaponCount[3] equals 3.
			if(im.weaponCount[3] == 3)
				break;
			else
				yield return null;
		}

        tipBar.Hide();
        tipBar1.Hide();

        while(true)
        {
            if (em.GetEnemyCount() <= 0)
                break;
            yield return null;
        }

        comboTip.ShowMenu();
		
		while(comboTip.gameObject.activeInHierarchy)
		{
			yield return null;
		}
        bool showFinger = false;
        // Replacing stays locked until a low-health target appears; the branch below then unlocks
        // it.
        wm.replaceCatOff = true;
        while (true)
        {
            lowHealth = GetLowHealthEquipSlot();
			wSlot = GetWeaponSlot(WeaponType.MachineGun);
			if(wSlot != null && lowHealth != null)
			{
				if(!finger.gameObject.activeInHierarchy)
				{
					showFinger = true;
					wm.throwCatOff = true;
					wm.replaceCatOff = false;
					tipBar.Show(Language.Get("ComboTip2", "Tip"));
	                wSlot.FlashOn();
	                iTween.Stop(finger.gameObject);
	                finger.gameObject.SetActive(true);
	                fingerPos = finger.transform.position;
	                fingerPos.x = wSlot.transform.position.x;
	                finger.transform.position = fingerPos;

	                fingerPos = finger.transform.position;
	                fingerPos.y = wSlot.transform.position.y;
	                finger.transform.position = fingerPos;
	                fingerPos = finger.transform.parent.InverseTransformPoint(lowHealth.transform.position);
	                iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
					
					HightlightObject(wSlot.gameObject);
					HightlightObject(lowHealth.gameObject);
				}
			}
			else
			{
	            if (finger.gameObject.activeInHierarchy)
    	        {
                    RemoveAllHightlight();
	                    
                	iTween.Stop(finger.gameObject);
	                finger.gameObject.SetActive(false);
        	    }
        	}

            // Ends only after the finger has been shown at least once and no equipped cat is still
            // low on health. This keeps the loop from ending on the first frame, before any cat is
            // hurt.
            if (lowHealth == null && showFinger)
            {
                tipBar.Hide();
                wm.throwCatOff = false;
                break;
            }

            yield return null;
        }

        elapsedTime = 0.0f;
        waitTime = 3.0f;  //time to wait in seconds

        while (elapsedTime < waitTime)
        {
            elapsedTime += TimerController.realDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        PlayerController curPlayer = PlayerController.Instance();
        skillButton.SetActive(true);
        // Hides the fire button's door object and refreshes the ship's fire component before the
        // ship skill tip.
        ui.inGameUI.fireBtn.door.gameObject.SetActive(false);
        curPlayer.ship.fire.Refresh();
       
        shipSkillTip.ShowMenu();

        while (shipSkillTip.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        tipBar.Show(Language.Get("WeaponTip", "Tip"));
        while (true)
        {
            // While fire is ready, the skill button is highlighted only while time is running.
            // HightlightObject sets timeScale to 0, so it is added once and not again on each
            // frame. Once fire is no longer ready, the door comes back and the highlights are
            // removed.
            if (curPlayer.ship.fire.ready)
            {
                if(Time.timeScale > 0)
                    HightlightObject(skillButton);
            }
            else
            {
                ui.inGameUI.fireBtn.door.gameObject.SetActive(true);
                RemoveAllHightlight();
                break;
            }
            yield return null;
        }
        // Shows the closing tip for 5 seconds, then finishes.
        tipBar.Show(Language.Get("TutorialEndTip", "Tip"));
        elapsedTime = 0.0f;
        waitTime = 5.0f;  //time to wait in seconds
        while (elapsedTime < waitTime)
        {
            elapsedTime += TimerController.realDeltaTime;
            yield return new WaitForEndOfFrame();
        }
		FinishTutorial();
		yield return null;
	}
	
	/// <summary>
	/// Returns the first equip slot, in im.equipSlots order, whose cat reports LowHealth, or null.
	/// Every element is cast to EquipSlot, so an element of another type throws
	/// InvalidCastException.
	/// </summary>
	public virtual EquipSlot GetLowHealthEquipSlot()
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{	
			if(((EquipSlot)im.equipSlots[i]).weaponObj != null && ((EquipSlot)im.equipSlots[i]).cat.LowHealth())
				return (EquipSlot)im.equipSlots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first weapon slot that is filled, alive and has its door open, or null.
	/// </summary>
	public virtual WeaponSlot GetWeaponSlot()
	{
		for(int i = 0; i < slots.Length; i++)
		{
			if(!slots[i].drag.empty && slots[i].alive && slots[i].IsDoorOpen())
				return slots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Same rules as above, and the slot's weapon must also be of the given type.
	/// </summary>
	public virtual WeaponSlot GetWeaponSlot(WeaponType _weapon)
	{
		for(int i = 0; i < slots.Length; i++)
		{
			if(!slots[i].drag.empty && slots[i].alive && slots[i].IsDoorOpen() && slots[i].weapon.type == _weapon)
				return slots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first active equip slot with no weaponObj, or null.
	/// </summary>
	public virtual EquipSlot GetEquipSlot()
	{
        for (int i = 0; i < im.equipSlots.Length; i++)
        {
            if (((EquipSlot)im.equipSlots[i]).weaponObj == null
                && ((EquipSlot)im.equipSlots[i]).gameObject.activeInHierarchy)
                return (EquipSlot)im.equipSlots[i];
        }
        return null;
	}
	
	/// <summary>
	/// Returns the first active equip slot whose weapon is of the given type. Slots with a null
	/// weapon are skipped.
	/// </summary>
	public virtual EquipSlot GetWeaponEquipSlot(WeaponType _weapon)
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{
			if(((EquipSlot)im.equipSlots[i]).gameObject.activeInHierarchy && ((EquipSlot)im.equipSlots[i]).weapon != null && ((EquipSlot)im.equipSlots[i]).weapon.type == _weapon)
				return (EquipSlot)im.equipSlots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first active equip slot that is either empty or holds a different type. For
	/// example, with slots holding RepairRobot, null and MachineGun, and _weapon = RepairRobot, it
	/// returns the second. A slot with weaponObj set but weapon null is passed over.
	/// </summary>
	public virtual EquipSlot GetEquipSlot(WeaponType _weapon)
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{
			if(((EquipSlot)im.equipSlots[i]).gameObject.activeInHierarchy)
			{
                if (((EquipSlot)im.equipSlots[i]).weaponObj == null)
                    return (EquipSlot)im.equipSlots[i];
                if (((EquipSlot)im.equipSlots[i]).weapon != null && ((EquipSlot)im.equipSlots[i]).weapon.type != _weapon)
                    return (EquipSlot)im.equipSlots[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same test as GetLowHealthEquipSlot, returned as a bool.
	/// </summary>
	public virtual bool LowHealth()
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{	
            if (((EquipSlot)im.equipSlots[i]).weaponObj != null && ((EquipSlot)im.equipSlots[i]).cat.LowHealth())
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// True when a filled slot holds a repair robot and its catDoor.up object is inactive. Unlike
	/// GetWeaponSlot, it does not check alive.
	/// </summary>
	public virtual bool CheckRepair()
	{
		for(int i = 0; i < slots.Length; i++)
		{
			if(!slots[i].drag.empty && slots[i].weapon.type == WeaponType.RepairRobot && !slots[i].catDoor.up.gameObject.activeInHierarchy)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Like GetWeaponSlot(), but it tests that catDoor.up is inactive instead of calling
	/// IsDoorOpen.
	/// </summary>
	public virtual WeaponSlot CheckSlots()
	{
		for(int i = 0; i < slots.Length; i++)
		{
			if(!slots[i].drag.empty && slots[i].alive && !slots[i].catDoor.up.gameObject.activeInHierarchy)
				return slots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first equip slot with both weaponObj and weapon set. It does not check whether
	/// the slot is active.
	/// </summary>
	public virtual EquipSlot CheckShipSlot()
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{	
			if(((EquipSlot)im.equipSlots[i]).weaponObj != null && ((EquipSlot)im.equipSlots[i]).weapon != null)
				return (EquipSlot)im.equipSlots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first active equip slot with no weaponObj.
	/// </summary>
	public virtual EquipSlot GetEmptyShipSlot()
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{	
			if(((EquipSlot)im.equipSlots[i]).weaponObj == null && ((EquipSlot)im.equipSlots[i]).gameObject.activeInHierarchy)
				return (EquipSlot)im.equipSlots[i];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first active equip slot that is empty or holds a weapon of a different type.
	/// </summary>
	public virtual EquipSlot GetAvailableShipSlot(WeaponType _weapon)
	{
		for(int i = 0; i < im.equipSlots.Length; i++)
		{
			if(((EquipSlot)im.equipSlots[i]).gameObject.activeInHierarchy)
			{
                if (((EquipSlot)im.equipSlots[i]).weaponObj == null)
                    return (EquipSlot)im.equipSlots[i];
                if (((EquipSlot)im.equipSlots[i]).weapon != null && ((EquipSlot)im.equipSlots[i]).weapon.type != _weapon)
                    return (EquipSlot)im.equipSlots[i];
			}
		}
		return null;
	}

    /// <summary>
    /// Keeps its state in wSlot, eSlot, tSlot, combo and throwing between calls. At stage 11,
    /// unless a combo hint is showing, it first runs the repair-throw hint and may return early. It
    /// then shows or hides a drag hint picked by stage.
    /// </summary>
    public virtual void DragTipCheck()
    {
        bool clear = false;
        WeaponSlot tempSlot = null;
        if(stage == 11 && !combo)
	    {
		    tempSlot = GetWeaponSlot(WeaponType.RepairRobot);
            // A repair slot that differs from the one remembered last time forces the old finger
            // and highlights off.
            if(tSlot != tempSlot && tSlot != null)
                clear = true;
            tSlot = tempSlot;
            bool repeat = false;
            if(clear)
            {
                finger.gameObject.SetActive(false);
				RemoveAllHightlight();
            }
            // Trace with the finger hidden and a repair slot found. If not throwing, it shows the
            // finger, sets throwing, nulls tSlot and returns. If already throwing, it hides the
            // finger, clears throwing and returns. With no repair slot it hides and carries on to
            // the drag hint.
            if(!finger.gameObject.activeInHierarchy)
            {
                if(tSlot != null)
                    repeat = true;
                if(tSlot != null && !throwing)
                {
					iTween.Stop(finger.gameObject);
					finger.gameObject.SetActive(true);
	                Vector3 fingerPos = finger.transform.position;
	                fingerPos.x = tSlot.transform.position.x;
	                finger.transform.position = fingerPos;

	                fingerPos = finger.transform.position;
	                fingerPos.y = tSlot.transform.position.y;
	                finger.transform.position = fingerPos;
                    throwing = true;

					fingerPos = finger.transform.parent.InverseTransformPoint(finger.transform.parent.position + new Vector3(1000, 300, 0));
		            iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
		            RemoveAllHightlight();
		            HightlightObject(tSlot.gameObject);
                    tSlot = null;
                }
                else
                {
                    throwing = false;
                    clear = false;
                    iTween.Stop(finger.gameObject);
                    finger.gameObject.SetActive(false);
                    RemoveAllHightlight();
                }
                if(repeat)
                    return;
            } else
            {
                // While the finger is up and a repair slot still exists, it leaves the hint as is.
                // Otherwise it takes the hint down and carries on.
                if(tSlot != null)
                    return;
                throwing = false;
                clear = false;
                iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(false);
                RemoveAllHightlight();
            }
	    }
	    
	    clear = false;
        // Picks the pair for the drag hint by stage. At 7 or below, any filled slot goes to an
        // empty equip slot. At 9 a repair robot is used and at 11 a machine gun, each going to an
        // empty or other-weapon slot. Any other stage clears both.
        if(stage <= 7)
        {
            tempSlot = GetWeaponSlot();
            // Stops the old slot flashing when a different slot is chosen.
            if (wSlot != tempSlot && wSlot != null)
                wSlot.FlashOff();
            wSlot = tempSlot;
            eSlot = GetEquipSlot();
        } 
        else if(stage == 9)
        {
            tempSlot = GetWeaponSlot(WeaponType.RepairRobot);
            if (wSlot != tempSlot && wSlot != null)
            {
                wSlot.FlashOff();
                clear = true;
            }
            wSlot = tempSlot;
            eSlot = GetAvailableShipSlot(WeaponType.RepairRobot);
            eSlot = GetEquipSlot(WeaponType.RepairRobot);
        } 
        else if(stage == 11)
        {
            tempSlot = GetWeaponSlot(WeaponType.MachineGun);
            if(wSlot != tempSlot && wSlot != null)
            {
                wSlot.FlashOff();
	            clear = true;
            }
            wSlot = tempSlot;
            eSlot = GetAvailableShipSlot(WeaponType.MachineGun);
            eSlot = GetEquipSlot(WeaponType.MachineGun);
        } 
        else
        {
            if(wSlot != null)
                wSlot.FlashOff();
            wSlot = null;
            eSlot = null;
        }
        if(clear)
        {
            finger.gameObject.SetActive(false);
	        RemoveAllHightlight();
        }
		// With the finger hidden and both ends found, it shows the finger from wSlot to eSlot and
		// swaps in new highlights. Both fields are then nulled, so the next call looks them up
		// again. At stage 11 this sets combo.
		if(!finger.gameObject.activeInHierarchy)
		{
			if(wSlot != null && eSlot != null)
			{
				wSlot.FlashOn();
				iTween.Stop(finger.gameObject);
				finger.gameObject.SetActive(true);
	            Vector3 fingerPos = finger.transform.position;
	            fingerPos.x = wSlot.transform.position.x;
	            finger.transform.position = fingerPos;

	            fingerPos = finger.transform.position;
	            fingerPos.y = wSlot.transform.position.y;
	            finger.transform.position = fingerPos;

	            fingerPos = finger.transform.parent.InverseTransformPoint(eSlot.transform.position);
	            iTween.MoveTo(finger.gameObject, iTween.Hash("islocal", true, "x", fingerPos.x, "y", fingerPos.y, "time", 2, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
				RemoveAllHightlight();
				HightlightObject(wSlot.gameObject);
				HightlightObject(eSlot.gameObject);
				wSlot = null;
				eSlot = null;
	            if(stage == 11)
				    combo = true;
			}
			else
			{
				iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(false);
				RemoveAllHightlight();
				wSlot = null;
				eSlot = null;
				if(stage == 11)
					combo = false;
			}
		} else
		{
			// If the finger is showing but either end has gone, it takes the hint down and clears
			// combo at stage 11.
			if(wSlot == null || eSlot == null)
			{
				iTween.Stop(finger.gameObject);
                finger.gameObject.SetActive(false);
				RemoveAllHightlight();
				wSlot = null;
				eSlot = null;
				if(stage == 11)
					combo = false;
			}
		}
        	
    
    }
    

    // Update is called once per frame
    public virtual void Update()
    {
    }

    /// <summary>
    /// Closes the ship skill tip and clears its fire-button flag. It then aims flow 0 at the
    /// in-game fire button with a zero offset.
    /// </summary>
    public virtual void SetFireBtn()
    {
        shipSkillTip.HideMenu();
        shipSkillTip.isFireBtnTutorial = false;
        flows[0].SetTarget(MenuSystem.Instance().inGameUI.fireBtn.gameObject, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Acts only at stage 16. It sets timeScale back to 1, removes one camera block, hides the tap
    /// object and unparents it. It then moves stage to 17 with toggle 0 and interval 2 seconds.
    /// </summary>
    public virtual void FireTutorial()
    {
        if (stage == 16)
        {
            Time.timeScale = 1;
            CameraController camCon = CameraController.Instance();
            camCon.RemoveBlock();
            
            tap.SetActive(false);
            tap.transform.parent = null;
            stage = 17;
            toggle = 0f;
            interval = 2f;
        }
    }
}
