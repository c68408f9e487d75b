// Stands in for the Unity engine's Random: deterministic, reseeded when seed is set; draws nothing.
namespace UnityEngine
{
	public static class Random
	{
		private static int _seed;
		private static System.Random _rng = new System.Random(0);

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _rng = new System.Random(value); }
		}

		/// <summary>A number from min (included) to max (excluded); min when max is not above min.</summary>
		public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }

		/// <summary>A number from min to max, both included.</summary>
		public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }

		public static float value { get { return (float)_rng.NextDouble(); } }
	}
}
