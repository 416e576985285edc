using System;
using System.IO;
using UnityEngine;

public static class ConfigFilesVersionHelper
{
    private const string VERSION = "#VERSION";

    public static string RemoveVersionText(string source)
    {
        if (source.StartsWith(VERSION))
        {
            int startIndex = source.IndexOf('\n');
            if (startIndex == -1) return string.Empty;
            return source.Substring(startIndex + 1, source.Length - startIndex - 1);
        }

        return source;
    }

    public static string AddVersionText(string source, long version = 0)
    {
        return VERSION + ";" + (version == 0 ? (long)(DateTime.UtcNow.Subtract(DateTime.MinValue).TotalMilliseconds * 10d) : version) + "\n" + source;
    }

    public static long GetVersionFromResourceFile_New(string path)
    {
        var text = Resources.Load<TextAsset>(path);
        if (text == null || string.IsNullOrEmpty(text.text)) return 0L;

        return GetVersion_New(text.text);
    }

    public static long GetVersionFromLocalFile_New(string path)
    {
        if (!File.Exists(path)) return 0L;

        return GetVersion_New(File.ReadAllText(path));
    }

    public static long GetVersion_New(string text)
    {
        if (text.StartsWith(VERSION))
        {
            int endIndex = text.IndexOf('\n');
            if (endIndex == -1) endIndex = text.Length;
            int startIndex = text.IndexOf(';');
            return long.Parse(text.Substring(startIndex + 1, endIndex - startIndex - 1));
        }

        return 0L;
    }
}
