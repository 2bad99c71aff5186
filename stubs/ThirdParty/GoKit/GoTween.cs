// Working replacement of GoKit's GoTween, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the config's values of one target over <c>duration</c> seconds. The start values are
/// read when the tween begins (after its delay), so a tween of a chain starts from where the
/// one before it left off.
/// </summary>
public class GoTween : AbstractGoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoEaseType easeType;
    private readonly List<GoTweenProperty> properties;
    private readonly Action<GoTween> onBeginHandler;
    private readonly Action<GoTween> onUpdateHandler;
    private readonly Action<GoTween> onCompleteHandler;
    private Vector3[] startValues;
    private Vector3[] endValues;
    private float delayLeft;
    private float elapsed;
    private bool begun;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        easeType = config.easeType;
        properties = new List<GoTweenProperty>(config.properties);
        onBeginHandler = config.onBeginHandler;
        onUpdateHandler = config.onUpdateHandler;
        onCompleteHandler = config.onCompleteHandler;
        delayLeft = config.delay;
    }

    internal override bool hasTarget(object other)
    {
        return ReferenceEquals(target, other);
    }

    internal override float advance(float deltaTime)
    {
        if (killed || complete)
        {
            return -1f;
        }
        UnityEngine.Object unityTarget = target as UnityEngine.Object;
        if (ReferenceEquals(target, null) || (!ReferenceEquals(unityTarget, null) && !unityTarget))
        {
            killed = true;
            return -1f;
        }
        float time = deltaTime;
        if (delayLeft > 0f)
        {
            if (time < delayLeft)
            {
                delayLeft -= time;
                return -1f;
            }
            time -= delayLeft;
            delayLeft = 0f;
        }
        if (!begun)
        {
            begin();
            if (killed)
            {
                return -1f;
            }
        }
        elapsed += time;
        float fraction = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
        float eased = GoEasing.Ease(easeType, fraction);
        for (int i = 0; i < properties.Count; i++)
        {
            properties[i].Write(target, startValues[i] + (endValues[i] - startValues[i]) * eased);
        }
        if (onUpdateHandler != null)
        {
            onUpdateHandler(this);
        }
        if (killed || elapsed < duration)
        {
            return -1f;
        }
        complete = true;
        if (onCompleteHandler != null)
        {
            onCompleteHandler(this);
        }
        return elapsed - Math.Max(duration, 0f);
    }

    private void begin()
    {
        begun = true;
        startValues = new Vector3[properties.Count];
        endValues = new Vector3[properties.Count];
        for (int i = 0; i < properties.Count; i++)
        {
            startValues[i] = properties[i].Read(target);
            endValues[i] = properties[i].EndFrom(startValues[i]);
        }
        if (onBeginHandler != null)
        {
            onBeginHandler(this);
        }
    }
}
