/*
 * Keeps one persistent AudioSource for background music and fades it in and out across frames.
 * PlaySong, PauseSong and StopSong only start or stop the source and set the _playing and _pausing
 * flags, and Update then moves the volume toward the stored maximum or toward zero.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class BackgroundSong : MonoBehaviour
{
	private AudioSource _audioSource;
	bool _playing;
	bool _pausing;
	float _maxVolum;
	private static BackgroundSong _instance;

	private static BackgroundSong instance{
		get {
			if ( _instance == null ) {
				_instance = new GameObject("BackgroundSong").AddComponent<BackgroundSong>();
			}
			return _instance;
		}
	}

	public static AudioSource audioS{
		get {
			return instance._audioSource;
		}
	}
	
	public static float maxVolum{
		set {
			instance._maxVolum = value;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
		_audioSource = _instance.GetComponent<AudioSource>();
	}

	void Update()
	{
		if ( _playing ) {
			// The factor 0.25 * deltaTime closes a small part of the remaining gap each frame. At
			// 60 fps it is about 0.004, so a fade from 0 toward 1 reaches about 0.004 after one
			// frame.
			_audioSource.volume = Mathf.Lerp (_audioSource.volume, instance._maxVolum, 0.25f * Time.deltaTime);
			if ( _audioSource.volume >= instance._maxVolum ) {
				_audioSource.volume = instance._maxVolum;
				_playing = false;
			}
		}

		if ( _pausing ) {
			_audioSource.volume = Mathf.Lerp (_audioSource.volume, 0.0f, 1.0f * Time.deltaTime);
			// Fading out uses a factor of deltaTime. Below 0.01 the volume snaps to zero and the
			// source pauses, so a later PlaySong fades in from silence.
			if ( _audioSource.volume <= 0.01f ) {
				_audioSource.volume = 0.0f;
				_audioSource.Pause ();
				_pausing = false;
			}
		}		
	}

	/// <summary>
	/// Plays the song.
	/// </summary>
	public static void PlaySong()
	{
		// Playback starts only when the enable_song preference is exactly "true". Otherwise
		// neither the source nor the flags change.
		if(PlayerPrefs.GetString("enable_song") != "true") return;
		instance._audioSource.Play ();
		instance._playing = true;
		instance._pausing = false;
	}

	/// <summary>
	/// Pauses the song.
	/// </summary>
	public static void PauseSong()
	{
		instance._pausing = true;
		instance._playing = false;
	}

	/// <summary>
	/// Stops the song.
	/// </summary>
	public static void StopSong()
	{
		instance._audioSource.Stop ();
		instance._pausing = false;
		instance._playing = false;
	}

}
