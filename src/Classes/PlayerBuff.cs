/*
 * Base for timed player buffs. It is not a MonoBehaviour, so Awake and Update run only when an
 * owner calls them. BuffOn restarts the timer and applies the effect. Update runs the per-frame
 * effect until timePassed reaches interval, then turns the buff off.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerBuff
{
    protected float timePassed;
    protected float interval;
    protected string instruction;
    bool isOn;
    protected PlayerController player;

    public virtual void Awake()
    {
        player = PlayerController.Instance();
    }

    public virtual void Update()
    {
        if (!isOn) return;

        if (timePassed < interval)
        {
            BuffUpdate();
            timePassed += TimerController.deltaTime;
        }
        else
        {
            isOn = false;
            BuffOff();
        }
    }

    public virtual void BuffOn()
    {
        timePassed = 0;
        // Calling BuffOn on an active buff only refreshes its duration. The effect is not applied
        // a second time, so multiplicative effects such as the damage factor do not stack.
        if (isOn) return; isOn = true;
        BuffEffectOn();
    }

    public virtual void BuffOff()
    {
        isOn = false;
        BuffEffectOff();
    }

    public virtual bool IsOn()
    {
        return isOn;
    }

    public virtual float TimeLeft()
    {
        return interval - timePassed;
    }

    public virtual string Instruction()
    {
        return instruction;
    }

    protected virtual void BuffEffectOn()
    {
    }

    protected virtual void BuffEffectOff()
    {
    }

    protected virtual void BuffUpdate()
    {
    }
}
