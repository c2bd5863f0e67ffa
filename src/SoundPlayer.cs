/*
 * Plays effect and loop sounds from clips loaded under Resources/Sounds, keyed by clip name.
 * Callers pass a name or a clip, and a clip is used only for its name, so what plays is the clip
 * found in the dictionary. One-shots are skipped while another one-shot is still playing, and a
 * loop starts only when the loop source is idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public static SoundPlayer Instance;
	public AudioSource oneShotSoundsSource;
	public AudioSource loopSoundSource;
	public AudioSource[] sources;
	private bool isSoundMuted;

	private Dictionary<string, AudioClip> sounds=new Dictionary<string, AudioClip>();

	private void Awake()
	{
		Instance = this;
        GetAllSounds();
    }

    private void Start ()
    {
		transform.parent = null;		
	}
	private void Update ()
    {
	}


	private void GetAllSounds()
	{
		UnityEngine.Object[] loadedSounds = Resources.LoadAll("Sounds");
		if (loadedSounds.Length > 0) {
			// Each asset there must be an AudioClip with a unique name, because the loop casts
			// each one and Dictionary.Add throws on a repeated key.
			foreach (AudioClip clip in loadedSounds) {
				sounds.Add (clip.name, clip);

			}
		}
		else
		{
			Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
		}
		
	}

	public void PlaySound(string name)
	{
		if(sounds.ContainsKey(name) && !oneShotSoundsSource.isPlaying)
		{
			oneShotSoundsSource.PlayOneShot(sounds[name]);
		}
	}

	public void PlaySound(AudioClip clip)
	{
		
		if(clip)
		{
			if(sounds.ContainsKey(clip.name))
			{
				if(!oneShotSoundsSource.isPlaying)
				{
					oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
				}
			}
			else
			{
				Debug.LogWarning("Can't find audioclip with name : "+clip.name);
			}
		}
		else
		{
			Debug.LogWarning("Audioclip not attached to script");
		}
	}

    public void PlayLoopSound(AudioClip clip)
    {

        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
            {
                // A call made while a loop is playing leaves that loop running, even when the clip
                // differs.
                if (!loopSoundSource.isPlaying)
                {
                    loopSoundSource.clip = sounds[clip.name];
                    loopSoundSource.loop = true;
                    loopSoundSource.Play();
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    public void StopLoopSound()
    {
        loopSoundSource.Stop();
        loopSoundSource.loop = false;
        loopSoundSource.clip = null;

    }

	public void MuteSounds(bool flag)
	{
		// Only the sources listed in sources are muted; the one-shot and loop sources are affected
		// only if they are listed too.
		foreach (AudioSource source in sources) 
		{
			source.mute = flag;
		}
	}
}
