using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    /// <summary>
    /// What is known of a downloaded asset bundle: its manifest hash and CRC, or its version when it has no manifest.
    /// </summary>
    [Serializable]
    public class BundleInfo
    {
        public string Name;
        public string Hash;
        public uint Crc;
        public int Version;

        public BundleInfo(string name)
        {
            Name = name;
        }

        public bool IsEmpty => string.IsNullOrEmpty(Hash) && Crc == 0 && Version == 0;

        /// <summary>The cache key: the manifest hash, or one computed from the version.</summary>
        public Hash128 GetHash()
        {
            return !string.IsNullOrEmpty(Hash) ? Hash128.Parse(Hash) : Hash128.Compute(Name + "_" + Version);
        }

        public override string ToString()
        {
            return $"{Name} hash: {Hash} crc: {Crc} version: {Version}";
        }
    }
}
