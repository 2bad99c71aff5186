// Working replacement of SoundManager's SoundManager, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects kept as state, with no audio output. One SoundManager lives at a time
/// (the first one made, or one made on first use), kept across level loads. Music is one song on
/// a "Music" child source; each sound effect gets a child with its own AudioSource, which is
/// dropped when the clip's length has run out (a looping effect plays until stopped). A capped
/// effect replaces the one playing under the same cap id. Songs of a SoundConnection play while
/// their level is loaded. Time is counted in real time, as audio does not slow with timeScale.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    private readonly List<SoundEffect> effects = new List<SoundEffect>();
    private readonly Dictionary<string, SoundConnection> connections = new Dictionary<string, SoundConnection>();
    private AudioSource musicSource;
    private AudioClip currentSong;
    private float musicVolume = 1f;
    private bool musicMuted;
    private bool paused;
    private bool musicPausedWhilePlaying;
    private float musicElapsed;
    private float lastRealtime;

    private static SoundManager Instance
    {
        get
        {
            if (!instance)
            {
                new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    /// <summary>Starts a sound effect after <paramref name="delay"/> seconds; float.MaxValue volume or pitch means the normal one (1).</summary>
    public static AudioSource PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), Action runOnEndFunction = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck)
    {
        return Instance.StartEffect(clip, null, looping, delay, volume, pitch, location, runOnEndFunction);
    }

    /// <summary>Starts a sound effect in place of the one playing under the same cap id.</summary>
    public static AudioSource PlayCappedSFX(AudioClip clip, string cappedID, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3))
    {
        SoundManager manager = Instance;
        foreach (SoundEffect effect in manager.effects.ToArray())
        {
            if (effect.cappedID == cappedID)
            {
                manager.EndEffect(effect, false);
            }
        }
        return manager.StartEffect(clip, cappedID, false, 0f, volume, pitch, location, null);
    }

    public static void StopSFX()
    {
        if (!instance)
        {
            return;
        }
        foreach (SoundEffect effect in instance.effects.ToArray())
        {
            instance.EndEffect(effect, false);
        }
    }

    public static void StopSFXObject(AudioSource source)
    {
        if (!instance)
        {
            return;
        }
        SoundEffect effect = instance.effects.Find(e => ReferenceEquals(e.source, source));
        if (effect != null)
        {
            instance.EndEffect(effect, false);
        }
    }

    /// <summary>Plays the clip as the song, in place of the one playing.</summary>
    public static void Play(AudioClip clip, bool loop)
    {
        Instance.PlaySong(clip, loop);
    }

    public static void StopMusic()
    {
        if (!instance)
        {
            return;
        }
        if (instance.musicSource)
        {
            instance.musicSource.Stop();
        }
        instance.currentSong = null;
        instance.musicPausedWhilePlaying = false;
    }

    /// <summary>The song playing (or paused, or muted), or null.</summary>
    public static AudioClip GetCurrentSong()
    {
        return instance ? instance.currentSong : null;
    }

    /// <summary>The music volume (the music source's volume unless muted).</summary>
    public static void SetVolume(float volume)
    {
        SoundManager manager = Instance;
        manager.musicVolume = volume;
        manager.ApplyMusicVolume();
    }

    /// <summary>Whether the music is muted: the music source's volume is 0 meanwhile, and a muted song still counts as playing.</summary>
    public static void MuteMusic(bool mute)
    {
        SoundManager manager = Instance;
        manager.musicMuted = mute;
        manager.ApplyMusicVolume();
    }

    /// <summary>Pauses the song and the sound effects playing.</summary>
    public static void Pause()
    {
        SoundManager manager = Instance;
        if (manager.paused)
        {
            return;
        }
        manager.paused = true;
        AudioSource music = manager.MusicSource();
        manager.musicPausedWhilePlaying = music.isPlaying;
        music.Stop();
        foreach (SoundEffect effect in manager.effects)
        {
            effect.pausedWhilePlaying = effect.source && effect.source.isPlaying;
            if (effect.pausedWhilePlaying)
            {
                effect.source.Stop();
            }
        }
    }

    /// <summary>Goes on with what Pause stopped, from where it was.</summary>
    public static void UnPause()
    {
        SoundManager manager = Instance;
        if (!manager.paused)
        {
            return;
        }
        manager.paused = false;
        manager.lastRealtime = Time.realtimeSinceStartup;
        if (manager.musicPausedWhilePlaying)
        {
            manager.MusicSource().Play();
        }
        manager.musicPausedWhilePlaying = false;
        foreach (SoundEffect effect in manager.effects)
        {
            if (effect.pausedWhilePlaying && effect.source)
            {
                effect.source.Play();
            }
            effect.pausedWhilePlaying = false;
        }
    }

    /// <summary>Keeps the connection in place of the one for the same level; its song starts if that level is loaded.</summary>
    public static void ReplaceSoundConnection(SoundConnection connection)
    {
        SoundManager manager = Instance;
        manager.connections[connection.level] = connection;
        if (connection.level == Application.loadedLevelName)
        {
            manager.PlayConnection(connection);
        }
    }

    private void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        lastRealtime = Time.realtimeSinceStartup;
    }

    private void OnLevelWasLoaded()
    {
        SoundConnection connection;
        if (instance == this && connections.TryGetValue(Application.loadedLevelName, out connection))
        {
            PlayConnection(connection);
        }
    }

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        float elapsed = now - lastRealtime;
        lastRealtime = now;
        if (paused)
        {
            return;
        }
        foreach (SoundEffect effect in effects.ToArray())
        {
            if (!effect.source)
            {
                effects.Remove(effect);
            }
            else if (effect.delayLeft > 0f)
            {
                effect.delayLeft -= elapsed;
                if (effect.delayLeft <= 0f)
                {
                    effect.delayLeft = 0f;
                    effect.source.Play();
                }
            }
            else if (RunsOut(effect.source, ref effect.elapsed, elapsed))
            {
                EndEffect(effect, true);
            }
        }
        if (musicSource && RunsOut(musicSource, ref musicElapsed, elapsed))
        {
            musicSource.Stop();
            currentSong = null;
        }
    }

    /// <summary>Moves a playing, non-looping source on; true once its clip has run out.</summary>
    private static bool RunsOut(AudioSource source, ref float played, float elapsed)
    {
        if (!source.isPlaying || source.loop)
        {
            return false;
        }
        played += elapsed;
        return played >= source.clip.length;
    }

    private AudioSource StartEffect(AudioClip clip, string cappedID, bool looping, float delay, float volume, float pitch, Vector3 location, Action runOnEnd)
    {
        if (!clip)
        {
            return null;
        }
        GameObject holder = new GameObject("SFX " + clip.name);
        holder.transform.parent = transform;
        holder.transform.position = location;
        AudioSource source = holder.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = looping;
        source.volume = volume == float.MaxValue ? 1f : volume;
        source.pitch = pitch == float.MaxValue ? 1f : pitch;
        effects.Add(new SoundEffect(source, cappedID, delay, runOnEnd));
        if (delay <= 0f)
        {
            source.Play();
        }
        return source;
    }

    /// <summary>Stops and drops an effect; its end callback runs only when the clip ran out by itself.</summary>
    private void EndEffect(SoundEffect effect, bool ranOut)
    {
        effects.Remove(effect);
        if (effect.source)
        {
            effect.source.Stop();
            Destroy(effect.source.gameObject);
        }
        if (ranOut && effect.runOnEnd != null)
        {
            effect.runOnEnd();
        }
    }

    private AudioSource MusicSource()
    {
        if (!musicSource)
        {
            GameObject holder = new GameObject("Music");
            holder.transform.parent = transform;
            musicSource = holder.AddComponent<AudioSource>();
            ApplyMusicVolume();
        }
        return musicSource;
    }

    private void ApplyMusicVolume()
    {
        MusicSource().volume = musicMuted ? 0f : musicVolume;
    }

    private void PlaySong(AudioClip clip, bool loop)
    {
        AudioSource music = MusicSource();
        music.Stop();
        music.clip = clip;
        music.loop = loop;
        musicElapsed = 0f;
        currentSong = clip ? clip : null;
        musicPausedWhilePlaying = false;
        if (!clip)
        {
            return;
        }
        if (paused)
        {
            musicPausedWhilePlaying = true;
        }
        else
        {
            music.Play();
        }
    }

    private void PlayConnection(SoundConnection connection)
    {
        if (connection.songs == null || connection.songs.Length == 0 || !connection.songs[0])
        {
            return;
        }
        if (currentSong != connection.songs[0])
        {
            PlaySong(connection.songs[0], true);
        }
    }
}
