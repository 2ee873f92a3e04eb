/*
 * Groups the start, pos and hide transforms that are passed to a secondary ship's Init.
 */
using System;
using UnityEngine;

[Serializable]
public class SecondaryShipPos
{
    public Transform startPos;

    public Transform pos;

    public Transform hidePos;
}
