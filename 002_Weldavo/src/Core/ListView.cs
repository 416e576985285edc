using System;
using System.Collections.Generic;
using Weldavo.Core.Interfaces;
using UnityEngine;

namespace Weldavo.Core
{
    /// <summary>
    /// Shows a list of models: one copy of the element (ElementSource, or the source picked for the model) per
    /// model under this object, each handed to the caller with its model and index; Instances holds the copies.
    /// </summary>
    public class ListView<T> : MonoBehaviour, IValidatable where T : UnityEngine.Component
    {
        public T ElementSource;

        public List<T> Instances = new List<T>();

        public virtual void OnValidate()
        {
        }

        public void Set<TModel>(IEnumerable<TModel> models, Action<TModel, int, T> onElement)
        {
            Set(models, null, onElement);
        }

        public void Set<TModel>(IEnumerable<TModel> models, Func<object, MonoBehaviour> sourceGetter, Action<TModel, int, T> onElement)
        {
            Clear();

            if (models == null)
            {
                return;
            }

            int index = 0;
            foreach (var model in models)
            {
                var view = CreateView(sourceGetter != null ? sourceGetter(model) : ElementSource);

                if (view != null)
                {
                    Instances.Add(view);

                    if (onElement != null)
                    {
                        onElement(model, index, view);
                    }
                }

                index++;
            }
        }

        public void Clear()
        {
            foreach (var instance in Instances)
            {
                if (instance != null)
                {
                    Destroy(instance.gameObject);
                }
            }

            Instances.Clear();
        }

        private T CreateView(UnityEngine.Component source)
        {
            if (source == null)
            {
                Debug.LogErrorFormat("{0} ({1}) has no element source", GetType().Name, name);
                return null;
            }

            var instance = InstantiateProxy.Inst(source.gameObject, transform);
            instance.SetActive(true);
            return instance.GetComponent<T>();
        }
    }
}
