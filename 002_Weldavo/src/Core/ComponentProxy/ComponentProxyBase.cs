using UnityEngine;

namespace Weldavo.Core.ComponentProxy
{
    /// <summary>
    /// A placeholder on the scene that stands for a component living in its own prefab:
    /// the proxy makes the instance under itself and hands the component on.
    /// </summary>
    public abstract class ComponentProxyBase : MonoBehaviour
    {
        /// <summary>Throws the instance away and makes it again from the source.</summary>
        public abstract void Recreate();

        protected virtual void OnEnable()
        {
        }
    }
}
