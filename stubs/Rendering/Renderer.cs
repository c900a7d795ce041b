// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: stored materials and visibility, no drawing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[1];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}

		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }

		/// <summary>As in Unity: the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get { return Own(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				var result = new Material[shared.Length];
				for (int i = 0; i < shared.Length; i++) result[i] = Own(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			if (shared.Length <= i) return null;
			var m = shared[i];
			if (m != null && m.owner == this) return m;
			m = m != null ? new Material(m) : new Material((Shader)null);
			m.owner = this;
			return shared[i] = m;
		}

		/// <summary>No mesh is kept: the bounds are a point at the object's position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }
}
