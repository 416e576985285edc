/*
 * Static extension helpers shared across the game: string parsers, small math and enum helpers,
 * null-tolerant searches over int grids, an MD5 hex digest and a delayed action runner. Each Get*
 * parser throws on text it cannot parse, while its *Safe twin returns a default instead. The float
 * and double parsers use the invariant culture. None of the helpers keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Match3;
using UniRx;
using UnityEngine;

public static class CommonUtils
{
    /// <summary>
    /// Returns true for an empty string; each character is checked with a linear search of the
    /// list.
    /// </summary>
    public static bool ContainsOnly(this string text, List<char> list)
    {
        foreach (var c in text)
        {
            if (!list.Contains(c))
                return false;
        }

        return true;
    }

    public static bool GetBool(this string text)
    {
        if (bool.TryParse(text, out var res))
            return res;
        throw (new Exception("Can't parse: " + text + " to bool!"));
    }

    public static bool GetBoolSafe(this string text, bool defaultVal = false)
    {
        if (bool.TryParse(text, out var res))
            return res;
        return defaultVal;
    }

    /// <summary>
    /// "NaN" is accepted and mapped to 0 only after a normal parse fails; any other unparsable
    /// text, including null, throws.
    /// </summary>
    public static int GetInt(this string text)
    {
        if (int.TryParse(text, out var res))
            return res;
        if (text == "NaN")
            return 0;
        throw (new Exception("Can't parse: " + text + " to int!"));
    }

    public static int GetIntSafe(this string text, int defaultVal = 0)
    {
        if (int.TryParse(text, out var res))
            return res;
        return defaultVal;
    }

    public static long GetLong(this string text)
    {
        if (long.TryParse(text, out var res))
            return res;
        if (text == "NaN")
            return 0L;
        throw (new Exception("Can't parse: " + text + " to long!"));
    }

    public static long GetLongSafe(this string text, long defaultVal = 0L)
    {
        if (long.TryParse(text, out var res))
            return res;
        return defaultVal;
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "1,000.5" reads as 1000.5 whatever the device locale;
    /// failure throws.
    /// </summary>
    public static float GetFloat(this string text)
    {
        if (float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var res))
            return res;
        throw (new Exception("Can't parse: " + text + " to float!"));
    }

    public static float GetFloatSafe(this string text, float defaultVal)
    {
        if (float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var res))
            return res;
        return defaultVal;
    }

    public static double GetDouble(this string text)
    {
        if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var res))
            return res;
        throw (new Exception("Can't parse: " + text + " to double!"));
    }

    public static double GetDoubleSafe(this string text, double defaultVal = 0.0)
    {
        if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var res))
            return res;
        return defaultVal;
    }

    public static Version GetVersion(this string text)
    {
        return new Version(text);
    }

    /// <summary>
    /// Plain cast: values with no matching ChipColor member still convert without error.
    /// </summary>
    public static ChipColor GetChipColor(this int matchingValue)
    {
        return (ChipColor) matchingValue;
    }
    
    public static Price GetPrice(this string val)
    {
        return GameDataDeserializeHelper.DeserializeToPrice(val);
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the text and returns the 16-byte digest as 32 lowercase hex
    /// characters.
    /// </summary>
    public static string GetMD5OfString(string text)
    {
        var res = new StringBuilder();

        using (var md5Hash = MD5.Create())
        {
            //From String to byte array
            var sourceBytes = Encoding.UTF8.GetBytes(text);
            var hashBytes = md5Hash.ComputeHash(sourceBytes);

            foreach (var t in hashBytes)
            {
                res.Append(t.ToString("x2"));
            }
        }

        return res.ToString();
    }

    /// <summary>
    /// Writes only indexes 0..11 of the first dimension and 0..8 of the second, whatever the
    /// array's real size.
    /// </summary>
    public static void SetAllArrayEntriesToValue<T>(T[,] arr, T val)
    {
        for (var i = 0; i < 12; i++)
        {
            for (var j = 0; j < 9; j++)
            {
                arr[i, j] = val;
            }
        }
    }

    /// <summary>
    /// A null array yields false; foreach visits every cell of the 2D array.
    /// </summary>
    public static bool ContainsSafe(this int[,] arr, int val)
    {
        if (arr == null)
            return false;

        foreach (int item in arr)
        {
            if (val == item)
                return true;
        }

        return false;
    }

    public static int CountSafe(this int[,] arr, int val)
    {
        if (arr == null)
            return 0;

        int count = 0;
        foreach (int item in arr)
        {
            if (val == item)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Peels digits off the low end, then reverses: 305 gives [3, 0, 5]. Zero or negative input
    /// gives an empty list.
    /// </summary>
    public static List<int> IntToSeperateDigits(int val)
    {
        var list = new List<int>();
        while (val > 0)
        {
            list.Add(val % 10);
            val /= 10;
        }

        list.Reverse();
        return list;
    }

    /// <summary>
    /// Example: orig 7 and f 2 give remainder 1 and newOrig 6, which then becomes 8. Remainders
    /// within 0.0001 of zero count as exact, so 6 stays 6.
    /// </summary>
    public static float RoundToCeilRemValue(float orig, float f)
    {
        var remainder = orig % f;
        var newOrig = orig - remainder;
        if (Math.Abs(remainder) > 0.0001)
            newOrig += f;
        return newOrig;
    }

    /// <summary>
    /// Drops the remainder: orig 7 and f 2 give 6.
    /// </summary>
    public static float RoundToFloorRemValue(float orig, float f)
    {
        return orig - (orig % f);
    }

    public static IPoint ToIPoint(this Vector2 vec2)
    {
        return new IPoint((int) vec2.x, (int) vec2.y);
    }

    public static IPoint ToIPoint(this Vector3 vec3)
    {
        return new IPoint((int) vec3.x, (int) vec3.y);
    }

    /// <summary>
    /// Name matching ignores case; Enum.Parse throws for names that match no member.
    /// </summary>
    public static T GetEnumFromString<T>(this string value) where T : struct, IConvertible
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        return (T) Enum.Parse(typeof(T), value, true);
    }

    /// <summary>
    /// Divides by the average Gregorian year and truncates: 800 days gives 2.
    /// </summary>
    public static int GetYears(this TimeSpan timespan)
    {
        return (int) (timespan.Days / 365.2425);
    }

    /// <summary>
    /// The divisor is that year length over 12; 100 days gives 3.
    /// </summary>
    public static int GetMonths(this TimeSpan timespan)
    {
        return (int) (timespan.Days / 30.436875);
    }

    /// <summary>
    /// Removes every space before splitting and drops empty parts, so "a, b,,c" split on "," gives
    /// a, b and c.
    /// </summary>
    public static string[] Split(this string text, string separator)
    {
        text = text.Replace(" ", string.Empty);
        return text.Split(new string[] {separator}, StringSplitOptions.RemoveEmptyEntries);
    }

    public static string[] Split(this string text, char separator)
    {
        text = text.Replace(" ", string.Empty);
        return text.Split(new char[] {separator}, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Steps through values in the order Enum.GetValues returns them and wraps to the first after
    /// the last.
    /// </summary>
    public static T NextEnumValue<T>(this T src) where T : struct
    {
        if (!typeof(T).IsEnum)
            throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));

        T[] Arr = (T[]) Enum.GetValues(src.GetType());

        int j = Array.IndexOf<T>(Arr, src) + 1;
        return (Arr.Length == j) ? Arr[0] : Arr[j];
    }

    public static IEnumerable<T> GetEnumValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// A delay approximately equal to zero runs the action at once; otherwise a UniRx timer fires
    /// it after the delay. The subscription is not kept, so nothing here can cancel it.
    /// </summary>
    public static void RunDeffered(float seconds, Action action)
    {
        if (Mathf.Approximately(seconds, 0))
        {
            action.CallSafe();
            return;
        }
        UniRx.Observable.Timer(TimeSpan.FromSeconds(seconds)).Subscribe(l =>
        {
            action.CallSafe();
        });
    }
}
