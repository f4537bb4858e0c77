/*
 * Plays background music picked at random from bgms, with the volume read from the saved
 * musicVolume setting (0.5 if none is saved).
 */
using UnityEngine;

public class BGMManager : SingletonBehaviour<BGMManager>
{
    public AudioClip[] bgms;
    public AudioSource audioSource;
    public Vector2 changeIntervalRange;
    private float _timer;
    
    public void ChangeVolume(float volume)
    {
        // Skips the change if the audio source is missing or destroyed.
        if (audioSource)
        {
            audioSource.volume = volume;
        }
    }
    
    void Start()
    {
        _timer = Random.Range(changeIntervalRange.x, changeIntervalRange.y);
        audioSource.clip = Util.GetRandomElement(bgms);
        audioSource.Play();
        audioSource.volume = Util.GetFloat("musicVolume", 0.5f);
    }

    void Update()
    {
        _timer -= Time.deltaTime;
        // When a track ends, a new random one is picked only if the interval timer has run out;
        // otherwise the same track plays again, so a track can repeat until the interval elapses.
        if (!audioSource.isPlaying)
        {
            if (_timer <= 0f)
            {
                audioSource.clip = Util.GetRandomElement(bgms);
                _timer = Random.Range(changeIntervalRange.x, changeIntervalRange.y);
            }
            audioSource.Play();
        }
    }
}
