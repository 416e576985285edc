/*
 * Creates and destroys entity GameObjects through SimplePool while the game is running. In edit
 * mode it falls back to the standard instantiate-and-destroy behavior it inherits.
 */
using Weldavo.Core.Helpers;
using UnityEngine;

namespace Weldavo.Core.LifeCircles
{
    [CreateAssetMenu(
        fileName = "PooledLifecircleBehavior",
        menuName = "Weldavo/Entities/Lifecircle/Pooled")
    ]
    internal class PooledLifecircleBehavior : StandardLifecircleBehavior
    {
        public override GameObject Create(GameObject prefab, Transform parent)
        {
            // Outside play mode the pool is bypassed, so objects created in the editor go through
            // the base Inst path.
            if (!Application.isPlaying)
            {
                return base.Create(prefab, parent);
            }

            var pooled = SimplePool.Spawn(prefab, parent, false);

            return pooled;
        }

        private void EnabledAllComponentsIn(GameObject pooled)
        {
            var components = pooled.GetComponents<MonoBehaviour>();

            foreach (var component in components)
            {
                component.enabled = true;
            }
        }

        public override void Destroy(GameObject instance)
        {
            // Mirrors Create: in edit mode the base SafeDestroy path is used, otherwise the
            // instance is handed to SimplePool.Despawn.
            if (!Application.isPlaying)
            {
                base.Destroy(instance);
                return;
            }

            SimplePool.Despawn(instance, false);
        }
    }
}
