/*
 * Plays one character's sound effects. InitAudio reads the sound setting from the DataManager
 * singleton and, when sound is on, wraps each SoundData in a Sound bound to its own AudioSource.
 * The other methods then act through that list. Each of them returns at once when sound was off at
 * init, so InitAudio must run before any of them.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Creates one child AudioSource object per SoundData entry and looks sounds up by SoundIndex
/// with a linear scan.
/// </summary>
public class AudioHandle : MonoBehaviour
{
    Sound[] soundList;
    /// <summary>
    /// Set only in InitAudio. While it is true, soundList stays null and every other method returns
    /// before touching it.
    /// </summary>
    bool isSoundOff;

    public void InitAudio(SoundData[] _soundList)
    {
        isSoundOff = !SingletonMono<DataManager>.I.isSoundOn;
        if(isSoundOff) return;

        int length = _soundList.Length;
        soundList = new Sound[length];

        for (int i = 0; i < length; i++)
        {
            soundList[i] = new Sound(_soundList[i]);
            // New objects are parented to this transform, so they go with it when it is destroyed.
            GameObject go = new GameObject(name + "_sound_" + i);
            go.transform.SetParent(transform);
            AudioSource audio = go.AddComponent<AudioSource>();
            soundList[i].SetSource(audio);
        }
    }

    /// <summary>
    /// Swaps new data into the existing Sound objects by position, so this array must be no longer
    /// than the one given to InitAudio. For example, entry 2 replaces the clip and loop flag on
    /// slot 2's source.
    /// </summary>
    public void LoadAudio(SoundData[] _soundList)
    {
        if(isSoundOff) return;

        int length = _soundList.Length;

        for (int i = 0; i < length; i++)
        {
            soundList[i].SetSoundData(_soundList[i]);
        }
    }

    public void PlaySound(SoundIndex _index)
    {
        if(isSoundOff) return;

        int length = soundList.Length;

        for (int i = 0; i < length; i++)
        {
            // Only the first match plays. A later entry with the same index is never reached, and
            // no match does nothing.
            if(soundList[i].soundData.soundIndex == _index)
            {
                soundList[i].Play();
                break;
            }
        }
    }

    public void StopSound(SoundIndex _index)
    {
        if(isSoundOff) return;

        int length = soundList.Length;

        for (int i = 0; i < length; i++)
        {
            if(soundList[i].soundData.soundIndex == _index)
            {
                soundList[i].Stop();
                break;
            }
        }
    }

    public void StopSoundSmooth(SoundIndex _index)
    {
        if(isSoundOff) return;

        int length = soundList.Length;

        for (int i = 0; i < length; i++)
        {
            if(soundList[i].soundData.soundIndex == _index)
            {
                soundList[i].StopSmooth();
                break;
            }
        }
    }

    /// <summary>
    /// Pauses every source, whatever _index is. ResumeSound does the same.
    /// </summary>
    public void PauseSound(SoundIndex _index)
    {
        if(isSoundOff) return;

        int length = soundList.Length;

        for (int i = 0; i < length; i++)
        {
            soundList[i].Pause();
        }
    }

    public void ResumeSound(SoundIndex _index)
    {
        if(isSoundOff) return;

        int length = soundList.Length;

        for (int i = 0; i < length; i++)
        {
            soundList[i].Resume();
        }
    }
}
