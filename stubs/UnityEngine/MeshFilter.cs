// Stands in for the Unity engine's MeshFilter: holds the mesh; draws nothing.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
