using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A sound effect: wraps a clip and plays it on the sound-effect source (Audio.instance.sfxSource,
/// else the Audio object's own source), unless sound effects are off. PlayInstantly plays at once
/// (a view frame's sound); Play(owner) queues the playing as a script event of the owner object,
/// so it sounds in its place among the owner's other script commands. The owner's script receives
/// "PlayAudioEffect" with the clip name and hands it to PlayQueued.
/// </summary>
public class audioEffect
{
	private static readonly Dictionary<string, audioEffect> _byName = new Dictionary<string, audioEffect>();

	private AudioClip _clip;
	private float _startTime = -1f;

	public audioEffect(AudioClip clip)
	{
		_clip = clip;
		if (clip != null)
			_byName[clip.name] = this;
	}

	/// <summary>
	/// True while the clip has not played to its end since it last started.
	/// </summary>
	public bool isPlaying()
	{
		return _clip != null && _startTime >= 0f && Time.time - _startTime < _clip.length;
	}

	public void PlayInstantly()
	{
		if (playOnce(_clip))
			_startTime = Time.time;
	}

	/// <summary>Plays a clip once on the sound-effect source; false when nothing played.</summary>
	public static bool playOnce(AudioClip clip)
	{
		if (clip == null || Audio.instance == null || Audio.instance.disableSFX)
			return false;
		AudioSource source = Audio.instance.sfxSource != null ? Audio.instance.sfxSource : Audio.instance.audio;
		if (source == null)
			return false;
		source.PlayOneShot(clip);
		return true;
	}

	public void Play(string owner)
	{
		if (_clip == null)
			return;
		List<string> prams = new List<string>();
		prams.Add(_clip.name);
		ScriptManager._sm.addScriptEvent("PlayAudioEffect", owner, prams, false);
	}

	/// <summary>
	/// The receiving end of Play(owner): prams[0] is the clip name.
	/// </summary>
	public static void PlayQueued(List<string> prams)
	{
		audioEffect effect;
		if (prams != null && prams.Count > 0 && _byName.TryGetValue(prams[0], out effect))
			effect.PlayInstantly();
	}
}
