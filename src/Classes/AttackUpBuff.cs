/*
 * Multiplies the player's damage factor by 1.1 while the buff is on and divides the same factor
 * back out when it ends. Each change is reported to the in-game UI; PlayerBuff does the timing.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackUpBuff : PlayerBuff
{
    float damageFactor = 1.1f;

    public AttackUpBuff()
    {
        interval = 90;
        instruction = "AttackBuffText";
    }

    protected override void BuffEffectOn()
    {
        player.damageFactor = player.damageFactor * damageFactor;
        MenuSystem.Instance().inGameUI.PlayerBuffOn(this);
    }

    protected override void BuffEffectOff()
    {
        player.damageFactor = player.damageFactor / damageFactor;
        MenuSystem.Instance().inGameUI.PlayerBuffOff(this);
    }

    protected override void BuffUpdate()
    {
    }
}
