/*
 * Bundle id that adds a type and an entry id to the base name, version and URI. Equality uses
 * name, type and version, ordering uses version alone, and GetURI appends the entry id and version
 * as query parameters. Create is the only way to fill all four fields.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    [Serializable]
    public class ManifestBundleID : BaseBundleID, IComparable<ManifestBundleID>
    {
        [SerializeField] 
        private string _type;

        /// <summary>
        /// Private and not marked SerializeField, so Unity serialization does not keep it; only
        /// Create sets it.
        /// </summary>
        private string _entryId;

        public string Type
        {
            get { return _type; }
        }

        public string EntryId
        {
            get { return _entryId; }
        }

        public override bool IsValid()
        {
            return !string.IsNullOrEmpty(Name);
        }

        public override string GetURI()
        {
            // Example: base URI "bundles/x", entry id "7" and version 3 give
            // "bundles/x?id=7&version=3".
            return base.GetURI() + "?id=" + EntryId + "&version=" + Version;
        }

        public override string ToString()
        {
            return string.Format("BundleID:{0},version:{1},type:{2}", _name, _version.ToString(), _type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ManifestBundleID);
        }

        public bool Equals(ManifestBundleID other)
        {
            if (ReferenceEquals(null, other)) return false;
            // Entry id and URI are ignored, so ids that differ only there are equal.
            return _name == other._name && _type == other._type && _version == other._version;
        }

        public static ManifestBundleID Create(string name, int version, string type, string id)
        {
            return new ManifestBundleID()
            {
                _name = name,
                _version = version,
                _type = type,
                _entryId = id
            };
        }

        public int CompareTo(ManifestBundleID other)
        {
            if (ReferenceEquals(this, other)) return 0;
            // A null other sorts before this id.
            if (ReferenceEquals(null, other)) return 1;
            return _version.CompareTo(other._version);
        }
    }
}
