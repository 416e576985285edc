/*
 * Abstract ScriptableObject base for each content type's config asset.
 */
using UnityEngine;

namespace LoadableContent.Core
{
    public abstract class LCConfig : ScriptableObject
    {
    }
}
