using UnityEngine;

/// <summary>
/// Screen size and aspect ratio, recorded at start.
/// </summary>
public static class ResolutionChecker
{
    public static int Width;
    public static int Height;
    public static float AspectRatio;

    public static void InitializeResChecker()
    {
        Width = Screen.width;
        Height = Screen.height;
        AspectRatio = (float)Width / Height;
        Trace.Log("RES: " + Width + "x" + Height + " (" + AspectRatio + ")");
    }
}
