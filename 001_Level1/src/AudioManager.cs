using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects and music by Resources path, each on its own child AudioSource named after
/// the path, and one background music. Lives on "[AudioManager]" across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = GameObject.Find("[AudioManager]");
                if (go == null)
                {
                    go = new GameObject("[AudioManager]");
                }
                AudioManager manager = go.GetComponent<AudioManager>();
                if (manager == null)
                {
                    manager = go.AddComponent<AudioManager>();
                }
                m_instance = manager;
            }
            return m_instance;
        }
    }

    private AudioSource m_bgMusic;
    private float m_bgMusicVolume = 1f;
    private bool m_paused = false;
    // Music started by PlayMusic, by the id PlayMusic returned.
    private Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();

    /// <summary>
    /// A second AudioManager (a scene copy) removes itself, so the first survives scene loads.
    /// </summary>
    void Awake()
    {
        if (m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        name = "[AudioManager]";
        DontDestroyOnLoad(gameObject);
    }

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            if (m_bgMusic != null)
            {
                m_bgMusic.volume = value;
            }
        }
    }

    #region sound effects
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffectWithCallBack(path, volume, delay, null);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffectWithCallBack(clip, volume, delay, null);
    }

    /// <summary>
    /// Returns the clip length; the callback runs when the clip has played to its end (at once,
    /// with 0 returned, if there is no such clip). A sound stopped early never calls back.
    /// </summary>
    public float PlaySoundEffectWithCallBack(string path, float volume, float delay, Action callBack)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            Debug.LogWarning("Sound not found: " + path);
            if (callBack != null)
            {
                callBack();
            }
            return 0;
        }
        Play(path, clip, volume, delay, false, callBack);
        return clip.length;
    }

    public float PlaySoundEffectWithCallBack(AudioClip clip, float volume, float delay, Action callBack)
    {
        // An unset clip (e.g. UIEffect.showSound left empty) plays nothing, as a missing path.
        if (clip == null)
        {
            if (callBack != null) callBack();
            return 0;
        }
        Play(clip.name, clip, volume, delay, false, callBack);
        return clip.length;
    }

    /// <summary>
    /// Stops every sound effect or music playing under that path (or clip name).
    /// </summary>
    public void StopSoundEffect(string path)
    {
        StopMusicByPath(path);
    }
    #endregion

    #region music
    /// <summary>
    /// Returns an id for StopMusicByGUID, or null when there is no such clip. With unique set, a
    /// music already playing from the same path keeps playing and its id is returned instead.
    /// </summary>
    public string PlayMusic(string path, float volume = 1f, bool loop = false, bool unique = false)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            Debug.LogWarning("Music not found: " + path);
            return null;
        }
        return PlayMusic(path, clip, volume, loop, unique);
    }

    public string PlayMusic(AudioClip clip, float volume = 1f, bool loop = false, bool unique = false)
    {
        return PlayMusic(clip.name, clip, volume, loop, unique);
    }

    private string PlayMusic(string key, AudioClip clip, float volume, bool loop, bool unique)
    {
        if (unique)
        {
            foreach (var pair in m_musics)
            {
                if (pair.Value != null && pair.Value.name == key)
                {
                    return pair.Key;
                }
            }
        }
        AudioSource source = Play(key, clip, volume, 0, loop, null);
        string guid = Guid.NewGuid().ToString();
        m_musics[guid] = source;
        return guid;
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        if (m_musics.TryGetValue(guid, out source))
        {
            m_musics.Remove(guid);
            if (source != null)
            {
                Stop(source);
            }
        }
    }

    /// <summary>
    /// Stops every sound playing under that path (or clip name).
    /// </summary>
    public void StopMusicByPath(string path)
    {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
        {
            if (source != m_bgMusic && source.name == path)
            {
                Stop(source);
            }
        }
    }

    /// <summary>
    /// Stops all sound effects and music; the background music goes on.
    /// </summary>
    public void StopAll()
    {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
        {
            if (source != m_bgMusic)
            {
                Stop(source);
            }
        }
        m_musics.Clear();
    }

    /// <summary>
    /// Replaces the background music, played at bgMusicVolume.
    /// </summary>
    public void PlayBgMusic(string path, bool loop = true)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            Debug.LogWarning("Music not found: " + path);
            return;
        }
        if (m_bgMusic == null)
        {
            GameObject go = new GameObject("[BgMusic]");
            go.transform.SetParent(transform, false);
            m_bgMusic = go.AddComponent<AudioSource>();
            m_bgMusic.playOnAwake = false;
        }
        m_bgMusic.Stop();
        m_bgMusic.clip = clip;
        m_bgMusic.loop = loop;
        m_bgMusic.volume = m_bgMusicVolume;
        m_bgMusic.Play();
        if (m_paused)
        {
            m_bgMusic.Pause();
        }
    }
    #endregion

    #region pause (sent by GlobalManager while an ad shows)
    void Pause()
    {
        m_paused = true;
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
        {
            source.Pause();
        }
    }

    void Resume()
    {
        m_paused = false;
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
        {
            source.UnPause();
        }
    }
    #endregion

    /// <summary>
    /// Puts the clip on a new child AudioSource named key, plays it after the delay, and removes
    /// the child when a non-looping clip has played to its end.
    /// </summary>
    private AudioSource Play(string key, AudioClip clip, float volume, float delay, bool loop, Action callBack)
    {
        GameObject go = new GameObject(key);
        go.transform.SetParent(transform, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        StartCoroutine(PlayRoutine(source, delay, callBack));
        return source;
    }

    IEnumerator PlayRoutine(AudioSource source, float delay, Action callBack)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        // Stopped during the delay.
        if (source == null)
        {
            yield break;
        }
        source.Play();
        if (m_paused)
        {
            source.Pause();
        }
        if (source.loop)
        {
            yield break;
        }
        // Audio runs on real time and holds while paused.
        float played = 0;
        float length = source.clip.length;
        while (played < length)
        {
            yield return null;
            if (source == null)
            {
                yield break;
            }
            if (!m_paused)
            {
                played += Time.unscaledDeltaTime;
            }
        }
        Destroy(source.gameObject);
        if (callBack != null)
        {
            callBack();
        }
    }

    private void Stop(AudioSource source)
    {
        source.Stop();
        Destroy(source.gameObject);
    }
}
