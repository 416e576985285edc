/*
 * Base for injected UI modules; the injector sets the unserialized InstanceID and calls
 * Initialize, which does nothing unless overridden.
 */
using UnityEngine;

namespace UI.Components.Module
{
    public class UIModule : MonoBehaviour
    {
        [System.NonSerialized] public string InstanceID;
        
        public virtual void Initialize(GameSession session, ModuleInjection injection)
        {
        }
    }
}
