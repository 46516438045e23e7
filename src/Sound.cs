/*
 * Binds one AudioSource to a SoundData. Clip and loop are applied when the source is bound, volume
 * and pitch on each Play, and StopSmooth uses a DOTween fade.
 */
using UnityEngine;
using DG.Tweening;

public class Sound
{
    public SoundData soundData;
    AudioSource source;

    public Sound(SoundData _data)
    {
        soundData = _data;
    }

    /// <summary>
    /// SetSource must have run first, because this writes straight to the source.
    /// </summary>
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
        // Kills any running fade so that a pending StopSmooth callback can't stop this new
        // playback. The next line then restores the volume the fade lowered.
        source.DOKill(false);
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
        // The volume stays at 0 afterwards. Resume does not restore it; only Play does.
        source.DOFade(0, 0.4f).OnComplete(()=>{
            source.Stop();
        });

    }

    public void Pause()
    {
        source.Pause();
    }

    public void Resume()
    {
        source.UnPause();
    }
}
