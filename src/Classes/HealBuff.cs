/*
 * Heals the player by 10 per unit of TimerController.deltaTime on each buff update while HP is
 * below max. The UI entry is shown when the buff starts and hidden when it ends.
 */
using System;
using UnityEngine;

[Serializable]
public class HealBuff : PlayerBuff
{
    float healRate = 10;

    public HealBuff()
    {
        interval = 90;
        instruction = "HealBuffText";
    }

    protected override void BuffEffectOn()
    {
        MenuSystem.Instance().inGameUI.PlayerBuffOn(this);
    }

    protected override void BuffEffectOff()
    {
        MenuSystem.Instance().inGameUI.PlayerBuffOff(this);
    }

    protected override void BuffUpdate()
    {
        if (player.ship.HP < player.ship.maxHP)
            player.Heal(healRate * TimerController.deltaTime);
    }
}
