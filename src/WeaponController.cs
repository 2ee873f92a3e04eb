using System;
using UnityEngine;
[Serializable]
public class WeaponController : MonoBehaviour
{
}
