/*
 * Pairs a menu clip with an AudioSource. SetSource must run before Play, and Play reapplies volume
 * and pitch on every call, so a changed field takes effect on the next play.
 */
using UnityEngine;

[System.Serializable]
public class MenuSound
{
    public MenuSoundIndex soundIndex;
    public AudioClip clip;
    private AudioSource source;

    [Range(0f, 1f)]
    public float volume = 0.7f;
    [Range(.5f, 1.5f)]
    public float pitch = 1f;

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
