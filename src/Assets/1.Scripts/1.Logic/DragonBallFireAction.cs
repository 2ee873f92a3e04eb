/*
 * Forwards Fire and ActionFinish calls to the DragonBallController held in dc.
 */
using System;
using UnityEngine;

[Serializable]
public class DragonBallFireAction : MonoBehaviour
{
    public DragonBallController dc;

    public virtual void Fire()
    {
        dc.Fire();
    }

    public virtual void ActionFinish()
    {
        dc.ActionFinish();
    }
}
