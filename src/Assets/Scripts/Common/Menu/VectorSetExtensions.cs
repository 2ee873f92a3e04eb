// v.SetX(x) / SetY / SetZ: a copy of the vector with one component changed (used by the result and level-up panels).
using UnityEngine;

public static class VectorSetExtensions
{
	public static Vector2 SetX(this Vector2 v, float x) { v.x = x; return v; }
	public static Vector3 SetX(this Vector3 v, float x) { v.x = x; return v; }
	public static Vector3 SetY(this Vector3 v, float y) { v.y = y; return v; }
	public static Vector3 SetZ(this Vector3 v, float z) { v.z = z; return v; }
}
