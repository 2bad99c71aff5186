using System;

namespace UnityEngine
{
    /// <summary>
    /// The way the device screen is turned. Landscape is another name for LandscapeLeft.
    /// </summary>
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }
}
