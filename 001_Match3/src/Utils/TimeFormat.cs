using System;
using Utils.LocaleData;

namespace Utils
{
    /// <summary>Durations as the game writes them; the 72-hour timer and h:m:s are TimeHelper's.</summary>
    public static class TimeFormat
    {
        public static string SecondsToDurationTime(long seconds)
        {
            return TimeHelper.SecondsToDurationTime(seconds);
        }

        public static UILocalizedTextData SecondsToDurationTimer72Hour(long seconds)
        {
            return TimeHelper.SecondsToDurationTimer72Hour(seconds);
        }

        /// <summary>Days and h:m:s, e.g. "3d 04:05:06".</summary>
        public static string SecondsToDurationTimeDays(long seconds)
        {
            var span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0}d {1:00}:{2:00}:{3:00}", (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
        }

        /// <summary>Minutes and seconds, e.g. "75:09".</summary>
        public static string SecondsToDurationTimerMinutes(long seconds)
        {
            var span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
        }
    }
}
