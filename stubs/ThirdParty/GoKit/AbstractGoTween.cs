// Working replacement of GoKit's AbstractGoTween, written for this project.

/// <summary>What Go advances each frame: a single tween or a chain of tweens.</summary>
public abstract class AbstractGoTween
{
    /// <summary>Stopped by Go.killAllTweensWithTarget, destroy or a destroyed target; it runs no more.</summary>
    internal bool killed;
    internal bool complete;

    internal AbstractGoTween()
    {
    }

    /// <summary>
    /// Moves the tween on by <paramref name="deltaTime"/> seconds. Returns the seconds left over
    /// when it completed in this call, or a negative number while it still runs or was killed.
    /// </summary>
    internal abstract float advance(float deltaTime);

    internal abstract bool hasTarget(object target);

    /// <summary>Whether Go drops it once complete.</summary>
    internal virtual bool removeOnComplete
    {
        get { return true; }
    }
}
