/*
 * Maps loadable-content types to relative storage paths. Special events live under one directory
 * keyed by id; every other type lives under a shared directory split by type and id. Each group
 * has its own state file, and the manifest file is kept in the special events directory.
 */
using System.IO;

namespace LoadableContent.Core.Manifest
{
    public static class ManifestConfig
    {
        public const string LC_DIRECTORY = "feature_data";
        public const string LC_STATE_FILE = LC_DIRECTORY + "/" + STATE_FILE;

        public const string SE_DIRECTORY = "special_events_data";
        public const string SE_STATE_FILE = SE_DIRECTORY + "/" + STATE_FILE;

        public const string STATE_FILE = "state.json";
        public const string ManifestFileName = "manifest.xml";

        public static string GetManifestPath()
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, SE_DIRECTORY + "/" + ManifestFileName);
        }

        public static string GetStateURL(string type)
        {
            // "special_event" gives "special_events_data/state.json", and any other type gives
            // "feature_data/state.json".
            return type == "special_event" ? SE_STATE_FILE : LC_STATE_FILE;
        }

        public static string GetContentDirectory(string type, string id)
        {
            // ("special_event", "a") gives "special_events_data/a", and ("offer", "a") gives
            // "feature_data/offer/a".
            return type == "special_event"
                ? SE_DIRECTORY + "/" + id
                : LC_DIRECTORY + "/" + type + "/" + id;
        }
    }
}
