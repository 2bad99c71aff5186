// Working replacement of SoundManager's SoundConnection, written for this project.
using UnityEngine;

/// <summary>The songs that go with a level: the first one plays, looping, while that level is loaded.</summary>
public class SoundConnection
{
    internal readonly string level;
    internal readonly AudioClip[] songs;

    public SoundConnection(string level, AudioClip[] songs)
    {
        this.level = level;
        this.songs = songs;
    }
}
