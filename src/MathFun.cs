/*
 * Gives points on a spiral, x = a*t*cos t and y = a*t*sin t; a is shared by all callers, and
 * ResetA restores it to 0.1.
 */
using UnityEngine;

public static class MathFun
{
	public static class ArchimedesSpiral
	{
		static float defaultA = 0.1f;
		public static float a = defaultA;

		public static void ResetA() {
			a = defaultA;
		}

		public static float X(float t)
		{
			return a*t*Mathf.Cos(t);
		}
		
		public static float Y(float t)
		{
			return a*t*Mathf.Sin(t);
		}
	}
}
