// Stands in for the Unity engine's Texture: its size only; draws nothing.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}
}
