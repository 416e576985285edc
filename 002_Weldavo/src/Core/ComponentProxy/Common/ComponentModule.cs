/*
 * Base MonoBehaviour for modules, giving subclasses overridable OnValidate, OnEnable and OnDisable
 * hooks that do nothing by default.
 */
using Weldavo.Core.Interfaces;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common
{
    public class ComponentModule : MonoBehaviour, IValidatable
    {
        public virtual void OnValidate()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
