/*
 * Plays music on one AudioSource and effects on a pool of ten child AudioSources, which are
 * created in OnAwake. Each play call first checks the matching Profile toggle, then looks up the
 * clip by type in the inspector arrays. Effects go to the first idle pooled source.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {
    private const string PATH_DIR_PREFAB = "Assets/Prefabs/Manager/SoundManager.prefab";

    private AudioSource m_MusicSource;
    private AudioSource[] m_SfxSources;
    public Music[] musics;
    public Sound[] sounds;

    protected override void OnAwake()
    {
        Debug.Log("OnAwake");

        m_MusicSource = gameObject.AddComponent<AudioSource>();

        // Ten sources set the limit on effects that can play at the same time.
        m_SfxSources = new AudioSource[10];

        for (int i = 0; i < m_SfxSources.Length; i++)
        {
            GameObject sourceObject = new GameObject();
            sourceObject.name = "AudioSource" + i;
            // Parenting the sources keeps them under this manager, so they are destroyed with it.
            sourceObject.transform.parent = gameObject.transform;

            m_SfxSources[i] = sourceObject.AddComponent<AudioSource>();
        }
    }

    #region PlayMusic
    public void StopMusic()
    {
        m_MusicSource.Pause();
    }

    public void ResumeMusic()
    {
        m_MusicSource.Play();
    }

    public void PlayMusic(MusicType type, bool loop = true)
    {
        // When music is off the call returns early, and any music already playing keeps playing.
        if (!Profile.Instance.MusicOn)
        {
            return;
        }

        AudioClip clip = GetMusicByType(type);

        if (clip == null)
        {
            return;
        }

        m_MusicSource.clip = clip;
        m_MusicSource.loop = loop;
        m_MusicSource.Play();
    }

    #endregion

    #region PlaySFX
    /// <summary>
    /// Returns the source so the caller can stop a looping effect. It returns null when sound is
    /// off or no clip matches, so callers must check for null.
    /// </summary>
    public AudioSource PlaySfx(SoundType type, bool loop = false)
    {
        if (!Profile.Instance.SoundOn)
        {
            return null;
        }

        AudioClip clip = GetSoundByType(type);

        if (clip == null)
        {
            return null;
        }

        AudioSource source = GetFreeSfxSource();

        source.clip = clip;
        source.loop = loop;
        source.Play();

        return source;
    }

    public void StopAllSounds()
    {
        for (int i = 0; i < m_SfxSources.Length; i++)
        {
            m_SfxSources[i].Stop();
        }
    }

    #endregion

    #region My Function

    private AudioSource GetFreeSfxSource()
    {
        for (int i = 0; i < m_SfxSources.Length; i++)
        {
            if (!m_SfxSources[i].isPlaying)
            {
                return m_SfxSources[i];
            }
        }

        // When all ten sources are busy, source 0 is reused and its current effect is cut off.
        return m_SfxSources[0];
    }

    private AudioClip GetSoundByType(SoundType type)
    {
        // The first entry with a matching type wins, and null means no match. GetMusicByType
        // follows the same rule.
        foreach (Sound e in sounds)
        {
            if (e.type == type)
            {

                return e.clip;
            }
        }

        return null;
    }

    private AudioClip GetMusicByType(MusicType type)
    {
        foreach (Music e in musics)
        {
            if (e.type == type)
            {

                return e.clip;
            }
        }

        return null;
    }

    #endregion
}
