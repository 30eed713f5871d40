using UnityEngine;

/// <summary>
/// Plays a SongData's clip on this object's AudioSource; its time is the song's clock.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SongPlayer : MonoBehaviour
{
	public SongData Song;

	private AudioSource _source;

	public bool isPaused { get; private set; }

	public float time
	{
		get { return Source.time; }
	}

	private AudioSource Source
	{
		get
		{
			if(_source == null)
				_source = GetComponent<AudioSource>();
			return _source;
		}
	}

	public void Play()
	{
		if(isPaused)
		{
			Source.UnPause();
		}
		else if(!Source.isPlaying)
		{
			Source.clip = Song.Clip;
			Source.Play();
		}
		isPaused = false;
	}

	public void Pause()
	{
		if(Source.isPlaying)
		{
			Source.Pause();
			isPaused = true;
		}
	}

	public void Stop()
	{
		Source.Stop();
		isPaused = false;
	}
}
