/*
 * Bundle id that is valid when its name is non-empty and equal to another when name and version
 * both match. It is ordered by version alone, with a null other sorting before it.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    [Serializable]
    public class SimpleBundleID : BaseBundleID, IComparable<SimpleBundleID>
    {
        public override bool IsValid()
        {
            return !string.IsNullOrEmpty(_name);
        }
     
        public int CompareTo(SimpleBundleID other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (ReferenceEquals(null, other)) return 1;
            return _version.CompareTo(other._version);
        }
        
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as SimpleBundleID);
        }

        public bool Equals(SimpleBundleID other)
        {
            if (ReferenceEquals(null, other)) return false;
            // Two ids with the same name and different versions are distinct, so the manager can
            // register both.
            return _name == other._name && _version == other._version;
        }
    }
}
