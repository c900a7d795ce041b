// Stands in for UnityEngine.Space (Unity 3.5): whether Transform moves and turns use world or local axes.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
