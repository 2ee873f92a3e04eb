/*
 * Scene singleton that runs on each combo check. The first time the score manager's combo reaches
 * COMBO_TIMES (6), it spawns the player ship's combo ship with the given weapon. On later checks,
 * while the combo stays at or above that mark, it refills the combo ship's cat energy. Reset
 * clears the called flag, so the next time the threshold is reached a ship is spawned again.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboReinforcementMgr : MonoBehaviour
{
    /// <summary>
    /// Filled on the first Instance call by a scene search and reused after that; it stays null if
    /// the scene has no such component.
    /// </summary>
    [NonSerialized] static ComboReinforcementMgr instance;

    private int COMBO_TIMES = 6;

    bool called;

    public exSprite comboTimeUI;

    public static ComboReinforcementMgr Instance()
    {
        if (instance == null)
            instance = FindObjectOfType(typeof(ComboReinforcementMgr)) as ComboReinforcementMgr;

        return instance;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual int GetComboTimes()
    {
        return COMBO_TIMES;
    }

    public virtual void Check(WeaponType _weapon)
    {
        Ship ship = PlayerController.Instance().ship;
        if (ship == null) return;

        // WillCome needs called to be false and HasCalled needs it to be true, so at most one
        // branch runs per check.
        if (WillCome())
        {
            called = true;
            ship.InitComboShip(_weapon);
        }
        else if (HasCalled())
        {
            if (ship.comboShip == null) return;
            if (ship.comboShip.equipSlot == null) return;
            if (ship.comboShip.equipSlot.cat == null) return;
            ship.comboShip.equipSlot.cat.FullEnergy();
        }
    }

    public virtual void Reset()
    {
        called = false;
    }

    private bool WillCome()
    {
        bool willCome = !called;
        if (willCome)
        {
            willCome = ScoreManager.Instance().combo >= COMBO_TIMES;
        }
        return willCome;
    }

    private bool HasCalled()
    {
        bool hasCalled = called;
        if (hasCalled)
        {
            hasCalled = ScoreManager.Instance().combo >= COMBO_TIMES;
        }
        return hasCalled;
    }
}
