// Stands in for the Prime31 plug-in's FlurryBinding: records the calls; sends nothing.
using System.Collections.Generic;

public static class FlurryBinding
{
	public static readonly List<string> requests = new List<string>();

	public static void startSession(string apiKey) { requests.Add("startSession"); }

	public static void setSessionReportsOnPauseEnabled(bool enabled) { requests.Add("setSessionReportsOnPauseEnabled " + enabled); }
}
