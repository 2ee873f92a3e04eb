/*
 * Forwards LaunchShell to the FrozenGunController in frozenGunCtrl; Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class FrozenShellAnimEvent : MonoBehaviour
{
    public FrozenGunController frozenGunCtrl;

    public virtual void LaunchShell()
    {
        frozenGunCtrl.LaunchShell();
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
