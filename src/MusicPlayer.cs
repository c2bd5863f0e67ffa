/*
 * Plays a playlist on one AudioSource, either in order or at random, and starts a new clip
 * whenever the source stops while playback is allowed. With dontDestroy, the first instance
 * survives scene loads and later copies destroy themselves; otherwise each new instance replaces
 * Instance. StopPlay and StartPlay toggle the canPlay flag that Update checks.
 */
using System;
using UnityEngine;

public enum MusicPlayerMode
{
    RandomPlay,
    NormalPlay
}

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer Instance;
    public MusicPlayerMode musicPlayerMode =  MusicPlayerMode.NormalPlay;
    public bool dontDestroy;
    public AudioClip[] playlist;

    private AudioSource audioSource;
    private int lastTrackID;
    private int randomTrackID;
    private bool canPlay; 
    private void Awake()
    {
        if (dontDestroy)
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }
        else
        {
            Instance = this;
        }
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        transform.parent = null;
        if(isEmpty())
            canPlay = false;

		// canPlay becomes true here only when the source plays on awake; otherwise playback waits
		// for StartPlay.
		if(audioSource.playOnAwake)
        {
			canPlay = true;
		}
    }
    

    private void Update()
    {
        if (canPlay)
        {
			switch (musicPlayerMode)
			{
				case MusicPlayerMode.NormalPlay:
					NormalPlay();
					break;
				case MusicPlayerMode.RandomPlay:
					RandomPlay();
					break;
			}
		}
    }

    private void RandomPlay()
    {
        randomTrackID = UnityEngine.Random.Range(0, playlist.Length);
        // A repeat of lastTrackID triggers one more draw, which is then stored. The next clip
        // starts only once the source has stopped.
        if (randomTrackID == lastTrackID)
        {
            randomTrackID = UnityEngine.Random.Range(0, playlist.Length);
            lastTrackID = randomTrackID;
        }
        if (!audioSource.isPlaying)
        {
            PlayNewTrack(randomTrackID);
        }
    }

    private void NormalPlay()
    {
        if (!audioSource.isPlaying)
        {
            // lastTrackID starts at 0 and is raised before playing, so with three clips the order
            // is 1, 2, 0, 1.
            lastTrackID++;
            if (lastTrackID == playlist.Length)
            {
                lastTrackID = 0;
            }
			PlayNewTrack(lastTrackID);
        }
    }

    private void PlayNewTrack(int trackID)
    {
        audioSource.clip = playlist[trackID];
		if(canPlay)
			audioSource.Play();
    }
    
    public void StopPlay()
    {
		canPlay=false;
        audioSource.Stop();
    }

    public void StartPlay()
    {
		canPlay = true;
        audioSource.Play();
    }

    private bool isEmpty()
    {

        if (playlist.Length > 0)
            return false;
        return true;
    }
}
