using System;
using System.Globalization;

/// <summary>Calls a delegate only when there is one; reads dates from settings.</summary>
public static class CustomExtensions
{
    public static void CallSafe(this Action action)
    {
        if (action != null)
            action();
    }

    public static void CallSafe<T>(this Action<T> action, T arg)
    {
        if (action != null)
            action(arg);
    }

    public static void CallSafe<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
            action(arg1, arg2);
    }

    public static void InvokeSafe(this Action action)
    {
        action?.Invoke();
    }

    public static void InvokeSafe<T>(this Action<T> action, T arg)
    {
        action?.Invoke(arg);
    }

    public static void InvokeSafe<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        action?.Invoke(arg1, arg2);
    }

    /// <summary>The date the text holds, or the default when it holds none.</summary>
    public static DateTime ToDateTime(this string value, DateTime defaultValue)
    {
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var result) ? result : defaultValue;
    }
}
