// Stands in for the Unity engine's Bounds (an axis-aligned box; draws nothing).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}
}
