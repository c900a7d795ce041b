// Stand-in for the legacy particle system (UnityEngine.ParticleEmitter, ParticleAnimator): stored settings, no particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;

		/// <summary>A burst of particles: there are none to make.</summary>
		public void Emit() { }
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct { get; set; }
	}
}
