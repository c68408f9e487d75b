/*
 * Controls music on this object's AudioSource and sound effects on a separate sfxSource, under a
 * static instance. UpdateMutes reads the music and effects options from MainMenuController and
 * sets volumes and disable flags. saveNow copies the clip name, loop, playing state and time into
 * GBV._GBV. loadNow restores them by loading the clip from Resources under "Audio/Music/".
 * PauseMusic relies on the same playing flag to decide whether to resume.
 */
using UnityEngine;

public class Audio : MonoBehaviour {
	
	public AudioClip[] _audio;
	
	public static Audio instance;
	
	public bool paused=false;
	public bool disableMusic=false;
	public bool disableSFX=false;
	
	public AudioSource sfxSource;
	
	// Use this for initialization
	void Awake() {
		
		// Only the first Awake sets instance; later copies leave it as it is and are not
		// destroyed.
		if (!instance) {
			
			instance=this;

		}
	}
	
	
	public void UpdateMutes () {
		if (MainMenuController.instance.optionMusic) {
			audio.volume=1;
			disableMusic=false;
			
		} else {
			disableMusic=true;
			audio.volume=0;
		}
		
		if (MainMenuController.instance.optionSFX) {
			sfxSource.volume=1;
			disableSFX=false;
			
		} else {
			sfxSource.volume=0;
			disableSFX=true;
		}
	}
	
	public void PauseMusic(bool pause) {
		if (pause) {
			// Records the playing state before pausing, so unpausing resumes only music that was
			// actually playing.
			GBV._GBV.audioIsPlaying=audio.isPlaying;
			audio.Pause();
			paused=pause;
			
		} else {
			
			if (GBV._GBV.audioIsPlaying) {
				audio.Play();
				paused=false;
				
			} else {
				// Otherwise music resumes only when the saved time exceeds 1, music is enabled and
				// the clip has advanced. paused is cleared even when audio.time is 0 and nothing
				// plays.
				if (GBV._GBV.audioTime>1 && !disableMusic) {
					if (audio.time>0)
						audio.Play();
					paused=false;
				}
			}
		}
	}
	
	public void saveNow() {
		
		if ( gameObject.GetComponent<AudioSource>() != null && (gameObject.GetComponent<AudioSource>().clip !=null)) { // if null, usually means title screen music
			GBV._GBV.audioClipName = gameObject.GetComponent<AudioSource>().clip.name;
			// While paused, isPlaying reads false, so the flag recorded by PauseMusic is kept
			// instead of being overwritten.
			if (paused && GBV._GBV.audioIsPlaying) { // if paused, should remember playing
				GBV._GBV.audioIsPlaying = true;
			} else {
				GBV._GBV.audioIsPlaying = gameObject.GetComponent<AudioSource>().isPlaying;
			}
			GBV._GBV.audioLoop = gameObject.GetComponent<AudioSource>().loop;
			GBV._GBV.audioTime = gameObject.GetComponent<AudioSource>().time;
			
		} else {
			// With no clip, the clip name is left unchanged and only loop, playing state and time
			// are saved.
			GBV._GBV.audioLoop = gameObject.GetComponent<AudioSource>().loop;
			GBV._GBV.audioIsPlaying = gameObject.GetComponent<AudioSource>().isPlaying;
			GBV._GBV.audioTime = gameObject.GetComponent<AudioSource>().time;
		}
		
	
	}
	
	public void loadNow() {

		gameObject.GetComponent<AudioSource>().clip = Resources.Load("Audio/Music/"+GBV._GBV.audioClipName,typeof(AudioClip)) as AudioClip;
		gameObject.GetComponent<AudioSource>().loop = GBV._GBV.audioLoop;
		gameObject.GetComponent<AudioSource>().time = GBV._GBV.audioTime;
		
		// Playback restarts only if it was saved as playing and music is not disabled. Otherwise
		// the clip is just loaded and positioned.
		if (GBV._GBV.audioIsPlaying && !disableMusic) {
			gameObject.GetComponent<AudioSource>().Stop();
			gameObject.GetComponent<AudioSource>().Play();
		}

	}
	
}
