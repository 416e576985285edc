/*
 * Default lifecycle asset. Create instantiates the prefab under the parent with the Inst
 * extension, Destroy removes an instance with the SafeDestroy extension, and the pooled variant
 * overrides both.
 */
using Weldavo.Core.Helpers;
using UnityEngine;

namespace Weldavo.Core.LifeCircles
{
    [CreateAssetMenu(
        fileName = "StandardLifecircleBehavior",
        menuName = "Weldavo/Entities/Lifecircle/Standard")
    ]
    internal class StandardLifecircleBehavior : LifecircleBehavior
    {
        public override GameObject Create(GameObject prefab, Transform parent)
        {
            return prefab.Inst(parent);
        }

        public override void Destroy(GameObject instance)
        {
            instance.SafeDestroy();
        }
    }
}
