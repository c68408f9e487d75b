// Stands in for the Prime31 plug-in's FlurryAndroid: records the events; sends nothing.
using System.Collections.Generic;

public static class FlurryAndroid
{
	public static readonly List<string> events = new List<string>();

	public static void logEvent(string eventName, bool isTimed = false) { events.Add(eventName); }
}
