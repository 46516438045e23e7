/*
 * SoundPlayer drives one AudioSource from a SoundData, and SoundEntry does the same from its own
 * serialized fields. In SoundPlayer, SetSource reads soundData and SetSoundData writes to source,
 * so whichever is called second needs the other already set.
 */
using UnityEngine;
using DG.Tweening;

public class SoundPlayer
{
    public SoundData soundData;

    private AudioSource source;

    public void SetSoundData(SoundData _data)
    {
        soundData = _data;

        source.clip = soundData.clip;
        source.loop = soundData.isLoop;
    }

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = soundData.clip;
        source.loop = soundData.isLoop;

    }

    public void Play()
    {
        // Kills any running tween first, so an unfinished StopSmooth fade cannot keep lowering the
        // volume or stop the clip after it restarts.
        source.DOKill();

        source.volume = soundData.volume;
        source.pitch = soundData.pitch;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    public void StopSmooth()
    {
        // Fades to silence over 0.4 seconds before stopping; Play restores the volume from
        // soundData.
        source.DOFade(0f, 0.4f).OnComplete(Eff_OnComplete);
    }

    public void Pause()
    {
        source.Pause();
    }
    public void Resume()
    {
        source.UnPause();
    }

    private void Eff_OnComplete()
    {
        source.Stop();
    }
}

[System.Serializable]
public class SoundEntry
{
    public MenuSoundIndex soundIndex;
    public AudioClip clip;
    public float volume;
    public float pitch;

    private AudioSource source;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
    }

    public void Play()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
}
