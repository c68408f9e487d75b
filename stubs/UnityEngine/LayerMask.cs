// Stands in for the Unity engine's LayerMask: a fixed table of layer names; draws nothing.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own from 8 on.
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "adventureGuiDalretia" };

		/// <summary>The layer's number, or -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}
	}
}
