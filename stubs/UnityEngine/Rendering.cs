// Stand-in for the Unity engine (UnityEngine.Renderer, LineRenderer, TrailRenderer, SpriteRenderer, Material, Texture, Texture2D): plain drawing state; no pixels reach a screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		object floatsOwner;
		internal Material() { floatsOwner = this; }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture; color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			floatsOwner = this;
		}
		public void SetFloat(string propertyName, float value)
		{
			if (floatsOwner != this) { floats = new Dictionary<string, float>(floats); floatsOwner = this; }
			floats[propertyName] = value;
		}
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		int ownedBy;
		public Material sharedMaterial { get { return mat ?? (mat = new Material { name = "Default-Material" }); } set { mat = value; ownedBy = 0; } }
		// Unity gives each renderer its own copy the first time .material is read (a clone makes its own again).
		public Material material
		{
			get { if (ownedBy != GetInstanceID()) { mat = new Material(sharedMaterial) { name = sharedMaterial.name.Replace(" (Instance)", "") + " (Instance)" }; ownedBy = GetInstanceID(); } return mat; }
			set { mat = value; ownedBy = GetInstanceID(); }
		}
		// World box of a unit quad under the object's transform.
		public Bounds bounds
		{
			get
			{
				var t = transform;
				var b = new Bounds(t.TransformPoint(new Vector3(-0.5f, -0.5f, 0f)), Vector3.zero);
				b.Encapsulate(t.TransformPoint(new Vector3(0.5f, -0.5f, 0f)));
				b.Encapsulate(t.TransformPoint(new Vector3(-0.5f, 0.5f, 0f)));
				b.Encapsulate(t.TransformPoint(new Vector3(0.5f, 0.5f, 0f)));
				return b;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		Vector3[] points = new Vector3[2];
		public Color startColor { get; private set; } = Color.white;
		public Color endColor { get; private set; } = Color.white;
		public int vertexCount { get { return points.Length; } }
		public void SetVertexCount(int count) { System.Array.Resize(ref points, Mathf.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels, applied;
		object pixelsOwner;
		// A copy made by Instantiate gets its own pixels before it changes them.
		Color32[] Pixels { get { if (pixelsOwner != this) { pixels = (Color32[])pixels.Clone(); pixelsOwner = this; } return pixels; } }
		public TextureFormat format { get; private set; }
		public bool mipmap { get; private set; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format; this.mipmap = mipmap;
			pixels = new Color32[width * height];
			pixelsOwner = this;
			applied = (Color32[])pixels.Clone();
		}
		/// <summary>
		/// Reads the pixels as of the last Apply and clamps coordinates outside the texture to its
		/// edge; Unity also returns pixels set since then and, under its default Repeat wrap mode,
		/// wraps such coordinates around.
		/// </summary>
		public Color GetPixel(int x, int y) { return applied[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		// The stand-in screen holds no drawing: the copied area takes the main camera's background colour (black without a camera).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var cam = Camera.main;
			Color32 bg = cam ? cam.backgroundColor : Color.black;
			bg.a = 255;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					if (sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height) SetPixel(destX + x, destY + y, bg);
				}
		}
		public void Apply() { applied = (Color32[])Pixels.Clone(); }
	}
}
