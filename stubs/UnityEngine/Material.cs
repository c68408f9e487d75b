// Stands in for the Unity engine's Material: stores colour, texture and shader values; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Texture mainTexture;
		public Color color = Color.white;

		internal Material() { }

		public Material(Material source)
		{
			mainTexture = source.mainTexture;
			color = source.color;
			values = new Dictionary<string, object>(source.values);
		}

		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName] = offset; }
	}
}
