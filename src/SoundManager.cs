/*
 * Plays one-shot effects and swaps background music: Init must run first to take the AudioSource
 * and preload two music clips, which changeSound switches between, while playSound loads an effect
 * by name on every call.
 */
using UnityEngine;

public class SoundManager 
{
	private static SoundManager _instance;
	public AudioClip[] clips = new AudioClip[2];

	private AudioSource source;
	
	public SoundManager()
	{
	}

	public static SoundManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new SoundManager();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		source = t.GetComponent<AudioSource>();
		clips[0] = Resources.Load("sound/battle01") as AudioClip;
		clips[1] = Resources.Load("sound/battle02") as AudioClip;
	}

	public void playSound(string n)
	{
		AudioClip cl = Resources.Load("sound/" + n) as AudioClip;
		if (cl)
		{
			AudioSource.PlayClipAtPoint(cl, Vector3.zero, 1);
		}
	}

	public void changeSound(int id)
	{
		// id is 1-based and must be 1 or 2; picking the clip already set does nothing, so the
		// music is not restarted.
		if (source && source.clip != clips[id - 1])
		{
			source.Stop();
			source.clip = clips[id - 1];
            source.PlayScheduled(1);
		}
	}
}
