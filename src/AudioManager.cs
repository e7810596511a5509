using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the background music, sound effects and looping sounds on AudioSources of its own object,
/// which lives across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string KEY_IS_MUTE = "AUDIO_IS_MUTE";

    private static AudioManager _instance = null;

    public static AudioManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject obj = new GameObject("AudioManager");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    private AudioSource _bgSource;
    private List<AudioSource> _listEffect = new List<AudioSource>();
    private Dictionary<string, AudioSource> _dicMusic = new Dictionary<string, AudioSource>();
    private Dictionary<string, string> _dicMusicPath = new Dictionary<string, string>();

    /// <summary>
    /// Saved in PlayerPrefs; setting it mutes or unmutes every source at once.
    /// </summary>
    public bool IsMute
    {
        get { return PlayerPrefs.GetInt(KEY_IS_MUTE, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_IS_MUTE, value ? 1 : 0);
            PlayerPrefs.Save();
            foreach (AudioSource source in GetComponents<AudioSource>())
                source.mute = value;
        }
    }

    private AudioSource CreateSource(AudioClip clip, float volume, bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.mute = IsMute;
        return source;
    }

    /// <summary>
    /// The same clip already playing goes on without a restart.
    /// </summary>
    public void PlayBgMusic(AudioClip clip)
    {
        if (null == clip)
            return;
        if (null == _bgSource)
            _bgSource = CreateSource(clip, 1f, true);
        else if (_bgSource.clip == clip && _bgSource.isPlaying)
            return;
        _bgSource.clip = clip;
        _bgSource.Play();
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        if (null == clip)
            return;
        // A source whose sound has ended is used again.
        AudioSource source = _listEffect.Find(item => null != item && !item.isPlaying);
        if (null == source)
        {
            source = CreateSource(clip, volume, false);
            _listEffect.Add(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.mute = IsMute;
        if (delay > 0f)
            source.PlayDelayed(delay);
        else
            source.Play();
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    /// <summary>
    /// Returns the id that stops this sound, or null when there is no clip.
    /// </summary>
    public string PlayMusic(AudioClip clip, float volume = 1f, bool loop = true)
    {
        if (null == clip)
            return null;
        AudioSource source = CreateSource(clip, volume, loop);
        source.Play();
        string id = Guid.NewGuid().ToString();
        _dicMusic[id] = source;
        return id;
    }

    public string PlayMusic(string path, float volume = 1f, bool loop = true)
    {
        string id = PlayMusic(Resources.Load<AudioClip>(path), volume, loop);
        if (null != id)
            _dicMusicPath[id] = path;
        return id;
    }

    public void StopMusicByGUID(string id)
    {
        if (string.IsNullOrEmpty(id) || !_dicMusic.ContainsKey(id))
            return;
        AudioSource source = _dicMusic[id];
        _dicMusic.Remove(id);
        _dicMusicPath.Remove(id);
        if (null != source)
        {
            source.Stop();
            Destroy(source);
        }
    }

    /// <summary>
    /// Stops every sound started by PlayMusic with this path.
    /// </summary>
    public void StopMusicByPath(string path)
    {
        List<string> ids = new List<string>();
        foreach (KeyValuePair<string, string> pair in _dicMusicPath)
        {
            if (pair.Value == path)
                ids.Add(pair.Key);
        }
        foreach (string id in ids)
            StopMusicByGUID(id);
    }
}
