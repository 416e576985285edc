using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.AddressableAssets.Components
{
    /// <summary>The selectable views of a list, with a toggle that selects them all.</summary>
    [Serializable]
    public class TogglesContainer
    {
        public Toggle SelectAll;

        private List<IToggle> _toggles = new List<IToggle>();

        public void Initialize(List<IToggle> toggles)
        {
            _toggles = toggles;

            foreach (var item in _toggles)
            {
                var toggle = item.GetToggle();
                toggle.onValueChanged.AddListener(item.OnToggleStateChanged);
                toggle.onValueChanged.AddListener(_ => SetSelectionAllState(AreAllSelected()));
                item.OnToggleStateChanged(toggle.isOn);
            }

            if (SelectAll != null)
            {
                SelectAll.onValueChanged.RemoveListener(ApplySelectionToAllSilent);
                SelectAll.onValueChanged.AddListener(ApplySelectionToAllSilent);
            }
        }

        /// Selects or deselects every view without raising their toggles' events.
        public void ApplySelectionToAllSilent(bool state)
        {
            foreach (var item in _toggles)
            {
                SetSilent(item.GetToggle(), state);
                item.OnToggleStateChanged(state);
            }
        }

        /// Shows the select-all toggle on or off without selecting anything.
        public void SetSelectionAllState(bool state)
        {
            if (SelectAll != null)
            {
                SetSilent(SelectAll, state);
            }
        }

        public List<IToggle> GetAllSelected()
        {
            return _toggles.FindAll(item => item.GetToggle().isOn);
        }

        private bool AreAllSelected()
        {
            return _toggles.TrueForAll(item => item.GetToggle().isOn);
        }

        private static void SetSilent(Toggle toggle, bool state)
        {
            var callback = toggle.onValueChanged;
            toggle.onValueChanged = new Toggle.ToggleEvent();
            toggle.isOn = state;
            toggle.onValueChanged = callback;
        }
    }
}
