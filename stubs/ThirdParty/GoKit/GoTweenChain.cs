// Working replacement of GoKit's GoTweenChain, written for this project.
using System;
using System.Collections.Generic;

/// <summary>Runs its tweens one after another once played; time left over by one goes to the next.</summary>
public class GoTweenChain : AbstractGoTween
{
    private readonly List<GoTween> tweens = new List<GoTween>();
    private int current;
    private Action<GoTweenChain> onCompleteHandler;

    /// <summary>Whether Go drops the chain once all its tweens are complete.</summary>
    public bool autoRemoveOnComplete { get; set; } = true;

    public GoTweenChain append(GoTween tween)
    {
        tweens.Add(tween);
        return this;
    }

    public void setOnCompleteHandler(Action<GoTweenChain> onComplete)
    {
        onCompleteHandler = onComplete;
    }

    /// <summary>Hands the chain to Go, which advances it every frame.</summary>
    public void play()
    {
        if (!killed && !complete)
        {
            Go.addTween(this);
        }
    }

    /// <summary>Stops the chain where it is; no further callbacks fire.</summary>
    public void destroy()
    {
        killed = true;
        Go.removeTween(this);
    }

    internal override bool removeOnComplete
    {
        get { return autoRemoveOnComplete; }
    }

    internal override bool hasTarget(object target)
    {
        return tweens.Exists(t => t.hasTarget(target));
    }

    internal override float advance(float deltaTime)
    {
        if (killed || complete)
        {
            return -1f;
        }
        float time = deltaTime;
        while (current < tweens.Count)
        {
            GoTween tween = tweens[current];
            float left = tween.advance(time);
            if (tween.killed)
            {
                killed = true;
            }
            if (killed || left < 0f)
            {
                return -1f;
            }
            current++;
            time = left;
        }
        complete = true;
        if (onCompleteHandler != null)
        {
            onCompleteHandler(this);
        }
        return time;
    }
}
