// Stand-in for Unity's Addressables resource locators (UnityEngine.AddressableAssets.ResourceLocators): the locator
// the stand-in starts with finds keys in the project's shipped Resources folder: a key naming a file there gives
// that asset's location, a key naming a folder gives the locations of the files in it (as a label does); any other
// key is not found.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        bool Locate(object key, out IList<IResourceLocation> locations);
    }

    internal sealed class ResourcesLocator : IResourceLocator
    {
        public bool Locate(object key, out IList<IResourceLocation> locations)
        {
            locations = null;
            var path = key is IResourceLocation location ? location.InternalId : key?.ToString();
            if (string.IsNullOrEmpty(path) || !Directory.Exists(Resources.Root)) return false;
            var full = Path.Combine(Resources.Root, path);
            var found = new List<IResourceLocation>();
            var file = FindFile(full);
            if (file != null) found.Add(new ResourcesLocation(ToResourcePath(file)));
            else if (Directory.Exists(full))
                found.AddRange(Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => (IResourceLocation)new ResourcesLocation(ToResourcePath(f))));
            if (found.Count == 0) return false;
            locations = found;
            return true;
        }

        private static string FindFile(string full)
        {
            var dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
        }

        private static string ToResourcePath(string file)
        {
            var relative = Path.GetRelativePath(Resources.Root, file).Replace(Path.DirectorySeparatorChar, '/');
            var extension = Path.GetExtension(relative);
            return extension.Length > 0 ? relative.Substring(0, relative.Length - extension.Length) : relative;
        }

        public override string ToString() => "ResourcesLocator(" + Resources.Root + ")";
    }
}
