/*
 * Plays the game automatically by searching every way to drag the available weapons into equip
 * slots. GameStart records the active equip slots and the weapon slots in curPlan. Once
 * UpdateWeapons arms a timer, Update waits out the interval and calls UpdatePoint. UpdatePoint
 * refreshes curPlan from the live slots, lets GetPlan enumerate the assignments, scores each one
 * with GetPlanPoint and replays the best through Action. Action imitates drag and drop and rearms
 * the timer, so the cycle repeats. The player's HP shifts weight between attack and repair
 * weapons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs an equipped weapon with a ranking score set by UpdateExpect.
/// </summary>
[Serializable]
public class ExpectWeapon
{
    public Weapon weapon;
    public float point;
}

/// <summary>
/// Planning state of one equip slot. It holds the weapon the slot would have, replace (the placed
/// weapon is the one already there) and check (this search path has already used the slot).
/// </summary>
[Serializable]
public class EquipInfo
{
    public Weapon weapon;
    public EquipSlot slot;
    public bool replace;
    public bool check;
    /// <summary>
    /// Copies weapon and slot but clears both flags.
    /// </summary>
    public EquipInfo( EquipInfo _e )
    {
        weapon = _e.weapon;
        slot = _e.slot;
        check = false;
        replace = false;
    }

    public EquipInfo(){}
}

[Serializable]
public class WeaponInfo
{
    public Weapon weapon;
    public WeaponSlot slot;
    public WeaponInfo( WeaponInfo _w )
    {
        weapon = _w.weapon;
        slot = _w.slot;
    }

    public WeaponInfo(){}
}

[Serializable]
public class ActionInfo
{
    public WeaponSlot weaponSlot;
    public EquipSlot equipSlot;
    
    public ActionInfo( WeaponSlot _weapon, EquipSlot _equip )
    {
        weaponSlot = _weapon;
        equipSlot = _equip;
    }
}

/// <summary>
/// One candidate arrangement: the slot states, the drag steps that produce it, its score and its
/// number of replacing placements.
/// </summary>
[Serializable]
public class PlanInfo
{
    public EquipInfo[] equips;
    public WeaponInfo[] weapons;
    public UnityScript.Lang.Array actions;
    public float point;
    public int replace;
    
    public PlanInfo(){}
    
    public PlanInfo( int _equipCount, int _weaponCount )
    {
        int i;
        
        equips = new EquipInfo[_equipCount];
        for( i=0; i<equips.Length; i++ )
            equips[i] = new EquipInfo();
        
        weapons = new WeaponInfo[_weaponCount];
        for( i=0; i<weapons.Length; i++ )
            weapons[i] = new WeaponInfo();
        
        point = 0;
        actions = new UnityScript.Lang.Array();
    }
    
    /// <summary>
    /// Builds new info objects and a new action list, but the Weapon and slot references inside are
    /// shared with the source.
    /// </summary>
    public PlanInfo( PlanInfo _p )
    {
        int i;
        
        equips = new EquipInfo[_p.equips.Length];
        for( i=0; i<_p.equips.Length; i++ )
            equips[i] = new EquipInfo( _p.equips[i] );
        
        weapons = new WeaponInfo[_p.weapons.Length];
        for( i=0; i<_p.weapons.Length; i++ )
            weapons[i] = new WeaponInfo( _p.weapons[i] );
        
        actions = new UnityScript.Lang.Array();
        for( i=0; i<_p.actions.Count; i++ )
            actions.Add( _p.actions[i] );
        
        point = _p.point;
    }
}

public class AIManager : MonoBehaviour 
{
    private static AIManager instance;
    WeaponManager wm;
    InputManager im;
    GameManager gm;
    Database data;
    
    /// <summary>
    /// 0 idles; 1 counts toggle up to interval and then runs one evaluation.
    /// </summary>
    int stage;
    float toggle;
    float interval;
    Vector2 mousePos;
    bool mouseDown;
    
    PlayerController player;
    /// <summary>
    /// Weights for the attack and repair scores, rebalanced by HP in UpdatePoint; the start values
    /// match the healthy band.
    /// </summary>
    float atkFactor = 1f;
    float revFactor = 0.5f;
    List<PlanInfo> plans;
    int equipCount;
    int weaponCount;
    PlanInfo curPlan;
    public bool timerOn;
    public float testTime;
    float timer;
    bool gameStart;
    ExpectWeapon[] expectWeapons;
    
    public static AIManager Instance()
    {
        if(instance == null)
            instance = FindObjectOfType(typeof(AIManager)) as AIManager;

        return instance;
    }
    
    public virtual  void Awake() 
    {
        wm = WeaponManager.Instance();
        im = InputManager.Instance();
        gm = GameManager.Instance();
        data = Database.Instance();
        player = PlayerController.Instance();
    }
    
    /// <summary>
    /// Replays each step in order. It taps the source weapon slot, moves the input pointer to the
    /// target slot's screen position and releases, imitating a drag onto that slot. Afterwards the
    /// next evaluation is scheduled after an interval of 1.
    /// </summary>
    public virtual  void Action( PlanInfo _plan ) 
    {
        int i;
        for( i=0; i<_plan.actions.Count; i++ )
        {
            ActionInfo action = _plan.actions[i] as ActionInfo;
            action.weaponSlot.GetComponent<DragItem>().Tap();
            mousePos = Camera.main.WorldToScreenPoint( action.equipSlot.transform.position );
            im.mousePos = mousePos;
            action.weaponSlot.GetComponent<DragItem>().Release();
        }
        UpdateWeapons(1);
    }
    
    public virtual  int GetWeaponCount( PlanInfo _p, WeaponType _type )
    {
        int i;
        int count = 0;
        for( i=0; i<_p.equips.Length; i++ )
        {
            if( _p.equips[i].weapon != null )
            {
                if( _p.equips[i].weapon.type == _type )
                    count++;
            }
        }
            
        return count;
    }
    
    /// <summary>
    /// Scores every equipped weapon in the plan, counting ones that were already there. The base is
    /// 20 if the slot's cat is alerting and 10 otherwise, multiplied by the plan's count of that
    /// weapon type plus 1. A replacing placement on an alerting slot gets 20 only if it is the
    /// first such placement, of either kind; later ones get 9. Repair robots feed the repair total
    /// and other weapons the attack total, each scaled by its factor. For example, two same-type
    /// attack weapons on calm slots score 10*(2+1)=30 each, so 60.
    /// </summary>
    public virtual  void GetPlanPoint( PlanInfo _p )
    {
        int i;
        
        float atkPoint = 0;
        float revPoint = 0;
        int replaceCount = 0;
        for( i=0; i<_p.equips.Length; i++ )
        {
            if( _p.equips[i].weapon != null )
            {
                if( _p.equips[i].weapon.type == WeaponType.RepairRobot )
                {
                    if( _p.equips[i].replace == true )
                    {
                        if( _p.equips[i].slot.cat != null && _p.equips[i].slot.cat.GetAlert() )
                        {
                            if( replaceCount == 0 )
                                revPoint += 20 * (GetWeaponCount( _p, WeaponType.RepairRobot )+1);
                            else
                                revPoint += 9 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                            
                            replaceCount++;
                        }
                        else
                            revPoint += 10 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                    }
                    else
                    {
                        if(_p.equips[i].slot.cat != null && _p.equips[i].slot.cat.GetAlert())
                            revPoint += 20 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                        else
                            revPoint += 10 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                    }
                }
                else
                {
                    if( _p.equips[i].replace == true )
                    {
                        if( _p.equips[i].slot.cat != null && _p.equips[i].slot.cat.GetAlert() )
                        {
                            if( replaceCount == 0 )
                                atkPoint += 20 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                            else
                                atkPoint += 9 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                            
                            replaceCount++;
                        }
                        else
                            atkPoint += 10 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                    }
                    else
                    {
                        if(_p.equips[i].slot.cat != null && _p.equips[i].slot.cat.GetAlert())
                            atkPoint += 20 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                        else
                            atkPoint += 10 * (GetWeaponCount( _p, _p.equips[i].weapon.type )+1);
                    }
                }
            }
        }
        
        atkPoint *= atkFactor;
        revPoint *= revFactor;
        _p.point = revPoint + atkPoint;
        _p.replace = replaceCount;
    }
    
    /// <summary>
    /// Depth-first backtracking over weapon indices. Each weapon is first left unplaced, then
    /// placed on each active slot not yet used on this path. Each placement records the drag, swaps
    /// the weapon in, recurses and undoes every change, so _p ends as it began. At the last index
    /// the plan is scored and a copy is stored. For example, two weapons and two slots give 7
    /// plans: 3 with the first weapon unplaced and 2 for each slot it takes.
    /// </summary>
    public virtual  void GetPlan( PlanInfo _p, int _weaponIndex )
    {
        int i, j;
        if( _weaponIndex == weaponCount )
        {
            GetPlanPoint( _p );
            PlanInfo copy = new PlanInfo( _p );
            plans.Add( copy );
        }
        else
        {
            GetPlan( _p, _weaponIndex+1 );
            if( _p.weapons[_weaponIndex].weapon != null )
            {
                for( j=0; j<_p.equips.Length; j++ )
                {
                    if( _p.equips[j].slot.gameObject.activeInHierarchy == true && _p.equips[j].check == false )
                    {
                        ActionInfo actionInfo = new ActionInfo( _p.weapons[_weaponIndex].slot, _p.equips[j].slot );
                        _p.actions.Add( actionInfo );
                        
                        // Placing the very same weapon object the slot holds counts as a
                        // replacement in scoring.
                        if( _p.equips[j].weapon == _p.weapons[_weaponIndex].weapon )
                            _p.equips[j].replace = true;
                        else
                            _p.equips[j].replace = false;
                            
                        Weapon tmpW = _p.equips[j].weapon;
                        _p.equips[j].weapon = _p.weapons[_weaponIndex].weapon;
                        _p.weapons[_weaponIndex].weapon = null;
                        _p.equips[j].check = true;
                        GetPlan( _p, _weaponIndex+1 );
                        _p.actions.Remove( actionInfo );
                        // Undo in reverse order: the slot now holds the moved weapon, so it is
                        // handed back before the old weapon returns.
                        _p.weapons[_weaponIndex].weapon = _p.equips[j].weapon;
                        _p.equips[j].weapon = tmpW;
                        _p.equips[j].replace = false;
                        _p.equips[j].check = false;
                    }
                }
            }
        }
    }
    
    public virtual  int GetCount( WeaponType _type )
    {
        int i;
        return im.weaponCount[(int)_type];
    }
    
    /// <summary>
    /// Ranks equipped weapons by their current input count times their kind's factor, in ascending
    /// order.
    /// </summary>
    public virtual  void UpdateExpect()
    {
        int i;
        for( i=0; i<expectWeapons.Length; i++ )
        {
            expectWeapons[i].point = GetCount( expectWeapons[i].weapon.type );
            if( expectWeapons[i].weapon.type == WeaponType.RepairRobot )
                expectWeapons[i].point = expectWeapons[i].point * revFactor;
            else
                expectWeapons[i].point = expectWeapons[i].point * atkFactor;
        }
        SortByPoint( expectWeapons );
    }
    
    public virtual  void ThrowCards()
    {
        int i;
    }
    
    /// <summary>
    /// Copies live slot contents into curPlan and clears its flags, then rebuilds the plan list. It
    /// picks the highest score and breaks ties by fewer drag steps.
    /// </summary>
    public virtual  void UpdatePoint()
    {
        int i;  
        for( i=0; i<curPlan.equips.Length; i++ )
        {
            if( curPlan.equips[i].slot.weaponObj != null )
                curPlan.equips[i].weapon = curPlan.equips[i].slot.weapon;
            else
                curPlan.equips[i].weapon = null;
            curPlan.equips[i].check = false;
            curPlan.equips[i].replace = false;
        }
        
        for( i=0; i<curPlan.weapons.Length; i++ )
        {
            if( curPlan.weapons[i].slot.drag.empty == false )
                curPlan.weapons[i].weapon = curPlan.weapons[i].slot.weapon as Weapon;
            else
                curPlan.weapons[i].weapon = null;
        }
        
        plans.Clear();
        GetPlan( curPlan, 0 );
        
        // Because highest starts at 0, a plan must score above 0 to be chosen. With none chosen,
        // Action doesn't run and stage stays 0 until UpdateWeapons is called.
        float highest = 0;
        PlanInfo most = null;
        
        for( i=0; i<plans.Count; i++ )
        {
            PlanInfo plan = plans[i] as PlanInfo;
            if( plan.point > highest )
            {
                most = plan;                
                highest = most.point;
            }
            else if( plan.point == highest && most != null )
            {
                if( plan.actions.Count < most.actions.Count )
                {
                    most = plan;
                    highest = most.point;
                }
            }
        }
        
        if( most != null )
            Action( most );
        
        // The plan is already chosen, so the new factors only affect the next evaluation. For
        // example, HP at 60% of max selects revFactor 0.7.
        if( player.ship.HP >= player.ship.maxHP * 0.8f ) // cool
        {
            atkFactor = 1f;
            revFactor = 0.5f;
        }
        else if( player.ship.HP < player.ship.maxHP * 0.8f && player.ship.HP > player.ship.maxHP * 0.5f ) // divide
        {
            atkFactor = 1f;
            revFactor = 0.7f;
        }
        else if( player.ship.HP <= player.ship.maxHP * 0.5f )// hot
        {
            atkFactor = 0.6f;
            revFactor = 1f;
        }
        
        UpdateExpect();
        ThrowCards();
    }
    
    public virtual  void UpdateWeapons( float _interval )
    {
        toggle = 0;
        interval = _interval;
        stage = 1;
    }
    
    // Use this for initialization
    public virtual  void Start() 
    {
        plans = new List<PlanInfo>();
    }
    
    // Update is called once per frame
    public virtual  void Update () 
    {
        // Nothing runs before GameStart or while no equip slot is active.
        if( gameStart == false )
            return;
        
        if( equipCount == 0 )
            return;
        
        if( timerOn == true )
        {
            if( timer < testTime )
            {
                // Fires on the frame where the timer steps past testTime. For example, testTime
                // 10, timer 9.98 and delta 0.03 trigger the pause.
                if( timer < testTime && timer+TimerController.deltaTime > testTime )
                    gm.GamePause();
                
                timer += TimerController.deltaTime;
            }
        }

        if( stage == 0 )
                return;
        
        if( stage == 1 )
        {
            if( toggle < interval )
                toggle += TimerController.deltaTime;
            else
            {
                stage = 0;
                UpdatePoint();
            }
        }
        else if( stage == 2 )
        {
            
        }
    }

    /// <summary>
    /// Packs only the active equip slots, in order, into curPlan.equips, and all in-game weapon
    /// slots into curPlan.weapons. Expected weapons come from the weapon manager's equipped
    /// indices. The stage timer is not armed here, so evaluation waits for UpdateWeapons.
    /// </summary>
    public virtual  void GameStart()
    {
        int i;
        equipCount = 0;
        for( i=0; i<im.equipSlots.Length; i++ )
        {
            if( im.equipSlots[i].gameObject.activeInHierarchy )
                equipCount++;
        }
        
        weaponCount = MenuSystem.Instance().inGameUI.weaponSlots.Length;
        int j = 0;
        curPlan = new PlanInfo( equipCount, weaponCount );
        
        for( i=0; i<im.equipSlots.Length; i++ )
        {
            if( im.equipSlots[i].gameObject.activeInHierarchy )
                curPlan.equips[j++].slot = im.equipSlots[i];
        }
        for( i=0; i<weaponCount; i++ )
            curPlan.weapons[i].slot = MenuSystem.Instance().inGameUI.weaponSlots[i];
        
        expectWeapons = new ExpectWeapon[wm.equipedWeapons.Count];
        for( i=0; i<wm.equipedWeapons.Count; i++ )
        {
            expectWeapons[i] = new ExpectWeapon();
            expectWeapons[i].weapon = wm.weapons[ (int)wm.equipedWeapons[i] ];
        }
        
        gameStart = true;
        timer = 0;
    }
    
    /// <summary>
    /// Empties the plan and clears gameStart, so Update returns at once.
    /// </summary>
    public virtual  void GameOver()
    {
        equipCount = 0;
        weaponCount = 0;
        curPlan = new PlanInfo( equipCount, weaponCount );
        
        expectWeapons = new ExpectWeapon[0];
        
        gameStart = false;
    }
    
    /// <summary>
    /// Bubble sort, ascending by point, that stops after a pass with no swaps. For example, 3, 1, 2
    /// becomes 1, 2, 3 in one swapping pass, and a second pass confirms it. Arrays shorter than 2
    /// run no passes.
    /// </summary>
    public virtual  void SortByPoint( ExpectWeapon[] _array )
    {
        int i, j;
        int sorted;
        for( i=0; i<_array.Length-1; i++ )
        {
            sorted = 1; //排序成功标志
            for( j=0; j<_array.Length-i-1; j++ )
            {
                if( _array[j].point > _array[j+1].point )
                {
                    ExpectWeapon tmp = _array[j];
                    _array[j] = _array[j+1];
                    _array[j+1] = tmp;
                    sorted = 0;
                }
            }
            if(sorted == 1)        
                return;
        }
    }

	public virtual  void Main (){}
}
