/*
 * Empty abstract base for all resumers; entries match resumers purely by type.
 */
using UnityEngine;

namespace SelfOrderableEventChain.Resumers
{
    public abstract class ChainResumer
    {
        
    }
}
