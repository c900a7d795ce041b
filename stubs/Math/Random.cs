// Stands in for UnityEngine.Random (Unity 3.5): the engine's shared random source; set seed for repeatable runs.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Random = new System.Random(s_Seed);

		/// <summary>Setting the seed restarts the sequence.</summary>
		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Random = new System.Random(value);
			}
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value
		{
			get { return (float)s_Random.NextDouble(); }
		}

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (max > min)
				return min + s_Random.Next(max - min);
			if (max < min)
				return min - s_Random.Next(min - max);
			return min;
		}
	}
}
