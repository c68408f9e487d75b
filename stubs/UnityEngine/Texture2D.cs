// Stands in for the Unity engine's Texture2D: pixels of a PNG from Resources, read with GetPixel; draws nothing.
using StbImageSharp;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] pixels;	// rows bottom-up, as Unity counts them

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		internal static Texture2D Decode(byte[] png)
		{
			ImageResult image = ImageResult.FromMemory(png, ColorComponents.RedGreenBlueAlpha);
			Texture2D t = new Texture2D(image.Width, image.Height);
			for (int y = 0; y < t.height; y++)
				for (int x = 0; x < t.width; x++)
				{
					int i = ((t.height - 1 - y) * t.width + x) * 4;
					byte[] d = image.Data;
					t.pixels[y * t.width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
				}
			return t;
		}

		/// <summary>Origin bottom-left; coordinates outside wrap around (Unity's default Repeat mode).</summary>
		public Color GetPixel(int x, int y)
		{
			x = (x % width + width) % width;
			y = (y % height + height) % height;
			return pixels[y * width + x];
		}
	}
}
