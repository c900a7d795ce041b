// Stand-in for UnityEngine.Rigidbody: a kinematic mover only (position/rotation are the transform's); no forces are simulated.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}
}
