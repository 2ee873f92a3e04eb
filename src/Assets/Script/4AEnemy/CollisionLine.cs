// Game class missing from the files (CollisionLine): a drawn enemy path (EnemyManager.customPath) whose nodes CustomPath follows, offset = the path's origin.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CollisionLine : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
    public Vector3 offset;
}
