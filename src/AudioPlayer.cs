using System;
using UnityEngine;
/// <summary>
/// Settings for one looping music track; source must be set by AttachSource or SetSource before
/// Play, Stop or their aliases, since they all dereference it.
/// </summary>
[Serializable]
public class AudioPlayer
{
    public MusicIndex musicIndex;
    public AudioClip clip;

    public float volume;
    public float pitch;

    private AudioSource source;

    /// <summary>
    /// Sử dụng hàm này cho custom AudioSource
    /// </summary>
    /// <param name="_source"></param>
    public void AttachSource(AudioSource _source)
    {
        source = _source;
        // Clip and loop are set only here, so a later change to clip takes effect only after
        // attaching again.
        source.clip = clip;
        _source.loop = true;
    }

    /// <summary>
    /// Phát âm thanh với AudioSource mặc định
    /// </summary>
    public void Play()
    {
        // Volume and pitch are copied on every play, so edits to these fields apply at the next
        // play, not while a track is playing.
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
    
    public void ApplySettingsAndPlay()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }

    /// <summary>
    /// Stop Play background music
    /// </summary>
    public void Stop()
    {
        source.Stop();
    }

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
        _source.loop = true;
    }
    public void HaltPlayback()
    {
        source.Stop();
    }
    public void Silence()
    {
        source.Stop();
    }
}
