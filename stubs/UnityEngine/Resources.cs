// Stands in for the Unity engine's Resources: loads files under Resources.root (prefab .xml, .txt, .png, .wav); draws nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// Held weakly, as Unity keeps a loaded asset while something uses it: the same path gives the same object.
		private static readonly Dictionary<string, WeakReference<Object>> cache = new Dictionary<string, WeakReference<Object>>();
		private static readonly string[] kinds = { ".xml", ".txt", ".png", ".wav" };

		/// <summary>The Resources folder (host-facing): by default the first folder up from the build holding Resources/prefabs.</summary>
		public static string root = FindRoot();

		private static string FindRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources", "prefabs")))
					return Path.Combine(d.FullName, "Resources");
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>path.xml gives a prefab (an inactive GameObject outside the scene), path.txt a TextAsset, path.png a
		/// Texture2D, path.wav an AudioClip; null when no such file of that type exists.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string kind in kinds)
			{
				string file = Path.Combine(root, path + kind);
				if (!File.Exists(file))
					continue;
				WeakReference<Object> w;
				Object o;
				if (!cache.TryGetValue(file, out w) || !w.TryGetTarget(out o) || !Object.Alive(o))
				{
					o = Read(file, kind);
					o.name = Path.GetFileNameWithoutExtension(file);
					cache[file] = new WeakReference<Object>(o);
				}
				if (systemTypeInstance.IsInstanceOfType(o))
					return o;
			}
			return null;
		}

		private static Object Read(string file, string kind)
		{
			switch (kind)
			{
				case ".xml": return PrefabLoader.Load(file);
				case ".txt": return new TextAsset { text = File.ReadAllText(file) };
				case ".png": return Texture2D.Decode(File.ReadAllBytes(file));
				default: return AudioClip.FromWav(File.ReadAllBytes(file));
			}
		}

		/// <summary>The next Load of that asset reads its file again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, WeakReference<Object>> pair in new List<KeyValuePair<string, WeakReference<Object>>>(cache))
			{
				Object o;
				if (pair.Value.TryGetTarget(out o) && (object)o == (object)assetToUnload)
					cache.Remove(pair.Key);
			}
		}

		/// <summary>Forgets every loaded asset (Player.Reset: a new scene loads fresh prefabs).</summary>
		internal static void Clear() { cache.Clear(); }

		/// <summary>Drops the entries of assets that nothing holds any more.</summary>
		public static void UnloadUnusedAssets()
		{
			GC.Collect();
			foreach (string key in new List<string>(cache.Keys))
			{
				Object o;
				if (!cache[key].TryGetTarget(out o))
					cache.Remove(key);
			}
		}
	}
}
