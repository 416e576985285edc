/*
 * Static logging front end over UnityEngine.Debug. Every entry point, including the extension
 * forms on object and string, passes its message to Debug only when the level equals
 * LogLevel.Release and drops it otherwise. The colour overloads send text through Colorize, which
 * returns it unchanged, so colour never affects the output.
 */
using UnityEngine;

namespace Helpers.Log
{
    public static class LogHelper
    {
        public static void Log(LogLevel level, object log)
        {
            if (!Valid(level))
            {
                return;
            }
            
#pragma warning disable CS0618
            UnityEngine.Debug.Log(log);
#pragma warning restore CS0618
        }

        /// <summary>
        /// Extension form with the message first, filtered exactly like Log(level, log).
        /// </summary>
        public static void Log(this object log, LogLevel level)
        {
            Log(level, log);
        }
        
        public static void LogFormat(LogLevel level, string format, params object[] args)
        {
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            UnityEngine.Debug.LogFormat(format, args);
#pragma warning restore CS0618
        }

        public static void Log(LogLevel level, Color color, object log)
        {
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            // Logs the string form of the message after the level check has passed.
            UnityEngine.Debug.Log(Colorize(color, log.ToString()));
#pragma warning restore CS0618
        }

        public static void Log(this object log, LogLevel level, Color color)
        {
            Log(level, color, log);
        }

        public static void LogFormat(LogLevel level, Color color, string format, params object[] args)
        {
            if (!Valid(level))
            {
                return;
            }

#pragma warning disable CS0618
            // Only the format string goes through Colorize; the arguments are passed as given.
            UnityEngine.Debug.LogFormat(Colorize(color, format), args);
#pragma warning restore CS0618
        }

        /// <summary>
        /// Returns the text as given and ignores the colour, so ColorToString is never reached from
        /// here.
        /// </summary>
        public static string Colorize(Color color, string text)
        {
            return text;
        }

        public static string Colorize(this string text, Color color)
        {
            return Colorize(color, text);
        }

        private static string ColorToString(Color color)
        {
            // Builds #RRGGBB by scaling each channel by 255 and truncating: r=1, g=0.5, b=0 gives
            // #FF7F00. Alpha is dropped.
            return string.Format("#{0:X2}{1:X2}{2:X2}", (byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255));
        }
        
        public static void LogWarning(LogLevel level, object log)
        {
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            Debug.LogWarning(log);
#pragma warning restore CS0618
        }
        
        public static void LogWarning(this object log, LogLevel level)
        {
            // Repeats the level check itself instead of forwarding to the static form.
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            Debug.LogWarning(log);
#pragma warning restore CS0618
        }

        public static void LogWarningFormat(LogLevel level, string format, params object[] args)
        {
            if (!Valid(level))
            {
                return;
            }

#pragma warning disable CS0618
            Debug.LogWarningFormat(format, args);
#pragma warning restore CS0618
        }
        
        public static void LogError(LogLevel level, object log)
        {
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            Debug.LogError(log);
#pragma warning restore CS0618
        }

        public static void LogError(this object log, LogLevel level)
        {
            if (!Valid(level))
            {
                return;
            }
          
#pragma warning disable CS0618
            Debug.LogError(log);
#pragma warning restore CS0618
        }

        public static void LogErrorFormat(LogLevel level, string format, params object[] args)
        {
            if (!Valid(level))
            {
                return;
            }

#pragma warning disable CS0618
            Debug.LogErrorFormat(format, args);
#pragma warning restore CS0618
        }

        /// <summary>
        /// Release is the only level that passes; any other LogLevel value suppresses output.
        /// </summary>
        private static bool Valid(LogLevel level)
        {
            return level == LogLevel.Release;
        }
    }
}
