// Stands in for the Unity engine's Random: deterministic, reseeded when seed is set; draws nothing.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _rng = new System.Random(0);

		public static int seed { set { _rng = new System.Random(value); } }

		/// <summary>A number from min (included) to max (excluded); min when max is not above min.</summary>
		public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }
	}
}
