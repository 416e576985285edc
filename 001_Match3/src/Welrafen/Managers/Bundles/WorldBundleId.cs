/*
 * Adds nothing to BaseBundleID: equality stays by reference and every id counts as valid.
 */
using System;

namespace Welrafen.Managers.Bundles
{
    [Serializable]
    public class WorldBundleId : BaseBundleID
    {
    }
}
