using System;
using Weldavo.Core.LifeCircles;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy
{
    [Serializable]
    public class ComponentProxyOptions
    {
        public const string DefaultLifecircleBehaviorPath = "DefaultLifecircleBehavior";

        /// <summary>How the instance is made and thrown away; the default one is used when none is set.</summary>
        public LifecircleBehavior LifecircleBehavior;

        public void OnValidate(GameObject owner)
        {
            if (LifecircleBehavior == null)
            {
                LifecircleBehavior = ResourcesProxy.Load<LifecircleBehavior>(DefaultLifecircleBehaviorPath);
            }
        }

        public LifecircleBehavior GetLifecircleBehavior()
        {
            if (LifecircleBehavior == null)
            {
                LifecircleBehavior = ResourcesProxy.Load<LifecircleBehavior>(DefaultLifecircleBehaviorPath);
            }

            if (LifecircleBehavior == null)
            {
                LifecircleBehavior = UnityEngine.ScriptableObject.CreateInstance<StandardLifecircleBehavior>();
            }

            return LifecircleBehavior;
        }

        public void Apply(ComponentProxyBase proxy, GameObject instance, GameObject prefab)
        {
            if (instance == null)
            {
                return;
            }

            // the instance stands for the prefab: it keeps its name, without the engine's "(Clone)"
            if (prefab != null)
            {
                instance.name = prefab.name;
            }
        }
    }
}
