// Stand-in for UnityEngine.AnimationClip: clip data only (no curves); the host sets the length it would have.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
	}
}
