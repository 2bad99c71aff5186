// Working replacement of GoKit's GoTweenConfig, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>What a tween moves, how it eases, its delay and its callbacks; each setter returns the config.</summary>
public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal float delay;
    internal Action<GoTween> onBeginHandler;
    internal Action<GoTween> onUpdateHandler;
    internal Action<GoTween> onCompleteHandler;

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative)
    {
        properties.Add(GoTweenProperty.LocalPosition(endValue, isRelative));
        return this;
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative)
    {
        properties.Add(GoTweenProperty.LocalEulerAngles(endValue, isRelative));
        return this;
    }

    /// <summary>Moves a float field or property of the target, found by name (public or not).</summary>
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(GoTweenProperty.Float(propertyName, endValue, isRelative));
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    /// <summary>Seconds the tween waits before it begins.</summary>
    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public GoTweenConfig onBegin(Action<GoTween> onBegin)
    {
        onBeginHandler = onBegin;
        return this;
    }

    public GoTweenConfig onUpdate(Action<GoTween> onUpdate)
    {
        onUpdateHandler = onUpdate;
        return this;
    }

    public GoTweenConfig onComplete(Action<GoTween> onComplete)
    {
        onCompleteHandler = onComplete;
        return this;
    }
}
