/*
 * Plays menu sounds and music through one AudioSource per entry, created in Start as children of
 * this object. Play calls find the entry by its index and do nothing while DataManager has the
 * matching setting off. The last music started is remembered so StopMusic can stop it.
 */
using UnityEngine;

public class AudioManager : SingletonMono<AudioManager>
{

    public MenuSound[] sounds;
    public Music[] musics;

    private MusicIndex mCurMusicIndex;


    // Use this for initialization
    void Start()
    {
        int size = sounds.Length;
        for (int i = 0; i < size; i++)
        {
            // Each entry gets its own AudioSource on a new child object named by its array
            // position.
            GameObject soundObject = new GameObject("sound_" + i);
            soundObject.transform.SetParent(transform);
            sounds[i].SetSource(soundObject.AddComponent<AudioSource>());
        }

        size = musics.Length;
        for (int i = 0; i < size; i++)
        {
            GameObject musicObject = new GameObject("music_" + i);
            musicObject.transform.SetParent(transform);
            musics[i].SetSource(musicObject.AddComponent<AudioSource>());
        }
    }

    public void PlaySound(MenuSoundIndex _index)
    {
        if (!SingletonMono<DataManager>.I.isSoundOn)
        {
            return;
        }

        int size = sounds.Length;
        for (int i = 0; i < size; i++)
        {
            // Only the first entry with a matching index plays; with no match nothing happens.
            if (sounds[i].soundIndex == _index)
            {
                sounds[i].Play();
                break;
            }
        }
    }

    public void PlayMusic(MusicIndex _index)
    {
        if (!SingletonMono<DataManager>.I.isMusicOn)
        {
            return;
        }

        int size = musics.Length;
        for (int i = 0; i < size; i++)
        {
            if (musics[i].musicIndex == _index)
            {
                musics[i].Play();
                // Stored only when a match was played, so StopMusic targets the music last
                // started.
                mCurMusicIndex = _index;
                break;
            }
        }
    }
    
    public void StopMusic()
    {
        int size = musics.Length;
        for (int i = 0; i < size; i++)
        {
            // Before any music has played, mCurMusicIndex holds the enum's default value, so the
            // first entry with that index is stopped.
            if (musics[i].musicIndex == mCurMusicIndex)
            {
                musics[i].Stop();
                break;
            }
        }
        
    }
}
