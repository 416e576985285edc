namespace Weldavo.Core.ComponentProxy
{
    /// <summary>A proxy that makes its instance as soon as it is enabled, unless it is manual.</summary>
    public class ComponentProxy<T> : ComponentProxyManual<T> where T : UnityEngine.Component
    {
        protected virtual bool IsManual
        {
            get { return false; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!IsManual)
            {
                Create();
            }
        }
    }
}
