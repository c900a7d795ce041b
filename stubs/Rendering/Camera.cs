// Stand-in for UnityEngine.Camera: which camera is main, field of view, and a pinhole projection over the whole screen.
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float near = 0.3f;

		public float fieldOfView { get; set; } = 60f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main { get { return Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		public static Camera mainCamera { get { return main; } }

		// Pixels per unit of camera-space x/y at depth 1 (the field of view is vertical).
		float Focal { get { return Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>Screen pixels (bottom-left origin) and, in z, the depth in world units in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Focal / p.z;
			return new Vector3(Screen.width * 0.5f + p.x * f, Screen.height * 0.5f + p.y * f, p.z);
		}

		/// <summary>The ray from the near plane through the screen point (bottom-left origin).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float f = Focal;
			var local = new Vector3((position.x - Screen.width * 0.5f) / f, (position.y - Screen.height * 0.5f) / f, 1f);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * near, dir);
		}
	}
}
