// Stand-in for the Unity engine (UnityEngine.Camera, Screen, SleepTimeout): camera projection between screen, viewport and world; screen size.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		float aspectValue = -1f;
		public float aspect { get { return aspectValue > 0f ? aspectValue : (float)pixelWidth / pixelHeight; } set { aspectValue = value; } }
		public void ResetAspect() { aspectValue = -1f; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		static Camera mainCache;
		bool IsMain { get { return this && enabled && gameObject.activeInHierarchy && gameObject.CompareTag("MainCamera"); } }
		public static Camera main
		{
			get
			{
				if (mainCache != null && mainCache.IsMain) return mainCache;
				mainCache = null;
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.IsMain) return mainCache = c;
				return null;
			}
		}

		// Half the view height at distance z in front of the camera.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3((l.x / (h * aspect) + 1f) / 2f, (l.y / h + 1f) / 2f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public static class Screen
	{
		/// <summary>
		/// Plain settable fields with a fixed 960 by 640 default, unlike Unity, where width and
		/// height report the real display.
		/// </summary>
		public static int width = 960, height = 640;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}
}
