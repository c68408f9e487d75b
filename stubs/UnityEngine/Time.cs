// Stands in for the Unity engine's Time: a fixed 1/40 s frame, scaled by timeScale; draws nothing.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get { return timeScale / 40f; } }

		/// <summary>The sum of deltaTime over the finished frames.</summary>
		public static float time { get; internal set; }
	}
}
