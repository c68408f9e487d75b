// Stands in for the Unity engine's EventType (Unity's values, a subset); draws nothing.
namespace UnityEngine
{
	public enum EventType
	{
		Repaint = 7,
		Layout = 8
	}
}
