// Stand-in for the Unity engine (UnityEngine.Physics, Collider, BoxCollider, SphereCollider, Collision): queries and trigger/collision messages over box and sphere colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Bounds bounds { get { return Shape().box; } }
		internal bool Live { get { return this && enabled && gameObject && gameObject.activeInHierarchy; } }
		internal virtual Physics.Shape Shape()
		{
			var b = new Bounds(transform.position, Vector3.zero);
			return new Physics.Shape { col = this, box = Physics.Thick(b) };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Physics.Shape Shape()
		{
			var t = transform; var e = size * 0.5f;
			var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			// The collider acts as the axis-aligned world box around its eight rotated corners, so
			// a rotated box meets and is hit over that larger box; Unity uses the oriented box
			// itself.
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return new Physics.Shape { col = this, box = Physics.Thick(b) };
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Physics.Shape Shape()
		{
			var s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			var c = transform.TransformPoint(center);
			return new Physics.Shape { col = this, box = new Bounds(c, Vector3.one * (2f * r)), sphere = true, center = c, radius = r };
		}
	}

	public class Collision
	{
		/// <summary>
		/// A Collision here carries only the other collider, with no contact points or relative
		/// velocity as Unity provides.
		/// </summary>
		internal Collision(Collider other) { collider = other; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;

		internal struct Shape
		{
			public Collider col;
			public Bounds box;
			public bool sphere;
			public Vector3 center;
			public float radius;
			public float Distance(Vector3 p) { return sphere ? Math.Max(0f, (p - center).magnitude - radius) : (box.ClosestPoint(p) - p).magnitude; }
			public Vector3 Closest(Vector3 p) { return sphere ? center + (p - center).normalized * radius : box.ClosestPoint(p); }
			public bool Overlaps(Shape o)
			{
				if (!box.Intersects(o.box)) return false;
				return sphere ? o.Distance(center) <= radius : !o.sphere || Distance(o.center) <= o.radius;
			}
			// First distance along the ray at which a sphere of radius r touches the shape; starting inside does not count, as in Unity.
			public bool Cast(Vector3 o, Vector3 d, float r, float max, out float t)
			{
				t = 0f;
				if (sphere)
				{
					var m = o - center; float R = radius + r, b = Vector3.Dot(m, d), c = m.sqrMagnitude - R * R;
					if (c <= 0f || b > 0f) return false;
					float disc = b * b - c;
					if (disc < 0f) return false;
					t = -b - (float)Math.Sqrt(disc);
					return t <= max;
				}
				if (r <= 0f)
					return !box.Contains(o) && box.IntersectRay(new Ray(o, d), out t) && t <= max;
				if (Distance(o) <= r) return false;
				float lo = 0f, hi = float.IsInfinity(max) ? 1e6f : max;
				for (int i = 0; i < 80; i++)
				{
					float a = lo + (hi - lo) / 3f, b = hi - (hi - lo) / 3f;
					if (Distance(o + d * a) <= Distance(o + d * b)) hi = b; else lo = a;
				}
				float best = (lo + hi) / 2f;
				if (Distance(o + d * best) > r) return false;
				lo = 0f; hi = best;
				for (int i = 0; i < 50; i++) { float m = (lo + hi) / 2f; if (Distance(o + d * m) <= r) hi = m; else lo = m; }
				t = hi;
				return true;
			}
		}

		// Boxes without depth get a depth of 1 so that flat colliders at the same z still meet.
		internal static Bounds Thick(Bounds b)
		{
			if (b.extents.z < 1e-4f) b.extents = new Vector3(b.extents.x, b.extents.y, 0.5f);
			return b;
		}

		static List<Shape> Shapes(int mask)
		{
			var list = new List<Shape>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.Live && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c.Shape());
			return list;
		}

		static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float distance, int mask)
		{
			var d = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var s in Shapes(mask))
			{
				float t;
				if (!s.Cast(origin, d, radius, distance, out t)) continue;
				var c = origin + d * t;
				var p = radius > 0f ? s.Closest(c) : c;
				// A plain ray hitting a box reports the reversed ray direction as its normal, not
				// the normal of the face that was hit, which Unity reports.
				var n = s.sphere ? (p - s.center).normalized : radius > 0f ? (c - p).normalized : -d;
				hits.Add(new RaycastHit { collider = s.col, point = p, normal = n, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(ray.origin, 0f, ray.direction, distance, layerMask), out hitInfo);
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(ray.origin, 0f, ray.direction, distance, layerMask); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, radius, direction, distance, layerMask), out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, distance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(ray.origin, radius, ray.direction, distance, layerMask); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Shapes(layerMask).Where(s => s.Distance(position) <= radius).Select(s => s.col).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) { return OverlapSphere(position, radius, layerMask).Length > 0; }
		static bool First(RaycastHit[] hits, out RaycastHit hit)
		{
			hit = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Once per frame: OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit to both objects of every overlapping pair.
		internal static void Simulate()
		{
			var shapes = Shapes(AllLayers).OrderBy(s => s.box.min.x).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count && shapes[j].box.min.x <= shapes[i].box.max.x; j++)
				{
					Collider a = shapes[i].col, b = shapes[j].col;
					// Pairs meet and get messages whether or not either object has a Rigidbody;
					// Unity sends no trigger or collision message unless at least one of the two
					// has one.
					if (a.gameObject == b.gameObject || !shapes[i].Overlaps(shapes[j])) continue;
					now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach (var p in now.OrderBy(p => p.Item1.GetInstanceID()).ThenBy(p => p.Item2.GetInstanceID()))
				Contact(p.Item1, p.Item2, touching.Contains(p) ? "Stay" : "Enter");
			foreach (var p in touching)
				if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Contact(p.Item1, p.Item2, "Exit");
			touching = now;
		}

		static void Contact(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Send(a, b, trigger, phase);
			Send(b, a, trigger, phase);
		}
		static void Send(Collider to, Collider other, bool trigger, string phase)
		{
			if (!to.Live || !other) return;
			if (trigger) to.gameObject.SendMessage("OnTrigger" + phase, other, SendMessageOptions.DontRequireReceiver);
			else to.gameObject.SendMessage("OnCollision" + phase, new Collision(other), SendMessageOptions.DontRequireReceiver);
		}
	}
}
