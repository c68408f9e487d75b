// Stands in for the Unity engine's Application: platform and data folders the host sets; draws nothing.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string _persistentDataPath;
		private static string _dataPath;

		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate = -1;

		/// <summary>$GAME_DATA, else a folder "data" beside the build; settable; made on first use.</summary>
		public static string persistentDataPath
		{
			get { return _persistentDataPath = Made(_persistentDataPath); }
			set { _persistentDataPath = value; }
		}

		/// <summary>The default of persistentDataPath.</summary>
		public static string dataPath { get { return _dataPath = Made(_dataPath); } }

		/// <summary>Asks the host to end its loop.</summary>
		public static void Quit() { Player.QuitRequested = true; }

		private static string Made(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				path = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, "data");
			}
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
