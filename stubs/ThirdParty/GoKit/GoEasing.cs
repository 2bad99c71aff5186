// Working replacement of GoKit's easing functions, written for this project.
using System;

/// <summary>
/// Maps the time fraction of a tween (0..1) to the fraction of the way from the start value to
/// the end value. Punch shakes about the start value and comes back to it.
/// </summary>
internal static class GoEasing
{
    private const float BackOvershoot = 1.70158f;
    private const float PunchPeriod = 0.3f;

    internal static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.QuadOut:
                return 1f - (1f - t) * (1f - t);
            case GoEaseType.ExpoInOut:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                if (t < 0.5f)
                {
                    return 0.5f * (float)Math.Pow(2.0, 20.0 * t - 10.0);
                }
                return 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * t + 10.0);
            case GoEaseType.BackOut:
                float u = t - 1f;
                return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
            case GoEaseType.Punch:
                if (t <= 0f || t >= 1f)
                {
                    return 0f;
                }
                return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin(t * 2.0 * Math.PI / PunchPeriod));
            default:
                return t;
        }
    }
}
