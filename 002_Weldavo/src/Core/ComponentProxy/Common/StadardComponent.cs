using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common
{
    /// <summary>
    /// A component that drives one engine component of its object (MainComponent), and, when one is linked,
    /// the proxied component of the same kind it mirrors (MainComponentProxy).
    /// </summary>
    public class StadardComponent<TMain, TProxy> : ComponentBase
        where TMain : UnityEngine.Component
        where TProxy : ComponentProxyBase
    {
        public TMain MainComponent;
        public TProxy MainComponentProxy;

        public override void OnValidate()
        {
            base.OnValidate();

            if (MainComponent == null)
            {
                MainComponent = GetComponent<TMain>();
            }
        }

        protected virtual void Awake()
        {
            OnValidate();
        }
    }
}
