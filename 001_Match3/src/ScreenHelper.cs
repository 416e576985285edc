using UnityEngine;

/// <summary>The screen's size and shape.</summary>
public static class ScreenHelper
{
    public static int width
    {
        get { return Screen.width; }
    }

    public static int height
    {
        get { return Screen.height; }
    }

    /// <summary>The long side over the short side, whatever the orientation (16:9 gives 1.78).</summary>
    public static float Aspect
    {
        get
        {
            float w = Mathf.Max(1, width);
            float h = Mathf.Max(1, height);
            return Mathf.Max(w, h) / Mathf.Min(w, h);
        }
    }

    /// <summary>A tablet-like screen near 4:3.</summary>
    public static bool Is4To3()
    {
        return Mathf.Abs(Aspect - 4f / 3f) < 0.1f;
    }
}
