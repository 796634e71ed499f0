using UnityEngine;

/// <summary>
/// What the game needs to know about the device: the store build and whether the screen is a tablet's.
/// </summary>
public static class DeviceInfo
{
    /// <summary>Always false: this is not the build for the other app store.</summary>
    public const bool Amazon = false;

    /// <summary>A screen whose sides are closer than 16:10 (4:3, 3:2) is laid out as a tablet.</summary>
    public static bool IsTablet
    {
        get
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            return longSide / shortSide < 1.6f;
        }
    }
}
