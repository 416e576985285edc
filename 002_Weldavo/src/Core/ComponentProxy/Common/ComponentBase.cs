/*
 * Base MonoBehaviour whose overridable OnValidate lets subclasses run validation through
 * IValidatable.
 */
using Weldavo.Core.Interfaces;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common
{
    public class ComponentBase : MonoBehaviour, IValidatable
    {
        public virtual void OnValidate()
        {
        }
    }
}
