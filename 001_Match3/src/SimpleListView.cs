using System;
using System.Collections.Generic;
using UnityEngine;
using Weldavo.Core;

/// <summary>A list view whose element prefab is any object: each copy is handed to the caller as the view
/// component the caller names.</summary>
public class SimpleListView : ListView<Transform>
{
    public Transform this[int index] => Instances[index];

    public void Set<TModel, TView>(IEnumerable<TModel> models, Action<TModel, int, TView> onElement) where TView : Component
    {
        Set<TModel>(models, (model, index, view) => onElement?.Invoke(model, index, view.GetComponent<TView>()));
    }
}
