// Game class missing from the files (SecondaryShip): base of the ComboShip that flies in from its start place to its place beside the Ship and back out.
using System;
using UnityEngine;

[Serializable]
public class SecondaryShip : MonoBehaviour
{
    /// <summary>
    /// Seconds for both the fly-in and the fly-out.
    /// </summary>
    public const float HIDE_TIME = 0.5f;

    public Transform myTransform;

    public Transform startPos;

    public Transform pos;

    public Transform hidePos;

    public bool hasInit;

    public bool isAnimating;

    public bool isHiding;

    public virtual void Awake()
    {
        myTransform = transform;
    }

    public virtual void Init(SecondaryShipPos posInfo)
    {
        startPos = posInfo.startPos;
        pos = posInfo.pos;
        hidePos = posInfo.hidePos;
        hasInit = true;
        isHiding = false;
        // Update does not snap the ship to pos while isAnimating is true, so the iTween move is
        // not overridden.
        isAnimating = true;

        LockWeapon();
        myTransform.position = startPos.position;
        // The move ignores time scale, so it finishes during a pause; iTween calls AfterShow by
        // its name when the move ends.
        iTween.MoveTo(gameObject, iTween.Hash(
                          "time", HIDE_TIME,
                          "position", pos.position,
                          "ignoretimescale", true,
                          "easetype", iTween.EaseType.easeOutQuart,
                          "oncomplete", "AfterShow"
                      ));
    }

    public virtual void AfterShow()
    {
        isAnimating = false;
        UnlockWeapon();
    }

    public virtual void Hide()
    {
        // A ship that was never shown, or has already hidden, ignores Hide.
        if (!hasInit) return;

        isHiding = true;
        isAnimating = true;
        LockWeapon();
        iTween.MoveTo(gameObject, iTween.Hash(
                          "time", HIDE_TIME,
                          "position", hidePos.position,
                          "ignoretimescale", true,
                          "easetype", iTween.EaseType.easeInQuart,
                          "oncomplete", "AfterHide"
                      ));
    }

    public virtual void AfterHide()
    {
        // With hasInit false, Update stops following pos. The ship waits at its start place with
        // its weapons still locked until the next Init and AfterShow.
        hasInit = false;
        isHiding = false;
        isAnimating = false;
        myTransform.position = startPos.position;
    }

    public virtual void SetWeapon(WeaponType _weaponType) { }

    // the cats on board do not fire while the ship flies in or out
    public void LockWeapon()
    {
        SetWeaponsEnabled(false);
    }

    public void UnlockWeapon()
    {
        SetWeaponsEnabled(true);
    }

    void SetWeaponsEnabled(bool _enabled)
    {
        // Passing true also finds weapons on inactive children.
        Component[] weapons = GetComponentsInChildren(typeof(WeaponController), true);
        for (int i = 0; i < weapons.Length; i++)
        {
            (weapons[i] as WeaponController).enabled = _enabled;
            foreach (Collider c in weapons[i].GetComponents(typeof(Collider)))
                c.enabled = _enabled;    // a disabled script still gets trigger messages (before its Start)
        }
    }

    public virtual void Update()
    {
        // After arriving, the ship follows pos every frame, so it keeps its place beside the
        // moving Ship.
        if (hasInit && !isAnimating && pos != null)
            myTransform.position = pos.position;
    }
}
