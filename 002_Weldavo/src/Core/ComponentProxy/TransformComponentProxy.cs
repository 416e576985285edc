using UnityEngine;

namespace Weldavo.Core.ComponentProxy
{
    /// <summary>The proxy of a prefab that is only needed as a whole (its Transform).</summary>
    public class TransformComponentProxy : ComponentProxy<Transform>
    {
    }
}
