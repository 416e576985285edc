using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Toggle;
using UnityEngine;

namespace Weldavo.Core
{
    /// <summary>A <see cref="ListView{T}"/> of views that can be selected, with a toggle that selects them all.</summary>
    public class ToggleListView<T> : ListView<T> where T : UnityEngine.Component, IToggable
    {
        public UnityEngine.UI.Toggle SelectAll;

        protected virtual void OnEnable()
        {
            if (SelectAll != null)
            {
                SelectAll.onValueChanged.AddListener(OnSelectAllClicked);
            }
        }

        protected virtual void OnDisable()
        {
            if (SelectAll != null)
            {
                SelectAll.onValueChanged.RemoveListener(OnSelectAllClicked);
            }
        }

        protected virtual void OnSelectAllClicked(bool state)
        {
            ApplySelectionToAllSilent(state);
        }

        public void ApplySelectionToAllSilent(bool state)
        {
            foreach (var instance in Instances)
            {
                if (instance != null)
                {
                    instance.SetValueSilent(state);
                }
            }
        }

        /// <summary>Shows the select-all toggle on or off without selecting anything.</summary>
        public void SetSelectionAllState(bool state)
        {
            if (SelectAll == null)
            {
                return;
            }

            var callback = SelectAll.onValueChanged;
            SelectAll.onValueChanged = new UnityEngine.UI.Toggle.ToggleEvent();
            SelectAll.isOn = state;
            SelectAll.onValueChanged = callback;
        }

        public List<T> GetAllSelected()
        {
            var selected = new List<T>();

            foreach (var instance in Instances)
            {
                if (instance != null && instance.IsSelected())
                {
                    selected.Add(instance);
                }
            }

            return selected;
        }
    }
}
