// Stands in for the Unity engine's LayerMask: a fixed table of layer names; draws nothing.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own from 8 on.
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "adventureGuiDalretia" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		/// <summary>The layer's number, or -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}
}
