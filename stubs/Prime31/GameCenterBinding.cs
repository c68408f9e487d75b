// Stands in for the Prime31 plug-in's GameCenterBinding: Game Center is never available; records the calls.
using System.Collections.Generic;

public static class GameCenterBinding
{
	public static readonly List<string> requests = new List<string>();

	public static bool isGameCenterAvailable() { return false; }

	public static bool isPlayerAuthenticated() { return false; }

	public static void authenticateLocalPlayer() { requests.Add("authenticateLocalPlayer"); }

	public static void showAchievements() { requests.Add("showAchievements"); }

	public static void showCompletionBannerForAchievements() { requests.Add("showCompletionBannerForAchievements"); }

	public static void reportAchievement(string identifier, float percentComplete) { requests.Add("reportAchievement " + identifier); }
}
