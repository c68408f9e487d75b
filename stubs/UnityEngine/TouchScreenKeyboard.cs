// Stands in for the Unity engine's TouchScreenKeyboard: the host types with Type(text); draws nothing.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		private static TouchScreenKeyboard current;

		public string text;
		public bool done;
		public bool wasCanceled;
		public bool active;

		private TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; }

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard(text);
			return current;
		}

		/// <summary>Host hook (not Unity API): the open keyboard gets this text and is done (with
		/// finish false it only shows the text, as while typing).</summary>
		public static void Type(string text, bool finish = true)
		{
			if (current == null)
				return;
			current.text = text;
			if (!finish)
				return;
			current.done = true;
			current.active = false;
		}
	}
}
