// Stands in for the Unity engine's AudioClip: a WAV from Resources, its length only; plays nothing.
using System;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length { get; private set; }

		/// <summary>The length comes from the header: the data chunk's size over the fmt chunk's bytes per second.</summary>
		internal static AudioClip FromWav(byte[] wav)
		{
			AudioClip clip = new AudioClip();
			int rate = 0;
			for (int pos = 12; pos + 8 <= wav.Length; )
			{
				string id = Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				if (size < 0)
					break;
				if (id == "fmt " && pos + 20 <= wav.Length)
					rate = BitConverter.ToInt32(wav, pos + 16);
				else if (id == "data" && rate > 0)
					clip.length = (float)size / rate;
				pos += 8 + size + (size & 1);
			}
			return clip;
		}
	}
}
