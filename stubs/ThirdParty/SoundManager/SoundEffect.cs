// Working replacement of SoundManager's sound effect bookkeeping, written for this project.
using System;
using UnityEngine;

/// <summary>One sound effect of the SoundManager: its source, its cap group, its delay, how long it has played and what runs when it ends.</summary>
internal sealed class SoundEffect
{
    internal readonly AudioSource source;
    internal readonly string cappedID;
    internal readonly Action runOnEnd;
    internal float delayLeft;
    internal float elapsed;
    internal bool pausedWhilePlaying;

    internal SoundEffect(AudioSource source, string cappedID, float delay, Action runOnEnd)
    {
        this.source = source;
        this.cappedID = cappedID;
        delayLeft = delay;
        this.runOnEnd = runOnEnd;
    }
}
