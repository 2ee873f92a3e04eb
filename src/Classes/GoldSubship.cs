/*
 * Gold-type subship. While it is enabled, it registers with the player controller's enemy-killed
 * callback and spawns a coin emitter at its emit point for each kill; disabling it unregisters the
 * callback.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldSubship : Subship
{
    public GameObject coinEmitter;
    public Transform coinEmitPoint;

    public override void Awake()
    {
        base.Awake();
        type = SubshipType.Gold;
    }

    public override void OnEnable()
    {
        PlayerController.Instance().RegisterEnemyKilled(GenerateGold);
    }

    public override void OnDisable()
    {
        PlayerController.Instance().UnregisterEnemyKilled(GenerateGold);
    }

    void GenerateGold()
    {
        if (coinEmitter) Instantiate(coinEmitter, coinEmitPoint.position, Quaternion.identity);
    }
}
