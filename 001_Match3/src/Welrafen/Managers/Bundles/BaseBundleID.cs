/*
 * Serializable base for bundle identifiers. It holds the name, version and base URI as
 * Unity-serialized fields and exposes the name and version read-only. The URI can be replaced, and
 * every id counts as valid unless a subclass overrides IsValid.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    /// <summary>
    /// Equals is not overridden here, so subclasses that keep it are matched by reference in loader
    /// lookups.
    /// </summary>
    [Serializable]
    public abstract class BaseBundleID : IBundleID
    {
        [SerializeField]
        protected string _name;

        [SerializeField]
        protected int _version;

        [SerializeField]
        protected string _uri;

        public string Name
        {
            get { return _name; }
        }

        public int Version
        {
            get { return _version; }
        }

        public virtual void SetURI(string uri)
        {
            _uri = uri;
        }

        public virtual string GetURI()
        {
            return _uri;
        }

        public virtual bool IsValid()
        {
            return true;
        }

        public override string ToString()
        {
            return string.Format("BundleID:{0},version:{1}", _name, _version);
        }

        public virtual void Dispose()
        {
        }
    }
}
