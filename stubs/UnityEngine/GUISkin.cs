// Stands in for the Unity engine's GUISkin (type only); draws nothing.
namespace UnityEngine
{
	public class GUISkin : Object
	{
	}
}
