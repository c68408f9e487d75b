// Stands in for the Unity engine's SendMessageOptions; draws nothing.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
