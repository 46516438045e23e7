/*
 * Pairs a music clip with an AudioSource. SetSource must run before Play or Stop, and Play
 * reapplies volume and pitch on every call.
 */
using UnityEngine;

[System.Serializable]
public class Music
{
    public MusicIndex musicIndex;
    public AudioClip clip;
    AudioSource source;

    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1f;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
        // Looping is forced here rather than read from data, so every track repeats until Stop is
        // called.
        _source.loop = true;
    }

    public void Play()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
}
