// Stand-ins for two device plug-ins: VibrationManager (the phone's vibrator) and NativeShare (the
// share sheet on the horoscope's share button). They record what the device was asked to do.
using System.Collections.Generic;
using UnityEngine;

public static class VibrationManager
{
    /// <summary>Each vibration asked for: "100 ms" or "pattern 10,100 repeat -1".</summary>
    public static readonly List<string> Vibrations = new List<string>();

    public static bool HasVibrator() { return true; }
    public static void Vibrate(long milliseconds) { Vibrations.Add(milliseconds + " ms"); }
    public static void Vibrate(long[] pattern, int repeat) { Vibrations.Add("pattern " + string.Join(",", pattern) + " repeat " + repeat); }
}

public class NativeShare : MonoBehaviour
{
    /// <summary>The text a share would send.</summary>
    public string ScreenshotText;

    public void SetScreenshotText(string text) { ScreenshotText = text; }
}
