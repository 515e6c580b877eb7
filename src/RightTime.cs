using UnityEngine;

/// <summary>
/// Formats a number of seconds for timers: "hh:mm:ss" from one hour up, else "mm:ss". Fractions
/// round up, so a timer shows 00:00 only when done; negative times show as 00:00.
/// </summary>
public class RightTime : MonoBehaviour
{
    public string ToReadableString(float seconds)
    {
        int total = seconds > 0 ? Mathf.CeilToInt(seconds) : 0;
        int hours = total / 3600;
        int minutes = total % 3600 / 60;
        int secs = total % 60;

        if (hours > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs);
        }
        return string.Format("{0:00}:{1:00}", minutes, secs);
    }
}
