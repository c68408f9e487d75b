// Stands in for the Unity engine's AudioSource: keeps the playing state by Time.time, prints "sound <clip>"; plays nothing.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _volume = 1f;
		private bool _playing;
		private float _startTime;	// Time.time when playback started
		private float _startAt;		// clip position at that moment
		private float _position;	// clip position while not playing
		private bool _timeSet;		// time was assigned since the last start: Stop keeps it

		public bool loop;

		/// <summary>Setting another clip stops the source and rewinds it.</summary>
		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value == _clip)
					return;
				_clip = value;
				_playing = false;
				_position = 0f;
				_timeSet = false;
			}
		}

		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		/// <summary>True while the clip runs (forever when looping).</summary>
		public bool isPlaying
		{
			get
			{
				if (!_playing || _clip == null)
					return false;
				if (!loop && Elapsed() >= _clip.length)
				{
					_playing = false;
					_position = 0f;
				}
				return _playing;
			}
		}

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get
			{
				if (!isPlaying)
					return _position;
				float t = Elapsed();
				return (loop && _clip.length > 0f) ? t % _clip.length : t;
			}
			set
			{
				_position = Math.Max(0f, value);
				_timeSet = true;
				if (_playing)
				{
					_startAt = _position;
					_startTime = Time.time;
				}
			}
		}

		private float Elapsed() { return _startAt + Time.time - _startTime; }

		/// <summary>Plays the clip from the current position (after Pause: where it stopped).</summary>
		public void Play()
		{
			if (_clip == null)
				return;
			float from = _playing ? 0f : _position;
			if (_clip.length > 0f && from >= _clip.length)
				from = 0f;
			_startAt = from;
			_startTime = Time.time;
			_playing = true;
			_timeSet = false;
			Console.WriteLine("sound " + _clip.name);
		}

		/// <summary>Stops and rewinds, unless a position was just assigned with time.</summary>
		public void Stop()
		{
			if (!_timeSet)
				_position = 0f;
			_playing = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			_position = time;
			_playing = false;
		}

		/// <summary>Plays the clip once beside the current one; isPlaying is not changed.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				Console.WriteLine("sound " + clip.name);
		}
	}
}
