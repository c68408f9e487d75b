// Stands in for the Unity engine's RaycastHit; draws nothing.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}
}
