// Game class missing from the files (Subship): base of the sub-ships (GoldSubship, RepairSubship) that fly beside the Ship at a SubshipTarget.
using System;
using UnityEngine;

[Serializable]
public class Subship : MonoBehaviour
{
    public Ship ship;

    public SubshipType type = SubshipType.None;

    /// <summary>
    /// Lerp rate per second toward the goal.
    /// </summary>
    public float followSpeed = 5;

    protected Transform myTransform;

    protected SubshipTarget target;

    protected Transform hidePos;

    protected bool isHiding;

    protected bool weaponLocked;

    public virtual void Awake()
    {
        myTransform = transform;
    }

    public virtual void OnEnable() { }

    public virtual void OnDisable() { }

    public virtual void Init(SecondaryShipPos posInfo)
    {
        hidePos = posInfo.hidePos;
        // The sub-ship starts at the start place, and Update then draws it toward its target.
        myTransform.position = posInfo.startPos.position;
        isHiding = false;
        UnlockWeapon();
    }

    public virtual void SetTarget(SubshipTarget _target)
    {
        target = _target;
    }

    public virtual void Update()
    {
        // While hiding, the goal is hidePos instead of the target; with no goal the sub-ship stays
        // where it is.
        Transform goal = isHiding ? hidePos : (target != null ? target.transform : null);
        if (goal != null)
            myTransform.position = Vector3.Lerp(myTransform.position, goal.position, Mathf.Clamp01(TimerController.deltaTime * followSpeed));
    }

    public virtual void Hide()
    {
        isHiding = true;
        LockWeapon();
        // Without a hidePos the sub-ship is deactivated at once; Reborn activates it again.
        if (hidePos == null) gameObject.SetActive(false);
    }

    public virtual void Reborn()
    {
        gameObject.SetActive(true);
        isHiding = false;
        UnlockWeapon();
    }

    protected virtual void LockWeapon()
    {
        weaponLocked = true;
    }

    protected virtual void UnlockWeapon()
    {
        weaponLocked = false;
    }
}
