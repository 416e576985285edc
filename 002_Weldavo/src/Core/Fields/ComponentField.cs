using System;
using UnityEngine;

namespace Weldavo.Core.Fields
{
    /// <summary>
    /// A serialized link to a component, read through the interface or class the owner needs
    /// (<see cref="Get{T}"/>) and found on the owner's object by <see cref="ValidateField{T}"/>.
    /// </summary>
    [Serializable]
    public class ComponentField
    {
        [SerializeField]
        protected UnityEngine.Component _value;

        public T Get<T>() where T : class
        {
            if (_value == null)
            {
                return null;
            }

            return _value as T;
        }

        /// <summary>
        /// Keeps the linked component if it still is a T; otherwise links the first T on the object
        /// (and its children when asked), never the excluded one.
        /// </summary>
        public void ValidateField<T>(GameObject gameObject, bool includeChildren = false, object exclude = null) where T : class
        {
            if (_value != null && _value is T && !ReferenceEquals(_value, exclude))
            {
                return;
            }

            _value = null;

            if (gameObject == null)
            {
                return;
            }

            UnityEngine.Component[] candidates = includeChildren
                ? gameObject.GetComponentsInChildren<UnityEngine.Component>(true)
                : gameObject.GetComponents<UnityEngine.Component>();

            foreach (var candidate in candidates)
            {
                if (candidate is T && !ReferenceEquals(candidate, exclude) && IsAccepted(candidate))
                {
                    _value = candidate;
                    return;
                }
            }
        }

        protected virtual bool IsAccepted(UnityEngine.Component component)
        {
            return true;
        }
    }
}
