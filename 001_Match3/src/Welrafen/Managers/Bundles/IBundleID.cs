/*
 * A bundle identity: name, version, a URI builder and a validity check.
 */
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    public interface IBundleID
    {
        string Name { get; }
        int Version { get; }
        string GetURI();
        bool IsValid();
    }
}
