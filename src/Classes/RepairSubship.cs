/*
 * Subship that alternates between repairing and resting. When ready, it starts the repair gun and
 * fires for REPAIR_DURATION, then stops, hides and begins resting. After REST_DURATION of rest it
 * becomes ready again. The sprite shows the repair or rest image for the current state, and
 * locking the weapon also deactivates the gun object.
 */
using System;
using UnityEngine;

[Serializable]
public class RepairSubship : Subship
{
    private float REPAIR_INTERVAL = 15;

    private float REPAIR_DURATION = 5;

    private float REST_DURATION = 30;
    
    bool isReady;

    float restTime;

    public RepairGunController repairGunCtrler;

    public exSprite sprite;

    public exSprite repairSprite;

    public exSprite restSprite;

    bool isShooting;

    float shootTime;

    public override void Awake()
    {
        base.Awake();
        type = SubshipType.Repair;

        isReady = true;
        isShooting = false;
    }

    public override void Init(SecondaryShipPos posInfo)
    {
        base.Init(posInfo);
        // Falls back to the player's ship when none was set, so the gun gets that ship as its heal
        // target.
        if (ship == null) ship = PlayerController.Instance().ship;
        repairGunCtrler.SetTarget(ship);
    }

    public override void Update()
    {
        base.Update();

        if (isReady)
        {
            if (isShooting)
            {
                if (shootTime < REPAIR_DURATION)
                {
                    // Counts only while shooting; after 5 units of deltaTime the gun stops and the
                    // ship hides.
                    shootTime += TimerController.deltaTime;
                }
                else
                {
                    repairGunCtrler.StopShoot();
                    isReady = false;
                    isShooting = false;
                    shootTime = 0;
                    Hide();
                }
            }
            else
            {
                // Firing begins on the first ready frame, and the duration count starts on the
                // frame after it.
                repairGunCtrler.StartShoot();
                isShooting = true;
            }

            sprite.SetSprite(repairSprite.atlas, repairSprite.index, true);
        }
        else
        {
            restTime += TimerController.deltaTime;

            if (restTime >= REST_DURATION)
            {
                isReady = true;
                restTime = 0;
            }

            sprite.SetSprite(restSprite.atlas, restSprite.index, true);
        }
    }

    protected override void LockWeapon()
    {
        base.LockWeapon();
        repairGunCtrler.gameObject.SetActive(false);
    }

    protected override void UnlockWeapon()
    {
        base.UnlockWeapon();
        repairGunCtrler.gameObject.SetActive(true);
    }
}
