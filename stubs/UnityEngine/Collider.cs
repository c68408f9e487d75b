// Stands in for the Unity engine's Collider; draws nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the ray to this collider, or -1 when the ray misses it.</summary>
		internal virtual float Intersect(Ray ray) { return -1f; }
	}
}
