using System;

namespace Utils
{
    /// <summary>
    /// Часы игры: реальное время плюс сдвиг Timelapse (секунды, задаётся из отладочного меню и хранится в прогрессе).
    /// withTimelapse = false — настоящее время без сдвига.
    /// </summary>
    public static class TimeMachine
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long Timelapse;

        public static DateTime Now()
        {
            return DateTime.Now.AddSeconds(Timelapse);
        }

        public static DateTime Today()
        {
            return Now().Date;
        }

        public static long NowUnixSeconds(bool withTimelapse = true)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (withTimelapse ? Timelapse : 0);
        }

        public static long NowUnixMilliseconds(bool withTimelapse = true)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (withTimelapse ? Timelapse * 1000 : 0);
        }

        public static long TotalUnixSeconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        // время, сохранённое без пометки о поясе (из XML), читается как местное
        public static DateTime ConvertTimeToLocal(DateTime time)
        {
            if (time == DateTime.MinValue || time == DateTime.MaxValue) return time;
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : DateTime.SpecifyKind(time, DateTimeKind.Local);
        }
    }
}
