/*
 * Vibrates for a duration or a pattern through VibrationManager, but only when the isVibeOn
 * preference holds the string "true" and the device reports a vibrator.
 */
using UnityEngine;

public class Vibrator : MonoBehaviour
{
    public void VibrateDuration(int duration)
    {
        if (PlayerPrefs.GetString("isVibeOn") == "true" && VibrationManager.HasVibrator())
        {
            VibrationManager.Vibrate(duration);
        }
    }

    public void VibratePattern(int[] pattern)
    {

        if (PlayerPrefs.GetString("isVibeOn") == "true")
        {
            // Widens the int pattern into the long array that the pattern call takes.
            long[] patternArr = new long[pattern.Length];
            for (int i = 0; i < pattern.Length; i++)
            {
                patternArr[i] = pattern[i];
            }

            if (VibrationManager.HasVibrator())
            {

                VibrationManager.Vibrate(patternArr, -1);
            }

        }
    }
}
