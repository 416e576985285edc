/*
 * Keeps each bundle's last known CRC, hash and version as a JSON list saved through
 * FileStorageUtils. The list is loaded once by the static constructor on first use. UpdateInfo
 * merges values parsed from a downloaded manifest and marks the list dirty only on real changes.
 * Save writes the file only when the list is dirty. Loaders read records back through GetInfo to
 * build cached download requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;
using UnityEngine;
using Utils;

namespace Welrafen.Managers.Bundles
{
    public static class BundlesManifestManager
    {
        private const string BundlesVersionsFolder = "bundles_versions";
        private const string BundlesVersionsFile = "bundles.json";

        private static List<BundleInfo> _bundles;
        private static bool _loaded;
        private static bool _isDirty;

        static BundlesManifestManager()
        {
            Load();
        }
        
        public static void UpdateInfo(IBundleID id, string manifest)
        {
            uint manifestCrc = 0;
            string manifestHash = null;

            if (!string.IsNullOrEmpty(manifest))
            {
                using (StringReader reader = new StringReader(manifest))
                {
                    try
                    {
                        // Only the first six lines are scanned. A line containing "CRC" yields the
                        // number after its colon, and a line containing "Hash" yields the trimmed
                        // text after it; a later match overwrites an earlier one. Example: "CRC:
                        // 123" sets manifestCrc to 123.
                        for (int i = 0; i < 6; i++)
                        {
                            var line = reader.ReadLine();
                            if (line == null)
                                break;

                            if (line.Contains("CRC"))
                            {
                                manifestCrc = uint.Parse(line.Split(':')[1].Trim());
                            }

                            if (line.Contains("Hash"))
                            {
                                manifestHash = line.Split(':')[1].Trim();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A parse failure is logged, and values read before it are still applied
                        // below.
                        Debug.LogError("Bundle " + id.Name + " manifest parsing error!");
                    }
                }
            }
            
            var bundleInfo = _bundles.Find(b => b.Name == id.Name);
            if (bundleInfo == null)
            {
                // An unknown bundle name gets a new record, which alone makes the list dirty.
                bundleInfo = new BundleInfo(id.Name);
                _bundles.Add(bundleInfo);
                _isDirty = true;
            }

            // A zero CRC, a null hash and a version of 0 or less never overwrite stored values. An
            // empty or failed manifest therefore leaves the record unchanged.
            if (manifestCrc > 0 && bundleInfo.Crc != manifestCrc)
            {
                bundleInfo.Crc = manifestCrc;
                _isDirty = true;
            }

            if (manifestHash != null && bundleInfo.Hash != manifestHash)
            {
                bundleInfo.Hash = manifestHash;
                _isDirty = true;
            }

            if (id.Version > 0 && bundleInfo.Version != id.Version)
            {
                bundleInfo.Version = id.Version;
                _isDirty = true;
            }
        }

        public static BundleInfo GetInfo(string name)
        {
            // Never returns null. An unknown name gets a fresh record that is not added to the
            // list.
            return _bundles.Find(b => b.Name == name) ?? new BundleInfo(name);
        }

        public static bool IsCached(IBundleID id)
        {
            var bundleInfo = GetInfo(id.Name);
            // Checks the cache under the full URI plus name, using the stored hash.
            return bundleInfo != null && Caching.IsVersionCached(id.GetURI() + id.Name, bundleInfo.GetHash());
        }

        public static void Save()
        {
            if (_isDirty == false)
                return;
            
            _isDirty = false;
            
            var serialized = JsonHelper.SerializeToString(_bundles, Formatting.None);
            FileStorageUtils.SaveFileToPersistent(BundlesVersionsFolder, BundlesVersionsFile, serialized);
        }

        private static void Load()
        {
            // The static constructor is the only caller; the flag still limits the load to one
            // run.
            if (_loaded == true)
                return;
            
            _loaded = true;
            
            var serialized = FileStorageUtils.LoadFileFromPersistent(BundlesVersionsFolder, BundlesVersionsFile, false);
            
            if (!string.IsNullOrEmpty(serialized))
            {
                _bundles = JsonHelper.Deserialize<List<BundleInfo>>(serialized);
            }
            else
            {
                _bundles = new List<BundleInfo>();
            }
        }
    }
}
