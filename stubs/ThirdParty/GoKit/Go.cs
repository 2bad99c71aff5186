// Working replacement of GoKit's Go, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts and stops tweens. The running tweens are advanced by Time.deltaTime each frame from the
/// Update of a hidden GoKitRunner, made on first use on an object kept across level loads and
/// made again when it was destroyed (tweens from before that are dropped with it).
/// </summary>
public static class Go
{
    private static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    private static GoKitRunner runner;

    /// <summary>Starts a tween of the target's values at once.</summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    /// <summary>Stops, without their completion callbacks, the tweens (and chains holding a tween) of the target.</summary>
    public static void killAllTweensWithTarget(object target)
    {
        foreach (AbstractGoTween tween in tweens.ToArray())
        {
            if (tween.hasTarget(target))
            {
                tween.killed = true;
                tweens.Remove(tween);
            }
        }
    }

    internal static void addTween(AbstractGoTween tween)
    {
        if (!runner)
        {
            tweens.Clear();
            GameObject host = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<GoKitRunner>();
        }
        if (!tweens.Contains(tween))
        {
            tweens.Add(tween);
        }
    }

    internal static void removeTween(AbstractGoTween tween)
    {
        tweens.Remove(tween);
    }

    /// <summary>
    /// Advances every running tween. A callback that throws is reported as Unity reports a
    /// script's exception, and its tween is dropped; the others still run.
    /// </summary>
    internal static void update(float deltaTime)
    {
        foreach (AbstractGoTween tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            try
            {
                tween.advance(deltaTime);
            }
            catch (Exception e)
            {
                tween.killed = true;
                EngineLoop.Exceptions.Add(e);
                Debug.LogException(e);
            }
            if (tween.killed || (tween.complete && tween.removeOnComplete))
            {
                tweens.Remove(tween);
            }
        }
    }
}
