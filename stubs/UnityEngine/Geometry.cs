// Stand-in for the Unity engine (UnityEngine.Matrix4x4, Rect, Bounds, Ray, RaycastHit): plain geometry values.
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		// Column-major, as Unity stores them; the index of m<row><col> is row + col * 4.
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
		public float this[int row, int col] { get { return this[row + col * 4]; } set { this[row + col * 4] = value; } }
		public float this[int i]
		{
			get { return Cell(i); }
			set { Cell(i) = value; }
		}
		[System.Diagnostics.CodeAnalysis.UnscopedRef] ref float Cell(int i)
		{
			if (i < 0 || i > 15) throw new IndexOutOfRangeException();
			return ref System.Runtime.CompilerServices.Unsafe.Add(ref m00, i);
		}
		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }

		public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			return new Matrix4x4
			{
				m00 = (1 - 2 * (y * y + z * z)) * s.x, m01 = 2 * (x * y - z * w) * s.y, m02 = 2 * (x * z + y * w) * s.z, m03 = p.x,
				m10 = 2 * (x * y + z * w) * s.x, m11 = (1 - 2 * (x * x + z * z)) * s.y, m12 = 2 * (y * z - x * w) * s.z, m13 = p.y,
				m20 = 2 * (x * z - y * w) * s.x, m21 = 2 * (y * z + x * w) * s.y, m22 = (1 - 2 * (x * x + y * y)) * s.z, m23 = p.z,
				m33 = 1
			};
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			var r = MultiplyPoint3x4(v);
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			// When w is 0, the point comes back undivided; Unity always divides by w, so there it
			// turns into infinities or NaN.
			return w != 0f && w != 1f ? r / w : r;
		}
		public Vector3 MultiplyPoint3x4(Vector3 v) { return MultiplyVector(v) + new Vector3(m03, m13, m23); }
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}
		public Matrix4x4 transpose
		{
			get { var r = new Matrix4x4(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i]; return r; }
		}
		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero, as Unity does.
				var a = new double[4, 8];
				for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-12) return zero;
					for (int j = 0; j < 8; j++) { var t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
					double d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int r = 0; r < 4; r++)
						if (r != c) { double f = a[r, c]; for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j]; }
				}
				var m = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) m[i, j] = (float)a[i, j + 4];
				return m;
			}
		}
		public override string ToString()
		{
			return string.Format("{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		/// <summary>
		/// This is read-only here; Unity's Rect.center also has a setter that moves the rect.
		/// </summary>
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect r && this == r; }
		public override int GetHashCode() { return x.GetHashCode() ^ width.GetHashCode() << 2 ^ y.GetHashCode() >> 2 ^ height.GetHashCode() >> 1; }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }
		// Slab test; distance is where the ray enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			float t0 = 0f, t1 = float.PositiveInfinity;
			Vector3 o = ray.origin, dir = ray.direction, a = min, b = max;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-9f) { if (o[i] < a[i] || o[i] > b[i]) return false; continue; }
				float n = (a[i] - o[i]) / dir[i], f = (b[i] - o[i]) / dir[i];
				if (n > f) { var t = n; n = f; f = t; }
				t0 = Math.Max(t0, n); t1 = Math.Min(t1, f);
				if (t0 > t1) return false;
			}
			distance = t0;
			return true;
		}
		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object o) { return o is Bounds b && center.Equals(b.center) && extents.Equals(b.extents); }
		public override int GetHashCode() { return center.GetHashCode() ^ extents.GetHashCode() << 2; }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", center, extents); }
	}

	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", o, d); }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		/// <summary>
		/// This is always the collider's transform in this stub; Unity gives the attached
		/// Rigidbody's transform when the collider has one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
