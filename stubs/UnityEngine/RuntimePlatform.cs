// Stands in for the Unity engine's RuntimePlatform (Unity's values, a subset); draws nothing.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}
}
