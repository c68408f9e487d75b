// Stands in for the Unity engine's AudioListener; hears nothing.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
