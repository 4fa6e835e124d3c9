// Stand-in for the Unity engine's Camera (orthographic, the screen's centre at its position),
// Screen and Physics.Raycast over BoxColliders.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = Screen.height / 2f;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (var g in Engine.AllSceneObjects())
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
				return null;
			}
		}
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			var w = ScreenToWorldPoint(p);
			return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
		}
	}

	public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

	public static class Screen
	{
		public static int width = 960;
		public static int height = 1440;
		public static int sleepTimeout;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled BoxCollider whose world rectangle holds the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			hit = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (var g in Engine.AllSceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var box in g.GetComponents<BoxCollider>())
				{
					if (!box.enabled) continue;
					var t = box.transform;
					Vector3 s = Vector3.Scale(t.lossyScale, box.size);
					Vector3 c = t.TransformPoint(box.center);
					// Only the ray's x and y are tested, against the box taken as unrotated;
					// Unity's ray test follows the ray's direction and the box's rotation.
					if (System.Math.Abs(ray.origin.x - c.x) > System.Math.Abs(s.x) / 2 || System.Math.Abs(ray.origin.y - c.y) > System.Math.Abs(s.y) / 2) continue;
					float d = c.z - ray.origin.z;
					if (d < best && d <= distance)
					{
						best = d;
						hit = new RaycastHit { collider = box, distance = d, point = new Vector3(ray.origin.x, ray.origin.y, c.z) };
					}
				}
			}
			return hit.collider != null;
		}
		/// <summary>
		/// The layer mask is ignored here, unlike Unity, which skips colliders outside it.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray, out hit, distance); }
	}
}
