// Stands in for the Unity engine's MeshRenderer; draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
