// Stand-in for UnityEngine.AudioClip: a sound's length only (no samples); the host sets it.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
