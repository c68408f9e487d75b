// Stands in for the Unity engine's Event: the player loop sets the current type (Layout, Repaint); draws nothing.
namespace UnityEngine
{
	public class Event
	{
		public static Event current = new Event();

		public EventType type = EventType.Repaint;
	}
}
