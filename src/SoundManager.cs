using UnityEngine;

/// <summary>
/// Plays the named clips: sound effects on one source, looping music on another.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public AudioClip[] Clips;

	private AudioSource effectSource;
	private AudioSource musicSource;

	void Awake()
	{
		base.Awake();
		effectSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
	}

	public void Play(string name)
	{
		effectSource.pitch = 1f;
		effectSource.PlayOneShot(GetClip(name));
	}

	public void PlayWithRandomPitch(string name)
	{
		effectSource.pitch = Random.Range(0.9f, 1.1f);
		effectSource.PlayOneShot(GetClip(name));
	}

	public void PlayMusic(string name)
	{
		musicSource.clip = GetClip(name);
		musicSource.Play();
	}

	public string GetMusicName()
	{
		return musicSource.clip == null ? string.Empty : musicSource.clip.name;
	}

	public void PauseMusic()
	{
		musicSource.Pause();
	}

	public void UnPauseMusic()
	{
		musicSource.UnPause();
	}

	private AudioClip GetClip(string name)
	{
		foreach (AudioClip clip in Clips)
		{
			if (clip.name == name)
			{
				return clip;
			}
		}
		return null;
	}
}
