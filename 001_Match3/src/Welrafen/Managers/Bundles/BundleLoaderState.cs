/*
 * Bundle loading states; LoadFailed is 0, so a default value reads as failure.
 */
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    public enum BundleLoaderState
    {
        LoadFailed = 0,
        Loaded = 1,
        Loading = 2
    }
}
