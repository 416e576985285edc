using UnityEngine;

namespace Weldavo.Core.LifeCircles
{
    /// <summary>How an entity's instance is made from its prefab and thrown away (instantiate, pool...).</summary>
    public abstract class LifecircleBehavior : UnityEngine.ScriptableObject
    {
        public abstract GameObject Create(GameObject prefab, Transform parent);

        public abstract void Destroy(GameObject instance);
    }
}
