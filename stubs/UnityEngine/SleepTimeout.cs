// Stands in for the Unity engine's SleepTimeout constants; draws nothing.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
