/*
 * Plays music and sound effects over a pool of 16 AudioSources created in Awake, and keeps the
 * music and sound switches in the save game. PlayClip claims the first idle channel, while volume
 * changes and fades find a channel by its clip through GetSource, so they act on the first channel
 * holding that clip. Fades are coroutines that lerp the volume and stop the source at zero. Awake
 * must run before any other call, since it creates the channels and sets the static SM and I.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	public static SoundManager SM;
	public static SoundManager I;
	
	private AudioSource[] channels;
	
	private float volumeMusic = 0.7f;
	private float volumeSound = 1f;
	
	private bool musicOn = true;
	private bool soundOn = true;
	
	public SoundManager() {
	}
	
	void Awake() {
		SM = this;
		I=this;
		// The switches are read from the save game once at start; the property setters write
		// changes back.
		musicOn = SaveGame.SG.GetSaveGame().musicOn;
		soundOn = SaveGame.SG.GetSaveGame().soundOn;
		
		channels = new AudioSource[16];
		for(int i = 0; i < channels.Length; i++) {
			channels[i] = gameObject.AddComponent<AudioSource>();
		}
	}
	
	/*************************************************************************************************
	* PROPERTIES
	*************************************************************************************************/
	
	public bool MusicOn {
		get { return musicOn; } 
		set { 
			// Only a real change is stored and saved, so assigning the current value doesn't call
			// Save.
			if(musicOn != value) {
				musicOn = value;
				SaveGame.SG.GetSaveGame().musicOn=musicOn;
				SaveGame.SG.Save();
			}
		}
	}
	public bool SoundOn {
		get { return soundOn; } 
		set { 
			if(soundOn != value) {
				soundOn = value;
				SaveGame.SG.GetSaveGame().soundOn=soundOn;
				SaveGame.SG.Save();
			}
		}
	}
	
	
	/*************************************************************************************************
	* PUBLIC METHODS
	*************************************************************************************************/
	public AudioClip GetMusicClip(string id) {
		return (AudioClip) Resources.Load("Audio/Music/"+id);
	}
	public AudioClip GetSoundClip(string id) {
		return (AudioClip) Resources.Load("Audio/Sound/"+id);
	}
	
	public void PlayMusic(string id) {
		if(musicOn) {
			PlayClip(GetMusicClip(id), true);
		}
	}
	public void PlaySound(string id, bool loop = false) {
		if(soundOn) {
			PlayClip(GetSoundClip(id), loop);
		}
	}
	
	/// <summary>
	/// When all 16 channels are busy PlayClip returns -1, and then nothing plays and no volume is
	/// set.
	/// </summary>
	public void PlaySound(string id, float volume, bool loop = false) {
		if(soundOn) {
			int sourceIndex=PlayClip(GetSoundClip(id), loop);
			if(sourceIndex>=0) {
				channels[sourceIndex].volume=volume;
			}
		}
	}
	
	
	/*ambient*/
	public void PlayAmbient(float volume = 1f, float fadetime=0.5f) {
		// The ambient clip name comes from the current theme in both calls, so both target the
		// same clip.
		if(soundOn) {
			// play first (muted)
			PlaySound(GameManager.GetCurrentTheme().ambientSFX, 0f, true);
			// fade to volume
			FadeVolumeTo(GetSoundClip(GameManager.GetCurrentTheme().ambientSFX), volume, fadetime);
		}
	}
	
	public void StopAmbient(float fadetime=1f) {
		StopSound(GameManager.GetCurrentTheme().ambientSFX,fadetime);
	}
	
	/*sound control*/
	public void StopSound(string id, float fadetime=0.5f) {
		// Stopping is a fade to zero; FadeSound calls Stop at zero, which makes the channel idle
		// for PlayClip again.
		FadeVolumeTo( GetSoundClip(id), 0f, fadetime);
	}
	
	/// <summary>
	/// Acts on the first channel whose clip matches, playing or not, and does nothing if none holds
	/// it.
	/// </summary>
	public void SetVolume(AudioClip audioClip, float volume) {
		AudioSource source = GetSource(audioClip);
		if(source != null) {
			source.volume = volume;
		}
	}
	
	public void FadeVolumeTo(AudioClip audioClip, float newVolume, float time) {
		AudioSource source = GetSource(audioClip);
		if(source != null) {
			StartCoroutine( FadeSound(source, newVolume, time) );
		}
	}
	
	public void FadeOutMusic() {
		FadeVolumeTo( GetMusicClip( GameManager.GetCurrentMapInfo().musicID ), 0f, 2f);
	}
	
	public void FadeOutMusic(string id) {
		FadeVolumeTo( GetMusicClip( id ), 0f, 2f);
	}
	
	public void FadeInMusic() {
		FadeInMusic(GameManager.GetCurrentMapInfo().musicID);
	}
	
	public void FadeInMusic(string id) {
		// The clip starts looping at volumeMusic, is set to 0 at once and rises back to
		// volumeMusic over 1 s.
		if(musicOn) {
			PlayClip( GetMusicClip(id), true);
			SetVolume( GetMusicClip(id) , 0f );
			FadeVolumeTo( GetMusicClip(id), volumeMusic, 1f);
		}
	}
	
	/*************************************************************************************************
	* PRIVATE METHODS
	*************************************************************************************************/
	
	private int PlayClip(AudioClip audioClip, bool loop) {
		// Scans channels in order and returns the index of the first idle one, or -1 when all 16
		// are playing; a channel that finished keeps its old clip until it is reused.
		for(int i = 0; i < channels.Length; i++) {
			AudioSource source = channels[i];

			if(!source.isPlaying) {
				source.clip = audioClip;
				source.loop = loop;
				// Every looping clip, sound or music, starts at the music volume, every other clip at
				// the sound volume, unless the caller sets a volume afterwards.
				if(loop) {
					source.volume=volumeMusic;
				} else {
					source.volume=volumeSound;
				}
				source.Play();
				return i;
			}
		}
		return -1;
	}
	
	private AudioSource GetSource(AudioClip audioClip) {
		for(int i = 0; i < channels.Length; i++) {
			AudioSource source = channels[i];
			
			// Matches by clip only, and finished channels keep their clip, so this can return an
			// idle channel.
			if(source.clip == audioClip) {
				return source;
			}
		}
		return null;
	}
	
	IEnumerator FadeSound(AudioSource source, float newVolume, float time) {
		float t = 0;
		float startVolume = source.volume;
		
		while( t <= 1.0) {
			// t grows by deltaTime/time, e.g. time 2 at 60 fps adds about 0.0083 per frame, so
			// about 120 frames pass; Lerp clamps t, so the last step lands on newVolume.
			t += Time.deltaTime / time;
			source.volume = Mathf.Lerp(startVolume, newVolume, t);
			
			// Stopping as soon as the volume hits 0 frees the channel at once; the check after the
			// loop repeats it for the final step.
			if(source.volume == 0) {
				source.Stop();
			}
			yield return null;
		}
		if(source.volume == 0) {
			source.Stop();
		}
	}
}
