// Stands in for the Unity engine's TextAsset: a text file from Resources; draws nothing.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
