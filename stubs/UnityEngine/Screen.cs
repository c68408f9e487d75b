// Stands in for the Unity engine's Screen (sizes the host sets; draws nothing).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960;
		public static int height = 600;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool showCursor = true;
	}
}
