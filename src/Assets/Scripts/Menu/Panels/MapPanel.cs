/*
 * A BasePanel subclass that adds no members of its own.
 */
using System;
using UnityEngine;

[Serializable()]
public class MapPanel : BasePanel
{

}
